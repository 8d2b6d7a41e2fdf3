using BlazorApp.Controller;
using BlazorApp.Helper;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.RenderTree;
using Microsoft.JSInterop;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using System.Diagnostics.Metrics;
using System.Reflection.Metadata;

using Blazored.SessionStorage;

namespace BlazorApp.Pages.Admin.Student
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Microsoft.AspNetCore.Components.Route("/Admin/Student/Student")]
    public partial class Student
    {
#pragma warning restore 1591
        //
        // INJECT
        //
        [Inject] private NavigationManager NavManager { get; set; } = default!;

        [Inject] private IJSRuntime jsRuntime { get; set; } = default!;

        [Inject] private ISessionStorageService sessionStorage { get; set; } = default!;
        protected ElementReference ToFocus;
        public string userid;
        public int SchuelerID;
        public int BerufID;

        /// <summary>
        /// Expand mode
        /// AccordionTest
        /// </summary>
        public int[] ExpandItems = new int[] { 2 };

        public string DialogHeader { get; set; } = "";

        public string DialogText { get; set; } = "";

        public bool DialogShowYesNO { get; set; } = true;
       
        public string berufhinweis  = "";
        public string klassehinweis  = "";
        public string klassehinweiscolor  = "red";
        /// <summary>
        /// id is a string because the Radzen dropdowns bind with TValue string.
        /// </summary>
        public class iKlasse
        {
            public string id { get; set; }
            public string bezeichnung { get; set; } = null;

        }
        public class iLehrer
        {
            public string id { get; set; }
            public string bezeichnung { get; set; } = null;

        }
        public class Schuelerlist
        {
            public int id { get; set; }
            public string bezeichnung { get; set; } = null;  
        }

        //
        //Variablen
        //
        public bool ShowDeleteConfirmation { get; set; } = false;
        public string lehrerID = "";
        public int hiddenschuelerid = 0;
        public string KlasseID = "0";
        public string LehrerID = "0";
        public string SchuelerklasseID = "0";
        public string KlasseTypID = "0";
        public bool FieldDisabled = true;
        public bool DropDownEnabled = false;
        /// <summary>
        /// These lists are filled when the component is constructed, before OnInitializedAsync
        /// runs.
        /// </summary>
        public List<Klassentyp> klassentyp { get; set; } = KlassentypController.GetAllAktiveData();
        private BWPMModels.Schueler _schueler { get; set; } = new BWPMModels.Schueler();
        private BWPMModels.Lehrer _lehrer { get; set; } = new BWPMModels.Lehrer();

        public List<BWPMModels.Beruf> berufe { get; set; } = BerufController.GetBerufsangebot();

        public string[] sfSchuelerID { get; set; }

        public List<BWPMModels.Klasse> Klasse { get; set; }

        public List<BWPMModels.Lehrer> Lehrer { get; set; }

        public List<BWPMModels.Schueler> Schueler { get; set; }

        /// <summary>
        /// Liste der Schueler in der selektierten Klasse
        /// </summary>        
        public List<Schuelerlist> schuelerliste = new List<Schuelerlist>();

        public List<iKlasse> Schuelerklasse = new List<iKlasse>();        // Liste der Klassen für die Schüler
        public List<iKlasse> intKlasse = new List<iKlasse>();        //Liste der Klassen für das Dropdown
        public List<iLehrer> intLehrer = new List<iLehrer>();        //Liste der Lehrer   für das Dropdown

        private SfGrid<BWPMModels.SchuelerBeruf> Grid { get; set; }

        /// <summary>
        /// All three grids share this list as their data source.
        /// </summary>
        public List<SchuelerBeruf> GridData { get; set; }

        public bool InitialRender { get; set; }
        public List<Lehrer> Lehrerdaten { get; set; }
        //Init der Seite
        protected override async Task OnInitializedAsync()
        {
            // userid is stamped into mutierer on every write made on this page; without a UserID in
            // the session it is the signed-in user's first claim, as the other admin pages store it.
            lehrerID = await sessionStorage.GetItemAsync<string>("LehrerID");
            userid = await GetUserID();
            //Klassendaten holen
            Klasse = KlasseController.GetAllActiveData();
            intKlasse.Clear();
            //Alle Klassennamen in klasse hinterlegen, da beim Seitenaufbau noch nicht auf Klasseneintrag zugegriffen werden kann
            foreach (var klasse in Klasse)
            {
                iKlasse kl = new iKlasse();
                // The same iKlasse instance is added to both the filter list and the edit-form
                // list.
                kl.id = klasse.ID.ToString();
                kl.bezeichnung = klasse.bezeichnung;
                intKlasse.Add(kl);
                Schuelerklasse.Add(kl);
            }
            // Indexing [0] requires at least one active class and one class type; with an empty
            // list this throws ArgumentOutOfRangeException.
            KlasseID = Klasse[0].ID.ToString();
            SchuelerklasseID = Klasse[0].ID.ToString();
            KlasseTypID = klassentyp[0].ID.ToString();
            //Lehrerdaten holen
            
            Lehrer = LehrerController.GetAllActiveData();
            intLehrer.Clear();
            foreach (var lehrer in Lehrer)
            {
                iLehrer ll = new iLehrer();
                ll.id = lehrer.ID.ToString();
                ll.bezeichnung = lehrer.name.ToString() + " " + lehrer.vorname.ToString();
                intLehrer.Add(ll);
            }

            // Requires at least one active teacher, for the same reason.
            LehrerID = Lehrer[0].ID.ToString();

            Update_Schueler_Klasse();
        }

        private void OnChange(object value, string name)
        { //Klassedropdown hat gewechselt
            KlasseID = value?.ToString() ?? "0"; //Klasse neu setzen; "0" (keine Klasse), wenn die Auswahl gelöscht wird
                                         //SchuelerUpdate
            Update_Schueler_Klasse();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }


        /// <summary>
        /// Klassendropdown gewechselt
        /// </summary>
        public void ChangeKlasse(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Klasse> args)// the ChangeEventArgs allows you to access other events
        {
            Update_Schueler_Klasse();
        }
        public void Update_Schueler_Klasse()
        {
            UpdateSchulerliste();
            pruefung_klasse();
        }
        /// <summary>
        /// Schuelerliste aktualisieren
        /// </summary>
        /// 
        public void UpdateSchulerliste()
        {
            Schueler = SchuelerController.GetByKlasseID(Convert.ToInt32(KlasseID));           // Hole alle Schüler dieser Klasse
            schuelerliste.Clear();
            // firstSchuelerID keeps the ID of the first student in the class and stays 0 when the class is
            // empty. hasid records whether the current SchuelerID is still in this class.
            int firstSchuelerID = 0;
            bool hasid = false;
            foreach (var schueler in Schueler) //update id 
            {
                Schuelerlist schl = new Schuelerlist();
                schl.id = schueler.ID;
                if (firstSchuelerID==0)
                {
                    firstSchuelerID = schl.id;
                }
                if (SchuelerID == schl.id)
                {
                    hasid = true;
                }
                schl.bezeichnung = schueler.name + " " + schueler.vorname;
                schuelerliste.Add(schl);
            }
             //wenn der Schüler nicht bereits im Schüler-Dropdown ist, dann auf erster Schüler aus Schülerdropdown
            if (!hasid)
            {
                FieldDisabled = true;
                DropDownEnabled = false;
                SchuelerID = -1;
                SchuelerID = firstSchuelerID;
                // SchuelerSelected calls First() on the lookup result, so it only runs when the
                // class has a student. Otherwise SchuelerID stays 0 and the form fields stay
                // disabled.
                if (schuelerliste.Count > 0)
                    SchuelerSelected();
            }
            pruefung_klasse();
        }

        /// <summary>
        /// Beruf-Grid erst anzeigen wenn Schüler ausgewählt
        /// </summary>
        
        private void SchuelerChange(object value, string name)
        {
            SchuelerSelected();  //Wenn neuer Schüler in Schüler-Dropdown selektiert, dann Berufe diesen Schülers anzeigen
        }
        /// <summary>
        /// ausgewählten Schüler anzeigen und die zugehörigen Berufe
        /// </summary>
        private void SchuelerSelected()
        {
            // für das Schülerdropdown
            Schueler = SchuelerController.GetByID(Convert.ToInt32(SchuelerID));
            _schueler = Schueler.First();
            // The edit-form dropdowns bind string IDs, so the student's int keys are converted
            // here.
            SchuelerklasseID = _schueler.klasseID.ToString();
            KlasseTypID = _schueler.klassemtypID.ToString();
            //nun für das Beruf_Grid
            // ================================
            FieldDisabled = false; // auf aktiv setzen
            DropDownEnabled = true;
            update_griddata();
            pruefung();
        }


        public void Submit()
        {
            _schueler.klasseID = Convert.ToInt32(SchuelerklasseID);
            _schueler.klassemtypID = Convert.ToInt32(KlasseTypID);
            _schueler.mutierer = userid;
            _schueler.mutiert_am = DateTime.Now;
            SchuelerController.PUT(_schueler);

        }

        public void InvalidSubmit()
        {

        }

        /// <summary>
        /// Schüler aktualisieren
        /// </summary>
        private void SaveClick()
        {
            BWPMModels.Schueler schr = new BWPMModels.Schueler();
            // Schüler-Objektdaten einlesen
            schr = SchuelerController.GetByID(_schueler.ID).First();
            schr.name = _schueler.name;
            schr.vorname = _schueler.vorname;
            schr.bemerkung = _schueler.bemerkung;
            // The dropdowns bind string IDs, so they are converted back to int for the model.
            schr.klasseID = Convert.ToInt32(SchuelerklasseID);
            schr.klassemtypID = Convert.ToInt32(KlasseTypID);
            SchuelerController.PUT(schr);
            // If the student was moved to another class, it is no longer in this list, and the
            // first student of the class gets selected.
            UpdateSchulerliste();
        }



        /// <summary>
        /// Schüler neu anlegen
        /// </summary>
        private void NewClick()
        {
            int schid = 0;
            //Neuen Schüler - Datensatz erstellen
            BWPMModels.Schueler schr = new BWPMModels.Schueler();
            schr.aktiv = true;
            schr.erstellt_am = DateTime.Now;
            schr.mutiert_am = DateTime.Now;
            schr.mutierer = userid;
            schr.name = "Neuer Schüler";
            schr.vorname = "";
            schr.bemerkung = "";
            schr.klasseID = Convert.ToInt32(KlasseID);
            schr.klassemtypID = Convert.ToInt32(KlasseTypID);
            schid = SchuelerController.POST(schr);
            FieldDisabled = false;
            DropDownEnabled = true;
            // The list is refreshed first so the new student is in it; SchuelerID is then set to
            // the new ID and selected.
            UpdateSchulerliste();
            SchuelerID = schid;
            SchuelerSelected();
            jsRuntime.InvokeVoidAsync("SetFocusToElement", ToFocus);
        }

        /// <summary>
        /// Abfrage, ob Schüler gelöscht werden soll
        /// </summary>
        private void DeleteClick()
        {
            DialogHeader = "Löschbestätigung";
            // The same dialog serves both delete confirmation and plain notices; DialogShowYesNO
            // chooses which buttons are shown.
            DialogText = "Schüler '" + _schueler.name + " " + _schueler.vorname + "' wirklich löschen?'";
            DialogShowYesNO = true;
            this.ShowDeleteConfirmation = true;

        }

        /// <summary>
        /// Schüler löschen
        /// </summary>
        private void DeleteConfirmed()
        {
            // Deleting a student is also a soft delete; the student's job wishes are removed in
            // the next step.
            _schueler.aktiv = false;
            _schueler.mutierer = userid;
            _schueler.mutiert_am = DateTime.Now;
            SchuelerController.PUT(_schueler);
            SchuelerBerufController.DeleteBerufswunsch(_schueler.ID, userid);
            this.ShowDeleteConfirmation = false;
            UpdateSchulerliste();
        }

        private void AbortDelete()
        {
            this.ShowDeleteConfirmation = false;
        }

        private void DialogConfirmed()
        {
            this.ShowDeleteConfirmation = false;
        }
        /// <summary>
        /// neuen Berufswunsch anlegen
        /// </summary>
        private void InsertBeruf()
        {
            // SchuelerID is 0 when the selected class has no students (see UpdateSchulerliste).
            if (SchuelerID==0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Schüler auswählen!";
                // With DialogShowYesNO false, only the OK button appears, and it just closes the
                // dialog.
                DialogShowYesNO = false;
                ShowDeleteConfirmation=true;
            }
            else
            if (BerufID==0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Beruf auswählen!";
                DialogShowYesNO = false;
                ShowDeleteConfirmation=true;
            }
            else
            {
                this.ShowDeleteConfirmation = false;
                //Objekt einl. befüllen
                BWPMModels.SchuelerBeruf schwa = new BWPMModels.SchuelerBeruf();
                schwa.aktiv = true;
                schwa.bemerkung = "";
                schwa.berufID = BerufID;
                schwa.erstellt_am = DateTime.Now;
                schwa.mutiert_am = DateTime.Now;
                schwa.mutierer = userid;
                schwa.schuelerID = SchuelerID;
                int intprio = SchuelerBerufController.Get_Prio(SchuelerID);
                // The new wish gets the next priority after the value from Get_Prio. For example,
                // if it returns 2, the new wish gets priority 3.
                schwa.prioritaet = intprio + 1;
                //Datensatz schreiben
                SchuelerBerufController.POST(schwa);
                //Gridaktualisieren
                update_griddata();
                pruefung();
            }
        }
        private void update_griddata()
        {
            //Schülerberufswunsch holen
            GridData = SchuelerBerufController.GetBySchuelerID(SchuelerID);
        }

        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.SchuelerBeruf> Args)
        {
            //Tipp von Syncfusion: hier keine Abfragen, ob ein update/Insert nötig ist!
            //Dies wird zum falschen Zeitpunkt ausgeführt und liefert spätestens bei 'Delete' einen Fehler

            //Wenn Neu angelegt wird, dann ID ermitteln
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {   //ID setzen, um Fehlermeldung zu vermeiden 'Failed to Map the Primary Key'
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = SchuelerBerufController.POST(Args.Data);
                    // Value carries the new ID to OnCompletedHandler, whose DataHandler searches
                    // the pages for it.
                    Value = Args.Data.ID;
                    pruefung();
                }
                else
                {
                    //Datensatz updaten
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    SchuelerBerufController.PUT(Args.Data);
                    pruefung();
                }
            }
            //Tipp von Syncfusion: -Delete ist hier mit Unsinn?
            //                     - mutierer muss mitgeliefert werden, da Args.Data leer ist!
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
            {
                Args.Data.mutierer = userid.ToString();
                Args.Data.mutiert_am = DateTime.Now;
                Args.Data.aktiv = false;
                SchuelerBerufController.PUT(Args.Data);

                pruefung();
            }
        }

        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.SchuelerBeruf> Args)
        {
            //Wenn Neu angelegt wird, wird die Position im Grid Bestimmt und die Zeile ausgewählt
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                // After a save, the grid is moved to the page holding the saved ID, and that row
                // is selected there.
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double i = 0;
                Value = Args.Data.ID;
                i = await DataHandler();
                await Grid.SelectRow(i);
            }
        }
        /// <summary>
        /// Grid Position auf Zeile mit ID bringen
        /// </summary>
        public int Value = 0;
        public int foundrow = 0;

        public bool Initial { get; set; } = true;
        public bool ContinuePaging = true;

        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.SchuelerBeruf> args)
        {
            Initial = false;
        }

        public async Task<double> DataHandler()
        {
            // Page count is integer division plus one. For example, 25 wishes at page size 12 give
            // 25 / 12 = 2, plus 1, so 3 pages are searched.
            int PageCount = (GridData.Count / Grid.PageSettings.PageSize) + 1;
            ContinuePaging = true;
            Grid.Refresh();
            await Grid.GoToPage(1);

            for (var i = 1; i <= PageCount; i++)
            {
                //In der Seite suchen
                List<SchuelerBeruf> Rows = await Grid.GetCurrentViewRecords();
                for (var j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    // The inner loop runs to PageSize, but the last page can hold fewer rows, so
                    // indexes past Rows.Count are skipped.
                    if (j < (Rows.Count))
                    {
                        if (Rows[j].ID == Value)
                        {
                            // This is the row index within the current page, not within all data,
                            // which is what SelectRow expects once that page is shown.
                            foundrow = j;
                            ContinuePaging = false;
                            break;
                        }
                    }
                }

                if (ContinuePaging)
                {
                    //Datensatz nicht auf der Seite gefunden
                    if (i >= PageCount) { break; }
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    //Zeilennummer übergeben und forschleife beenden
                    return foundrow;
                }
            }
            return foundrow;
        }

        public void pruefung()
        {
            //4 “Max. Anzahl Berufswünsche Schüler”
            berufhinweis = "";

            // Any exception in these lookups is swallowed, so the hint stays as far as it was
            // built before the failure.
            try
            {
                dbhelper dbh = new dbhelper();
                if (SchuelerBerufController.Get_Anzahl(SchuelerID) < Convert.ToInt32(dbh.Get_Option(4)))
                {
                    // berufhinweis is rendered as a MarkupString, so only the br tag breaks the
                    // line; the \r\n is not shown as a line break in HTML.
                    berufhinweis = berufhinweis + "\r\n- es sollten 3 Berufswünsche ausgewählt werden<br />";
                }
                if (!SchuelerBerufController.Has_Prio1(SchuelerID))
                {
                    berufhinweis = berufhinweis + "\r\n- Es fehlt ein Berufswunsch mit Priorität 1";
                }
            }
            catch
            { }
        }
        public void pruefung_klasse()
        {
            //Hinweis_Seite lblFehlerhinweisKlasse
            klassehinweis = "";
            dbhelper dbh = new dbhelper();
            dbh.add_sp_param("Param1", KlasseID.ToString());
            dbh.Get_Tabledata("sp_chk_klasse", true, false);
            // Rows[0] requires sp_chk_klasse to return at least one row. If column 0 and column 1
            // differ, the text shows red, for example "- 18 von 20 Schüler erfasst"; if they are
            // equal, it shows green.
            if (dbh.dsdaten.Tables[0].Rows[0][0].ToString() != dbh.dsdaten.Tables[0].Rows[0][1].ToString())
            {
                klassehinweis = klassehinweis + "\r\n- " + dbh.dsdaten.Tables[0].Rows[0][1].ToString() + " von " + dbh.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "red";
            }
            else
            {
                klassehinweis = klassehinweis + "\r\n- " + dbh.dsdaten.Tables[0].Rows[0][1].ToString() + " von " + dbh.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "green";
            }

        }
        //*******
        //Schuelerauswahl
        public async Task SchuelerClick(RecordClickEventArgs<Schuelerlist> args)
        {
            SchuelerID = args.RowData.id;
            SchuelerSelected();
        }
    }
}
