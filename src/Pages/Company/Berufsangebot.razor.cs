/*
 * A Blazor page where a company manages the occupations it offers (Firmaberuf entries). On init it
 * copies the active occupations and times into simple id/bezeichnung lists for the pickers. It
 * then picks the company from the route parameter or the current user and loads that company's
 * contacts and active offers into the grid. einfuegen checks the form selections and posts a new
 * entry, while grid save and delete events write through FirmaberufController, and deletes only
 * set aktiv to false. After a grid save, DataHandler pages through the grid to find the saved row
 * so OnCompletedHandler can select it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BlazorApp.Controller;
using BlazorApp.Pages.Admin;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Blazored.SessionStorage;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.PivotView;
using Action = Syncfusion.Blazor.Grids.Action;
using System.Collections.Generic;
using Syncfusion.Blazor.DropDowns;

namespace BlazorApp.Pages.Company
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    public partial class Berufsangebot : ListBase
    {

        /// <summary>
        /// Holds the "FirmaID" key; when it is set, it takes precedence over the loaded company's
        /// own ID in OnInitializedAsync.
        /// </summary>
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }

        private SfToast ToastObj;

        private string ToastPosition = "Right";
        private string ToastContent = "Daten erfolgreich gespeichert";
        private ToastEffect ShowAnimation = ToastEffect.FadeIn;
        private ToastEffect HideAnimation = ToastEffect.FadeOut;

        public string fid { get; set; } = "";

        /// <summary>
        /// Bound to the seat-count and class-type pickers as strings; starting at "1" means
        /// einfuegen passes those two checks unless the user clears them.
        /// </summary>
        public string PlatzID = "1";
        public string KlassenTypID = "1";

        public string bemerkung { get; set; } = "";
        public string schuelerbemerkung { get; set; } = "";
        public string standortbemerkung { get; set; } = "";

        public bool ShowDialog = false;


        public bool ShowDialogCompany = false;
        private string message = "";

        /// <summary>
        /// A value of 0 means no route value, so the company is looked up by the logged-in user;
        /// any other value is also written to session storage and enables the navigation methods at
        /// the end.
        /// </summary>
        [Parameter]

        public int paramfid { get; set; }

        private string userid = "";
        private string firmaid = "";
        private SfListBox<string[], Beruf> Berufsliste { get; set; }
        private SfGrid<Firmaberuf> Grid { get; set; }

        public List<Ansprechpartner> ansprechpartner { get; set; }
        public List<BWPMModels.Firma> Firmendaten { get; set; }
        public List<Beruf> berufe = new List<Beruf>();
        /// <summary>
        /// These initializers run when the component is constructed, so the controller queries
        /// finish before OnInitializedAsync copies them into berufe and zeiten.
        /// </summary>
        public List<BWPMModels.Beruf> _berufe { get; set; } = BerufController.GetAllAktiveData();
        public List<Zeit> zeiten = new List<Zeit>();

        public List<BWPMModels.Zeiten> _zeiten { get; set; } = ZeitenController.GetAllAktiveData();
        public List<BWPMModels.Klassentyp> klassentyp { get; set; } = KlassentypController.GetAllAktiveData();
        public List<Firmaberuf> GridData { get; set; }

        private BWPMModels.Firma _firma { get; set; } = new Firma();
        public List<AP> lap = new List<AP>();
        /// <summary>
        /// Picker selections arrive as arrays; einfuegen only reads the first element of each.
        /// </summary>
        public string[] BerufID;
        public string[] AnsprechpartnerID;
        public string[] ZeitID;

        public List<Plaetze> plaetze = new List<Plaetze>();
        

        public class AP
        {
            public int ID { get; set; }
            public string name { get; set; }
        }
        public class Plaetze
        {
            public int id { get; set; }
            public string text { get; set; }
        }
        public class Beruf
        {
            public int id { get; set; }
            public string bezeichnung { get; set; }
        }
        public class Zeit
        {
            public int id { get; set; }
            public string bezeichnung { get; set; }
        }

        protected override async Task OnInitializedAsync()
        {
            foreach (BWPMModels.Beruf item in _berufe)
            {
                var be = new Beruf();
                be.id = item.ID;
                be.bezeichnung = item.bezeichnung;
                berufe.Add(be);
            }

            foreach (BWPMModels.Zeiten item in _zeiten)
            {
                var ze = new Zeit();
                ze.id = item.ID;
                ze.bezeichnung = item.bezeichnung;
                zeiten.Add(ze);
            }

            userid = await GetUserID();

            // First() below throws if neither lookup returns a company.
            if (paramfid != 0)
            {
                Firmendaten = FirmaController.GetByID(paramfid);
                await sessionStorage.SetItemAsync<string>("FirmaID", paramfid.ToString());
            }
            else
            {
                Firmendaten = FirmaController.GetByUserID(userid);
            }
            _firma = Firmendaten.First();

            // An empty nameZ1 marks incomplete company data: the dialog opens instead, and
            // contacts and grid data stay unloaded; closing it redirects to the company form.
            if (_firma.nameZ1 == "")
            {
                ShowDialogCompany = true;
            }
            else
            {
                // The session value wins, so a FirmaID of "7" stored by an earlier visit is used
                // even when _firma.ID is 3.
                firmaid = await sessionStorage.GetItemAsync<string>("FirmaID") ?? _firma.ID.ToString();
                await get_ansprechaprtner(firmaid);
                GridData = FirmaberufController.GetAllAktiveByFirmaID(Convert.ToInt32(firmaid));
            }
        }
        /// <summary>
        /// Runs its body only on the first render: it reloads contacts, waits 200 ms, fills the
        /// seat options, resets both pickers to "1" and calls StateHasChanged to show the new
        /// options.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {

            if (!firstRender) return;
            try
            {
                get_ansprechaprtner(firmaid);
            }
            catch
            {

            }
            await Task.Delay(200);
            // Produces exactly 50 options, ids 1 to 50, each with its own number as text.
            for (int i = 1; i < 51; i++)
            {
                plaetze.Add(new Plaetze() { id = i, text = i.ToString() });
            }
            PlatzID = "1";
            KlassenTypID = "1";
            StateHasChanged();
        }
        /// <summary>
        /// Rebuilds lap from the company's active contacts with the display text "name vorname";
        /// clearing first keeps repeated calls from duplicating entries, and an empty id leaves lap
        /// untouched.
        /// </summary>
        private async Task get_ansprechaprtner(string firmaid)
        {
            if (firmaid == "") return;
            lap.Clear();
            ansprechpartner = AnsprechpartnerController.GetAllAktivDataByFirmaID(Convert.ToInt32(firmaid));
            foreach (Ansprechpartner item in ansprechpartner)
            {
                var ap = new AP();
                ap.ID = item.ID;
                ap.name = item.name + " " + item.vorname;
                lap.Add(ap);
            }
        }
        public bool InitialRender { get; set; }

        /// <summary>
        /// Closes the validation dialog; after the company dialog it also redirects, e.g. paramfid
        /// 12 gives "/Company/Company/12" and 0 gives "/Company/Company".
        /// </summary>
        private void CloseDialog()
        {
            ShowDialog = false;
            if (ShowDialogCompany == true)
            {
                ShowDialogCompany = false;
                NavigationManager.NavigateTo("/Company/Company" + (paramfid != 0 ? "/" + paramfid : ""), false);
            }
        }

        /// <summary>
        /// Each conversion has its own try, so a null or empty selection leaves that value at 0;
        /// every 0 adds one line to message.
        /// </summary>
        public void einfuegen()
        {
            message = "";
            int berufid = 0;
            int ansprechid = 0;
            int zeitenid = 0;
            int platzid = 0;
            int klassentypid = 0;

            try
            {
                berufid = Convert.ToInt32(BerufID[0]);
            }
            catch { }
            try
            {
                ansprechid = Convert.ToInt32(AnsprechpartnerID[0]);
            }
            catch { }
            try
            {
                zeitenid = Convert.ToInt32(ZeitID[0]);
            }
            catch { }
            try
            {
                platzid = Convert.ToInt32(PlatzID);
            }
            catch { }
            try
            {
                klassentypid = Convert.ToInt32(KlassenTypID);
            }
            catch { }

            // Example: with no occupation and no time chosen, message gets two lines joined by
            // <br/>, the dialog opens and nothing is saved.
            if (berufid == 0) message += "- Bitte einen Beruf auswählen<br/>";
            if (ansprechid == 0) message += "- Bitte einen Ansprechpartner auswählen<br/>";
            if (zeitenid == 0) message += "- Bitte einen Zeit auswählen<br/>";
            if (platzid == 0) message += "- Bitte Anzahl Plätze auswählen<br/>";
            if (klassentypid == 0) message += "- Bitte Klassentyp auswählen<br/>";

            if (message != "")
            {
                ShowDialog = true;
            }
            else
            {
                // Both timestamps get the same current time, aktiv starts true and anzahl takes
                // the chosen seat count.
                BWPMModels.Firmaberuf newfirmaberuf = new Firmaberuf();
                newfirmaberuf.firmaID = Convert.ToInt32(firmaid);
                newfirmaberuf.berufID = berufid;
                newfirmaberuf.ansprechpartnerID = ansprechid;
                newfirmaberuf.zeitID = zeitenid;
                newfirmaberuf.anzahl = platzid;
                newfirmaberuf.klassetypID = klassentypid;
                newfirmaberuf.erstellt_am = DateTime.Now;
                newfirmaberuf.mutiert_am = DateTime.Now;
                newfirmaberuf.aktiv = true;
                newfirmaberuf.mutierer = userid;
                newfirmaberuf.bemerkung = bemerkung;
                newfirmaberuf.schuelerbemerkung = schuelerbemerkung;
                newfirmaberuf.standortbemerkung = standortbemerkung;


                FirmaberufController.POST(newfirmaberuf);

                // Reloads from the controller and refreshes the grid so the new row appears, then
                // shows the fixed success toast.
                GridData = FirmaberufController.GetAllAktiveByFirmaID(Convert.ToInt32(firmaid));
                Grid.Refresh();
                this.ToastObj.ShowAsync();

                
            }
        }

        /// <summary>
        /// Add stores the ID returned by POST in both the row and Value, which OnCompletedHandler
        /// and DataHandler use to find that row later.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<Firmaberuf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = FirmaberufController.POST(Args.Data);
                    Value = Args.Data.ID;
                    this.ToastObj.ShowAsync();
                }
                else
                {
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    FirmaberufController.PUT(Args.Data);
                    this.ToastObj.ShowAsync();
                }
            }
            // A delete is a soft delete: the row is written back through PUT with aktiv false, and
            // GetAllAktiveByFirmaID no longer returns it.
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
            {
                Args.Data.aktiv = false;
                Args.Data.mutierer = userid;
                Args.Data.mutiert_am = DateTime.Now;
            
                FirmaberufController.PUT(Args.Data);
                this.ToastObj.ShowAsync();
            }

        }
        /// <summary>
        /// After a save, the row is updated in place by ID, then DataHandler locates it and the
        /// grid selects that index.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<Firmaberuf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {

                await Grid.SetRowData(Args.Data.ID, Args.Data);
                Value = Args.Data.ID;
                var rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);
            }
        }

        public async void RowDataBoundHandler(BeforeDataBoundArgs<Firmaberuf> args)
        {
        }
        /// <summary>
        /// Shared state for DataHandler: Value is the ID to look for and foundrow is the last index
        /// found.
        /// </summary>
        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;

        /// <summary>
        /// The page count is Count / PageSize + 1, e.g. 25 rows with PageSize 12 gives 2 + 1 = 3,
        /// and 24 rows also gives 3.
        /// </summary>
        public async Task<double> DataHandler()
        {
            // Calculate the total number of pages based on the data source count and page size of the Grid.
            var PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            int CurrentPage = 1;
            Grid.Refresh();
            // The search always starts from page 1, whatever page was shown before.
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i++)
            {
                // Get the records in the current view page using the GetCurrentViewRecords method of Grid.
                List<BWPMModels.Firmaberuf> Rows = await Grid.GetCurrentViewRecords();
                // j is the position within the current page, so the returned index is relative to
                // that page, and the grid stays on the page where the match was found.
                for (int j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    // Compare the ID Value with the obtained Row data.
                    if ((j < Rows.Count) && ((Rows[j].ID == Value)))
                    {
                        // If match found, get the required row and exit the loop.
                        foundrow = j;
                        ContinuePaging = false;
                        break;
                    }
                }
                if (ContinuePaging)
                {
                    // If the required row is not found in the current view, navigate to the consequent pages in Grid. 
                    if (i >= PageCount)
                        break;
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    return foundrow;
                }
            }
            // Reached when no row matches; foundrow then keeps its value from an earlier call,
            // which starts at 0.
            return foundrow;
        }
        /// <summary>
        /// Navigates to the admin company list only when a route company ID is present; otherwise
        /// it does nothing.
        /// </summary>
        private void NavigateToFirmenuebersicht()
        {
            if (paramfid != 0)
            {
                NavigationManager.NavigateTo("/Admin/Company/Company", false);
            }
        }

        /// <summary>
        /// Opens that company's dashboard only when paramfid is set; for a company user without a
        /// route value it does nothing.
        /// </summary>
        private void NavigateToFirmendaten()
        {
            if (paramfid != 0)
            {
                NavigationManager.NavigateTo("/Company/Dashboard/" + paramfid.ToString(), false);
            }
        }
    }
}
