/*
 * Shows a pupil's list of career wishes in a Syncfusion grid and keeps it in step with the
 * SchuelerBeruf controller. Depending on AllowUpdates, BuildRenderTree draws either an editable
 * grid with a red hint panel or a read-only grid that reports clicks to the parent. A parent must
 * call ReloadData, which sets SchuelerID and loads GridData2. After that, grid events write
 * changes through the controller or a stored procedure, reload the rows and call pruefung.
 * pruefung rebuilds the hint text that the editable layout renders.
 */
#pragma warning disable 1591

namespace BlazorApp.Pages.Shared
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using BWPMModels;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Microsoft.AspNetCore.Components.Authorization;
    using Syncfusion.Blazor.Grids;
    
    public class BerufswunschListe : ComponentBase
    {
        /// <summary>
        /// Chooses the layout in BuildRenderTree and also drives the AllowAdding, AllowDeleting and
        /// AllowEditing edit settings.
        /// </summary>
        [Parameter]public bool AllowUpdates { get; set; } = false;
        /// <summary>
        /// Stamped into mutierer on every add, edit, delete, priority change and row drop.
        /// </summary>
        public string userid = "";
        /// <summary>
        /// ID of the row just saved, which DataHandler searches for across the grid's pages.
        /// </summary>
        public int Value=0;
        /// <summary>
        /// Zero-based index of the found row within its page; it keeps its last value, so
        /// DataHandler returns a stale index when no row matches.
        /// </summary>
        public int foundrow = 0;
        /// <summary>
        /// Starts true and is set false by the first OnDataBound event.
        /// </summary>
        public bool Initial { get; set; } = true;
        public bool ContinuePaging = true;
        /// <summary>
        /// Rendered as raw markup, so the &lt;br /&gt; tags that pruefung appends become line
        /// breaks.
        /// </summary>
        public string berufhinweis = "";

        [Parameter] public EventCallback<string> OnGridClicked { get; set; }        //A parameter can have any name.  Microsoft recommends one of two naming conventions: EventCallback or EventCallback<TValue> where TValue matches the type of the HTML event's EventArgs such as UIMouseEventArgs. For more information, see ASP.NET Core Blazor event handling.


        /// <summary>
        /// Set only by ReloadData; update_griddata and pruefung query by it, so they use the pupil
        /// last loaded.
        /// </summary>
        public int SchuelerID { get; set; }
        public bool InitialRender { get; set; }
        /// <summary>
        /// Filled by the reference capture in RenderGrid. ReloadData and the handlers call methods
        /// on it, so they need the grid to have rendered first.
        /// </summary>
        private SfGrid<SchuelerBeruf> Grid22 { get; set; }
        public List<SchuelerBeruf> GridData2 { get; set; }
        /// <summary>
        /// Loaded once when the component is constructed and used as the lookup source that turns
        /// berufID into bezeichnung.
        /// </summary>
        public List<Beruf> berufe { get; set; } = BlazorApp.Controller.BerufController.GetBerufsangebot();

        /// <summary>
        /// The two grids open regions at different sequence numbers (0 and 10). The differ
        /// therefore treats a change of AllowUpdates as a new grid rather than patching the old
        /// one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (AllowUpdates)
            {
                RenderGrid(builder, 0, true);
                builder.OpenElement(1, "div");
                builder.AddAttribute(2, "class", "container");
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "panel panel-default");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "panel-body");
                builder.AddAttribute(7, "style", "color:red");
                // The cast stops Blazor from HTML-encoding the text.
                builder.AddContent(8, (MarkupString)berufhinweis);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                RenderGrid(builder, 10, false);
            }
        }

        /// <summary>
        /// The region gives the grid its own sequence space, so the numbers inside do not clash
        /// with the caller's numbers 1 to 8.
        /// </summary>
        private void RenderGrid(RenderTreeBuilder builder, int sequence, bool editable)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SfGrid<SchuelerBeruf>>(0);
            builder.AddAttribute(1, "ID", "Grid3");
            builder.AddAttribute(2, "DataSource", GridData2);
            builder.AddAttribute(3, "AllowPaging", editable);
            builder.AddAttribute(4, "AllowSorting", false);
            builder.AddAttribute(5, "AllowRowDragAndDrop", editable);
            if (editable)
            {
                builder.AddAttribute(6, "Toolbar", new List<string>() { "Edit", "Delete" });
                // The Id "Loeschen" is the value that OnContextMenuClick checks to deactivate a
                // row.
                builder.AddAttribute(7, "ContextMenuItems", new List<ContextMenuItemModel>()
                {
                    new ContextMenuItemModel() { Text = "Bearbeiten", Target = ".e-content", Id = "Edit" },
                    new ContextMenuItemModel() { Text = "Löschen", Target = ".e-content", Id = "Loeschen" }
                });
            }
            // The lambda passes editable on, so the nested settings and events match the outer
            // grid.
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => RenderGridContent(content, editable)));
            builder.AddComponentReferenceCapture(9, grid => Grid22 = (SfGrid<SchuelerBeruf>)grid);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderGridContent(RenderTreeBuilder builder, bool editable)
        {
            // PageCount sets how many page buttons the pager shows, not how many rows a page
            // holds.
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageCount", 5);
            builder.AddAttribute(2, "PageSizes", true);
            builder.CloseComponent();

            builder.OpenComponent<GridEditSettings>(3);
            builder.AddAttribute(4, "AllowAdding", AllowUpdates);
            builder.AddAttribute(5, "AllowDeleting", AllowUpdates);
            builder.AddAttribute(6, "AllowEditing", AllowUpdates);
            if (editable)
            {
                // Without this, the grid uses its default edit mode.
                builder.AddAttribute(7, "Mode", EditMode.Dialog);
            }
            builder.CloseComponent();

            builder.OpenComponent<GridEvents<SchuelerBeruf>>(8);
            if (editable)
            {
                // Drag-and-drop and context menu handlers are attached only to the editable grid.
                builder.AddAttribute(9, "RowDropped", EventCallback.Factory.Create<RowDragEventArgs<SchuelerBeruf>>(this, RowDropHandler));
                builder.AddAttribute(10, "ContextMenuItemClicked", EventCallback.Factory.Create<ContextMenuClickEventArgs<SchuelerBeruf>>(this, OnContextMenuClick));
            }
            builder.AddAttribute(11, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnBeginHandler));
            builder.AddAttribute(12, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnCompletedHandler));
            // The event is raised as OnDataBound but handled by RowDataBoundHandler.
            builder.AddAttribute(13, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<SchuelerBeruf>>(this, RowDataBoundHandler));
            builder.CloseComponent();

            if (!editable)
            {
                // In the read-only grid, a second GridEvents adds record clicks, which are
                // forwarded to the parent.
                builder.OpenComponent<GridEvents<SchuelerBeruf>>(14);
                builder.AddAttribute(15, "OnRecordClick", EventCallback.Factory.Create<RecordClickEventArgs<SchuelerBeruf>>(this, Berufswunsch_Click));
                builder.CloseComponent();
            }

            builder.OpenComponent<GridColumns>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)RenderColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Columns are ID (hidden primary key), schuelerID, Beruf, bemerkung, prioritaet, aktiv,
        /// the two dates, mutierer and mandantnr; only Beruf, bemerkung and prioritaet are visible.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "ID");
            builder.AddAttribute(2, "HeaderText", "Id");
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "AllowAdding", false);
            builder.AddAttribute(5, "Visible", false);
            builder.AddAttribute(6, "Width", "60");
            builder.CloseComponent();

            AddColumn(builder, 10, "schuelerID", "Schuelerid", false);

            // Stores berufID but displays the matching bezeichnung from berufe, looked up by its
            // ID field.
            builder.OpenComponent<GridForeignColumn<Beruf>>(20);
            builder.AddAttribute(21, "Field", "berufID");
            builder.AddAttribute(22, "HeaderText", "Beruf");
            builder.AddAttribute(23, "ForeignKeyField", "ID");
            builder.AddAttribute(24, "ForeignKeyValue", "bezeichnung");
            builder.AddAttribute(25, "ForeignDataSource", berufe);
            builder.AddAttribute(26, "Width", "150");
            builder.CloseComponent();

            AddColumn(builder, 30, "bemerkung", "Bemerkung", true);
            AddColumn(builder, 40, "prioritaet", "Prioritaet", true);
            AddColumn(builder, 50, "aktiv", "Aktiv", false, displayAsCheckBox: true);
            AddColumn(builder, 60, "erstellt_am", "Erstellt_am", false, isDate: true);
            AddColumn(builder, 70, "mutiert_am", "Mutiert_am", false, isDate: true);
            AddColumn(builder, 80, "mutierer", "Mutierer", false);
            AddColumn(builder, 90, "mandantnr", "Mandantnr", false);
        }

        /// <summary>
        /// Each column is wrapped in its own region, so the fixed inner sequence numbers 0 to 7
        /// stay unique across calls.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, bool visible, bool displayAsCheckBox = false, bool isDate = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "Width", "100");
            builder.AddAttribute(4, "Visible", visible);
            if (displayAsCheckBox)
            {
                builder.AddAttribute(5, "DisplayAsCheckBox", true);
            }
            if (isDate)
            {
                // "d" is the short date pattern of the current culture.
                builder.AddAttribute(6, "Format", "d");
                builder.AddAttribute(7, "Type", ColumnType.Date);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {

        }
        /// <summary>
        /// Gives the parent the clicked row's berufID as a string, for example "12" for berufID 12.
        /// </summary>
        async Task Berufswunsch_Click(RecordClickEventArgs<SchuelerBeruf> args)
        {
            await OnGridClicked.InvokeAsync(args.RowData.berufID.ToString());
        }
        /// <summary>
        /// Fetches the pupil's rows, refreshes the grid and rebuilds the hint text. Grid22 must
        /// already be captured.
        /// </summary>
        public void ReloadData(int iSchuelerID)
        {
            SchuelerID = iSchuelerID;
            GridData2 = BlazorApp.Controller.SchuelerBerufController.GetBySchuelerID(iSchuelerID);
            Grid22.Refresh();
            pruefung();
        }

        /// <summary>
        /// Runs before the grid commits an action, so the database write happens first.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<SchuelerBeruf> Args)
        {
            if (Args.RequestType.ToString() == "Save")
            {
                if (Args.Action == "Add")
                {
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    // The key returned by POST is written back into the row, which lets
                    // OnCompletedHandler find and select the new row through Value.
                    Args.Data.ID = BlazorApp.Controller.SchuelerBerufController.POST(Args.Data);
                    Value = Args.Data.ID;
                    pruefung();
                }
                else
                {
                    Args.Data.mutierer = userid.ToString();
                    Args.Data.mutiert_am = DateTime.Now;
                    BlazorApp.Controller.SchuelerBerufController.PUT(Args.Data);
                    pruefung();
                }

            }
            // Delete does not remove the row; it sets aktiv to false and writes the row back with
            // PUT.
            if (Args.RequestType.ToString() == "Delete")
            {
                Args.Data.mutierer = userid.ToString();
                Args.Data.mutiert_am = DateTime.Now;
                Args.Data.aktiv = false;
                BlazorApp.Controller.SchuelerBerufController.PUT(Args.Data);
                pruefung();
            }
        }
        /// <summary>
        /// Priority cases change prioritaet by one, where a smaller number means higher priority
        /// (PrioUp turns 2 into 1), then PUT the row and reload from the controller. "Loeschen" is
        /// handled after the switch as a soft delete.
        /// </summary>
        public void OnContextMenuClick(ContextMenuClickEventArgs<SchuelerBeruf> args)
        {
            switch (args.Item.Id)
            {
                case "PrioUp":
                    args.RowInfo.RowData.prioritaet = args.RowInfo.RowData.prioritaet - 1;
                    args.RowInfo.RowData.mutierer = userid.ToString();
                    BlazorApp.Controller.SchuelerBerufController.PUT(args.RowInfo.RowData);
                    update_griddata();
                    pruefung();
                    break;
                case "PrioDown":
                    args.RowInfo.RowData.prioritaet = args.RowInfo.RowData.prioritaet + 1;
                    args.RowInfo.RowData.mutierer = userid.ToString();
                    BlazorApp.Controller.SchuelerBerufController.PUT(args.RowInfo.RowData);
                    update_griddata();
                    pruefung();
                    break;
            }

            if (args.Item.Id == "Loeschen")
            {
                args.RowInfo.RowData.aktiv = false;
                args.RowInfo.RowData.mutiert_am = DateTime.Now;
                args.RowInfo.RowData.mutierer = userid.ToString();
                BlazorApp.Controller.SchuelerBerufController.PUT(args.RowInfo.RowData);
                update_griddata();
                pruefung();
            }
        }
        /// <summary>
        /// Only the first dragged row, args.Data[0], is sent to the stored procedure, together with
        /// the user and the zero-based drop index.
        /// </summary>
        public void RowDropHandler(RowDragEventArgs<SchuelerBeruf> args)
        {
            Helper.dbhelper db = new Helper.dbhelper();
            db.add_sp_param("Param1", args.Data[0].ID.ToString());
            db.add_sp_param("Param2", userid.ToString());
            db.add_sp_param("Param3", args.DropIndex.ToString());
            db.Get_Tabledata("sp_set_prio_schuelerberuf", true, false, null);
            // The local copy gets the one-based position: dropping at index 0 gives priority 1.
            // update_griddata then reloads the rows from the database.
            args.Data[0].prioritaet = (Convert.ToInt32(args.DropIndex)+1);
            update_griddata();
            pruefung();
        }
        /// <summary>
        /// Replaces the grid's data with a fresh load for SchuelerID instead of patching rows in
        /// place.
        /// </summary>
        private void update_griddata()
        {

            GridData2 = BlazorApp.Controller.SchuelerBerufController.GetBySchuelerID(SchuelerID);
            Grid22.Refresh();
        }


        /// <summary>
        /// After a save, updates the grid row and then selects it. DataHandler leaves the grid on
        /// the page that holds the row and returns the row's index within that page, which is the
        /// index SelectRow expects.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<SchuelerBeruf> Args)
        {
            if (Args.RequestType.ToString() == "Save")
            {
                await Grid22.SetRowData(Args.Data.ID, Args.Data);
                double rowIndex = 0;
                Value = Args.Data.ID;
                rowIndex = await DataHandler();
                await Grid22.SelectRow(rowIndex); 

            }
        }
        public async void RowDataBoundHandler(BeforeDataBoundArgs<SchuelerBeruf> args)
        {

            if (!Initial)
            {
            }
            Initial = false;
        }

        /// <summary>
        /// PageCount is Count / PageSize + 1: 11 rows at page size 12 give 1 page, and 12 rows give
        /// 2. The method starts at page 1 and steps forward until a row's ID equals Value.
        /// </summary>
        public async Task<double> DataHandler()
        {
            int PageCount = GridData2.Count / Grid22.PageSettings.PageSize + 1;
            ContinuePaging = true;
            int CurrentPage = 1;
            // The refresh and the jump to page 1 make the search begin from the first page
            // whatever page is showing.
            Grid22.Refresh();
            await Grid22.GoToPage(1);
            for (int PageNo = 1; PageNo <= PageCount; PageNo++) //Paging 
            {
                List<SchuelerBeruf> Rows = await Grid22.GetCurrentViewRecords();
                // The Row < Rows.Count guard covers a last page that holds fewer rows than
                // PageSize.
                for (int Row = 0; Row < Grid22.PageSettings.PageSize; Row++)
                {
                    if (Row < Rows.Count && Rows[Row].ID == Value)
                    {
                        foundrow = Row;
                        ContinuePaging = false;
                        break;
                    }
                }

                if (ContinuePaging == true)
                {
                    // After the last page the row is on no page, so the search ends. The loop
                    // only ends early by returning once a matching ID is found.
                    if (PageNo == PageCount)
                        break;
                    await Grid22.GoToPage(PageNo + 1);
                }
                else
                {
                    return foundrow;
                }
            }
            return foundrow;
        }
        /// <summary>
        /// Clears berufhinweis and appends one line for each failed check. Any exception is
        /// swallowed, which keeps the lines built before the failure.
        /// </summary>
        public void pruefung()
        {
            berufhinweis = "";
            int i = 0;
            try
            {
                //Checken ob 3 Berufswünsche selektiert sind
                Helper.dbhelper db2 = new Helper.dbhelper();
                // The required count comes from db2.Get_Option(4), converted to an integer.
                if (BlazorApp.Controller.SchuelerBerufController.Get_Anzahl(SchuelerID) < Convert.ToInt32(db2.Get_Option(4)))
                {
                    berufhinweis = berufhinweis + "\r\n- es sollten 3 Berufswünsche ausgewählt werden<br />";
                };
                //Checken ob zuminest 1 Berufswunsch iummer 1 ist
                if (BlazorApp.Controller.SchuelerBerufController.Has_Prio1(SchuelerID) == false)
                {
                    berufhinweis = berufhinweis +"\r\n- Es fehlt ein Berufswunsch mit Priorität 1<br />";
                };
                //Checken ob Berufsangebote mehrfach vorkommen
                if (BlazorApp.Controller.SchuelerBerufController.Has_Dublicates(SchuelerID) == true)
                {
                    // This line has no trailing <br /> because it is the last one appended.
                    berufhinweis = berufhinweis +"\r\n- Berufe wurden doppelt ausgewählt";
                };
            }
            catch { }
        }
    }
}

#pragma warning restore 1591
