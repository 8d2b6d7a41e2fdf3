/*
 * Adds occupation wishes for one student. The occupation offer is loaded once and copied into a
 * small id/label list for the list box, and the chosen entry is stored as a new student-occupation
 * record. After each insert or reload, the BWL child list fetches the student's wishes again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;

using static System.Net.Mime.MediaTypeNames;
using Text = System.Text;

using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using BlazorApp.Pages.Shared;
using Microsoft.AspNetCore.Components;

using BWPMModels;
using BlazorApp.Controller;
using Syncfusion.Blazor.RichTextEditor;


using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Notifications;


namespace BlazorApp.Pages.Admin.Student
{
    public partial class Berufswunsch : ComponentBase
    {
        public string userid { get; set; } = "";
        private BerufswunschListe BWL { get; set; }
        private SfGrid<BWPMModels.SchuelerBeruf> Grid { get; set; }
        public List<BWPMModels.SchuelerBeruf> GridData { get; set; }

        public int SchuelerID = 0;
        public bool ShowDeleteConfirmation { get; set; } = false;

        public string DialogHeader { get; set; } = "";
        public string DialogText { get; set; } = "";
        public bool DialogShowYesNO { get; set; } = true;

        /// <summary>
        /// Loaded while the component is built, before OnInitializedAsync copies it. The full
        /// namespace is needed because the nested Beruf class below hides the model type of the
        /// same name inside this class.
        /// </summary>
        public List<BWPMModels.Beruf> _berufe { get; set; } = BerufController.GetBerufsangebot();
        private SfListBox<string[], Beruf> Berufsliste { get; set; }
        /// <summary>
        /// Holds the list box selection; InsertBeruf uses only its first element.
        /// </summary>
        public string[] BerufID;

        public string berufhinweis = "";
        public class Beruf
        {
            public int id { get; set; }
            public string bezeichnung { get; set; } = null!;
        }
        public bool ContinuePaging = true;
        public int foundrow = 0;
        public int Value = 0;

        public List<Beruf> berufe = new List<Beruf>();
        protected override async Task OnInitializedAsync()
        {
            foreach (var f in _berufe)
            {
                Beruf be = new Beruf();
                be.id = f.ID;
                be.bezeichnung = f.bezeichnung;
                berufe.Add(be);
            }
        }
        /// <summary>
        /// The string parameter hides the SchuelerID field, so this reloads the child list for the
        /// given student without changing the field InsertBeruf uses. A non-numeric string makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public void ReloadData(string SchuelerID)
        {
            BWL.userid = userid;
            BWL.ReloadData(Convert.ToInt32(SchuelerID));

        }
        private void InsertBeruf()
        {
            // With nothing selected, no record is written.
            if (BerufID == null || BerufID.Length == 0)
            {
                return;
            }
            BWPMModels.SchuelerBeruf _schuelerberuf = new BWPMModels.SchuelerBeruf();
            _schuelerberuf.aktiv = true;
            _schuelerberuf.bemerkung = "";
            _schuelerberuf.berufID = Convert.ToInt32(BerufID[0]);
            _schuelerberuf.erstellt_am = DateTime.Now;
            _schuelerberuf.mutiert_am = DateTime.Now;
            _schuelerberuf.mutierer = userid;
            _schuelerberuf.schuelerID = Convert.ToInt32(this.SchuelerID);
            int gefunden = 0;
            gefunden = SchuelerBerufController.Get_Prio(Convert.ToInt32(SchuelerID));
            // The new wish is placed one above the value Get_Prio returns for this student, e.g. 2
            // gives priority 3.
            _schuelerberuf.prioritaet = gefunden + 1;
            SchuelerBerufController.POST(_schuelerberuf);
            // Reloads the child list so the new entry shows up.
            BWL.ReloadData(Convert.ToInt32(SchuelerID));
        }
        private void OnGridClicked1(string Berufid)
        {
        }
    }
}
