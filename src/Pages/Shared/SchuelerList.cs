/*
 * Lists students for a drop-down. The parent calls ReloadData with a class id, which fills the
 * id/label list and preselects the first student. User selections go straight to the parent
 * through OnSchuelerChanged and do not change SchuelerID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Radzen;
using Radzen.Blazor;

using System.Collections;
using static System.Net.Mime.MediaTypeNames;
using Text = System.Text;

using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

using Microsoft.AspNetCore.Components;


using BWPMModels;
using BlazorApp.Controller;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Data;
using Syncfusion.Blazor.Notifications;


namespace BlazorApp.Pages.Shared
{
    public partial class SchuelerList : ComponentBase
    {
        // Provide EventCallBack methods for child to parent data binding
        [Parameter]
        public EventCallback<string> OnSchuelerChanged { get; set; }
        /// <summary>
        /// Null until the first ReloadData call.
        /// </summary>
        public List<Schueler> Schueler { get; set; }

        public int SchuelerID;


        private Schueler _schueler { get; set; } = new Schueler();
        public List<Schuelerlist> schuelerliste = new List<Schuelerlist>();
        public class Schuelerlist
        {
            public int id { get; set; }
            public string bezeichnung { get; set; } = null!;
        }
        protected override async Task OnInitializedAsync()
        {
        }
        public string ReloadData(string KlasseID)
        {
            // "-1" selects all active students. Any other value is parsed as a class id, and a
            // non-numeric string throws.
            if (KlasseID == "-1")
            {
                Schueler = SchuelerController.GetAllActiveData();
            }
            else
            {
                Schueler = SchuelerController.GetByKlasseID(Convert.ToInt32(KlasseID));
            }
            
            schuelerliste.Clear();
            foreach (var f in Schueler)
            {
                Schuelerlist s = new Schuelerlist();
                s.id = f.ID;
                // The label is surname, then first name.
                s.bezeichnung = f.name + " " + f.vorname;
                schuelerliste.Add(s);
            }
            SelectFirst();
            



            // Returns the preselected id, e.g. "0" for a class with no students.
            return this.SchuelerID.ToString();
        }
        public Task SchuelerChange(object value, string name)
        {
            // A multi-select passes a sequence, which is joined as "4, 7". String arrays match
            // IEnumerable<object> through covariance, while arrays of value types such as int do
            // not and go through ToString as a whole.
            var res = value is IEnumerable<object> ? string.Join(", ", (IEnumerable<object>)value) : value;
            return OnSchuelerChanged.InvokeAsync(res.ToString());
        }
        public string GetSchuelerID()
        {

            // Reflects the last SelectFirst, not later user choices.
            return this.SchuelerID.ToString();
        }
        public void SelectFirst()
        {
            try
            {
                // An empty list throws on index 0, so 0 stands for no student.
                this.SchuelerID = schuelerliste[0].id;
            }
            catch
            {
                this.SchuelerID = 0;
            }
        }
    }
}
