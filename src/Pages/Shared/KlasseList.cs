/*
 * Offers a selection of school classes. Active classes are loaded when the component is built,
 * turned into string id/label pairs for a drop-down, and the first one is preselected. Changes
 * reach the parent through OnKlasseChanged, and ReloadByLehrer replaces the list with the classes
 * of one teacher.
 */
using System;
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
    public partial class KlasseList : ComponentBase
    {
        public string KlasseID;
        [Parameter]
        public EventCallback<string> OnKlasseChanged { get; set; }

        /// <summary>
        /// Read while the component is built; OnInitializedAsync then builds intKlasse from it.
        /// </summary>
        public List<Klasse> Klasse { get; set; } = KlasseController.GetAllActiveData();
        public List<iKlasse> intKlasse = new List<iKlasse>();

        public class iKlasse
        {
            public string id { get; set; } = null!;
            public string bezeichnung { get; set; } = null!;
        }
        protected override async Task OnInitializedAsync()
        {
            // Cleared first so that a second initialization does not duplicate entries.
            intKlasse.Clear();
            foreach (var k in Klasse)
            {
                iKlasse kl = new iKlasse();
                kl.id = k.ID.ToString();
                kl.bezeichnung = k.bezeichnung;
                intKlasse.Add(kl);
            }
            // Preselects the first class; with no active classes, "0" stands for no selection.
            KlasseID = Klasse.FirstOrDefault()?.ID.ToString() ?? "0";
        }

        public Task OnChange(object value, string name)
        {
            try
            {
                // A null value throws here before KlasseID is assigned, so the catch reports "0"
                // while KlasseID keeps its earlier value.
                KlasseID = value.ToString();
                return OnKlasseChanged.InvokeAsync(KlasseID);
            }
            catch
            {
                return OnKlasseChanged.InvokeAsync("0");
            }
        }
        public string GetKlasseID()
        {
            return KlasseID;
        }
        public void ReloadByLehrer(string LID)
        {
            // The teacher id is parsed as a number, e.g. "12" gives 12. A non-numeric string
            // throws before the list is replaced.
            Klasse = KlasseController.GetByLehrerID(Convert.ToInt32(LID));
            intKlasse.Clear();
            foreach (var f in Klasse)
            {
                iKlasse o= new iKlasse();
                o.id = f.ID.ToString();
                o.bezeichnung = f.bezeichnung;
                intKlasse.Add(o);
            }
            try
            {
                // An empty result throws on index 0 and falls back to "0". This method sets
                // KlasseID without raising OnKlasseChanged, so the parent can read the new value
                // through GetKlasseID.
                KlasseID = Klasse[0].ID.ToString();
            }
            catch
            {
                KlasseID = "0";
            }
               

        }

    }
}
