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
    public partial class OffenePlaetze : ComponentBase
    {
        // Provide EventCallBack methods for child to parent data binding
        [Parameter] 
        public EventCallback<string> OnGridChanged { get; set; }
        /// <summary>
        /// Set by the parent before a place is assigned; still 0 if the parent never set it.
        /// </summary>
        [Parameter]
        public int SchuelerID { get; set; }
        private SfGrid<View_Offene_Plaetze> GridZuteilung { get; set; }
        public List<View_Offene_Plaetze> GridDataZuteilung { get; set; }

        private Zuteilung NeuZuteilung { get; set; } = null!;
        /// <summary>
        /// The "Zuteilen" context-menu item assigns the current pupil to the clicked row's place,
        /// then tells the parent which pupil changed so it can reload.
        /// </summary>
        private Task OnContextMenuClick(ContextMenuClickEventArgs<View_Offene_Plaetze> args)
        {

            int SchuelerID=0;
            SchuelerID = this.SchuelerID;

            int UnternehmenID = 0;
            // The row ID is passed to insert_zuteilung as the company ID.
            UnternehmenID = Convert.ToInt32(args.RowInfo.RowData.ID);

            ZuteilungController.insert_zuteilung(SchuelerID, UnternehmenID);

            return OnGridChanged.InvokeAsync(SchuelerID.ToString());
        }
        public void ReloadData(int IBerufID, int IKlassentypID)
        {
            // Replaces the whole data source for the given occupation and class type, then forces
            // the grid to redraw; a call from the parent does not render this component, so it
            // renders itself to hand the new list to the grid.
            GridDataZuteilung = ZuteilungController.GetOffenePlaetze(IBerufID, IKlassentypID);
            this.GridZuteilung.Refresh();
            StateHasChanged();

        }

    }
}
