/*
 * Offers a selection of active teachers for a drop-down, using each teacher's id as a string and
 * the name as the label, and preselects the first one. Selections reach the parent through
 * OnLehrerChanged, and GetLehrerID returns the current choice.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Radzen;
using Radzen.Blazor;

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
    public partial class LehrerList : ComponentBase
    {
        public string LehrerID;
        [Parameter]
        public EventCallback<string> OnLehrerChanged { get; set; }

        /// <summary>
        /// Filled while the component is built and read again in OnInitializedAsync, so the list
        /// reflects the data at initialization.
        /// </summary>
        public List<Lehrer> Lehrer { get; set; } = LehrerController.GetAllActiveData();
        public List<iLehrer> intLehrer = new List<iLehrer>();

        public class iLehrer
        {
            public string id { get; set; } = null!;
            public string bezeichnung { get; set; } = null!;
        }
        protected override async Task OnInitializedAsync()
        {
            Lehrer = LehrerController.GetAllActiveData();
            // Cleared first so that repeated initialization does not duplicate entries.
            intLehrer.Clear();
            foreach (var k in Lehrer)
            {
                iLehrer ll = new iLehrer();
                ll.id = k.ID.ToString();
                // Display text is surname then first name; a null name or vorname adds nothing.
                ll.bezeichnung = k.name+" "+k.vorname;
                intLehrer.Add(ll);
            }
            // Preselects the first teacher; with no active teachers, "0" stands for no selection.
            LehrerID = Lehrer.FirstOrDefault()?.ID.ToString() ?? "0";
        }

        public Task OnChange(object value, string name)
        {
            try
            {
                // A null value throws before LehrerID is assigned, so the catch reports "0" and
                // LehrerID keeps its earlier value.
                LehrerID = value.ToString();
                return OnLehrerChanged.InvokeAsync(LehrerID);
            }
            catch
            {
                return OnLehrerChanged.InvokeAsync("0");
            }
        }
        /// <summary>
        /// Returns the preselected or last chosen id, or "0" when no teacher was active.
        /// </summary>
        public string GetLehrerID()
        {
            return LehrerID;
        }

    }
}
