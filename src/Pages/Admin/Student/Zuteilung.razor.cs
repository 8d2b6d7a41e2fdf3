/*
 * Shows one student's allocations in a Syncfusion grid loaded through
 * ZuteilungController.GetZuteilungBySchuelerID. Rows can be edited in a dialog, and the only way
 * to remove one is the "Löschen" context menu item. That item inactivates the row through
 * Inaktivate, recording userid as the one who made the change, and then reloads the list. After
 * any context menu click the parent is told the current SchuelerID through OnGridClicked. A parent
 * switches students by calling ReloadData, which replaces the data and refreshes the captured
 * grid.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Syncfusion.Blazor.Grids;
namespace BlazorApp.Pages.Admin.Student
{
    public class Zuteilung : ComponentBase
    {
        /// <summary>
        /// Receives SchuelerID as a string after every context menu click, whichever item was
        /// chosen.
        /// </summary>
        [Parameter] public EventCallback<string> OnGridClicked { get; set; }
        /// <summary>
        /// Set by the component reference capture at the end of BuildRenderTree, so it is null
        /// until the first render; ReloadData relies on it.
        /// </summary>
        private Syncfusion.Blazor.Grids.SfGrid<ZuteilungView> GridZuteilungA { get; set; }
        public List<ZuteilungView> GridDataZuteilungA { get; set; }
        /// <summary>
        /// A plain field rather than a [Parameter]. It starts at 0, so initialization loads the
        /// rows for student 0 unless a value was set first.
        /// </summary>
        public int SchuelerID = 0;
        /// <summary>
        /// Written to the mutierer column when a row is inactivated.
        /// </summary>
        public string userid = "";
        /// <summary>
        /// Holds the ID of the row that was last right-clicked.
        /// </summary>
        public int ZuteilungID = 0;
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SfGrid<ZuteilungView>>(0);
            builder.AddAttribute(1, "ID", "Grid66");
            builder.AddAttribute(2, "DataSource", GridDataZuteilungA);
            builder.AddAttribute(3, "AllowPaging", false);
            builder.AddAttribute(4, "AllowSorting", true);
            builder.AddAttribute(5, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            // The Id deleteentry is what OnContextMenuClick checks. The target .e-content shows
            // the menu over the grid's data rows.
            builder.AddAttribute(6, "ContextMenuItems", new List<object>()
            {
                new ContextMenuItemModel() { Text = "Löschen", Target = ".e-content", Id = "deleteentry" }
            });
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridPageSettings>(9);
                gridContent.AddAttribute(10, "PageCount", 5);
                gridContent.AddAttribute(11, "PageSizes", true);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEditSettings>(13);
                gridContent.AddAttribute(14, "AllowAdding", false);
                gridContent.AddAttribute(15, "AllowDeleting", false);
                gridContent.AddAttribute(16, "AllowEditing", true);
                // Adding and deleting are off, so rows are edited in a dialog and removed only
                // through the context menu.
                gridContent.AddAttribute(17, "Mode", EditMode.Dialog);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<ZuteilungView>>(19);
                gridContent.AddAttribute(20, "ContextMenuItemClicked",
                    EventCallback.Factory.Create<ContextMenuClickEventArgs<ZuteilungView>>(this, OnContextMenuClick));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(22);
                gridContent.AddAttribute(23, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "ID");
                    columns.AddAttribute(27, "HeaderText", "Id");
                    // The hidden ID column is the grid's primary key, which lets it tell rows
                    // apart during editing.
                    columns.AddAttribute(28, "IsPrimaryKey", true);
                    columns.AddAttribute(29, "AllowAdding", false);
                    columns.AddAttribute(30, "Width", "60");
                    columns.AddAttribute(31, "Visible", false);
                    columns.CloseComponent();

                    // The sequences 33, 39, … step by 6 for each helper call. The region opened
                    // inside AddColumn keeps its own numbering from 0 to 4, so the calls do not
                    // clash.
                    AddColumn(columns, 33, "schuelerid", "Schuelerid", "100", false);
                    AddColumn(columns, 39, "beruf", "Beruf", "100", true);
                    AddColumn(columns, 45, "zeit", "Zeite", "100", true);
                    AddColumn(columns, 51, "firma", "Firma", "100", true);
                    AddColumn(columns, 57, "prioritaet", "Prio.", "40", true);
                    AddColumn(columns, 63, "bemerkung", "Bemerkung", "100", true);
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(70, reference => GridZuteilungA = (SfGrid<ZuteilungView>)reference);
            builder.CloseComponent();
        }
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width, bool visible)
        {
            // The region scopes the inner sequence numbers, so every column can reuse 0 to 4.
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "Width", width);
            builder.AddAttribute(4, "Visible", visible);
            builder.CloseComponent();
            builder.CloseRegion();
        }
        protected override async Task OnInitializedAsync()
        {
            // Runs once at first initialization, using whatever SchuelerID holds at that moment.
            GridDataZuteilungA = BlazorApp.Controller.ZuteilungController.GetZuteilungBySchuelerID(SchuelerID);
        }
        private Task OnContextMenuClick(Syncfusion.Blazor.Grids.ContextMenuClickEventArgs<ZuteilungView> args)
        {
            // RowData is the row under the pointer; its ID is stored before the item is checked.
            ZuteilungID = args.RowInfo.RowData.ID;
            if (args.Item.Id == "deleteentry")
            {
                BlazorApp.Controller.ZuteilungController.Inaktivate(ZuteilungID, userid);
                // The reload replaces the DataSource with what the view returns after the
                // inactivation.
                GridDataZuteilungA = BlazorApp.Controller.ZuteilungController.GetZuteilungBySchuelerID(SchuelerID);
            }
            return OnGridClicked.InvokeAsync(SchuelerID.ToString());
        }
        public void ReloadData(int iSchuelerID)
        {
            SchuelerID = iSchuelerID;
            GridDataZuteilungA = BlazorApp.Controller.ZuteilungController.GetZuteilungBySchuelerID(iSchuelerID);
            // Refresh makes the grid redraw from the new list, which is needed because this method
            // is called from outside the component's own events.
            GridZuteilungA.Refresh();
        }
    }
}
