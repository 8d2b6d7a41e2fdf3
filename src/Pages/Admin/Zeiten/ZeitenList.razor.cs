/*
 * Admin page that lists the Zeiten records in a Syncfusion grid and writes adds, edits and row
 * reorders back through ZeitenController. The render tree is built by hand, and the grid's begin,
 * complete and data-bound events call the handlers below. OnInitialized loads GridData once, and
 * OnAfterRenderAsync caches the user ID in session storage. OnBeginHandler stamps that ID and the
 * current time on each saved record before POST or PUT. After a save, OnCompletedHandler and
 * DataHandler page through the grid to find and select the saved row, sharing the Value and
 * foundrow fields.
 */
#pragma warning disable 1591

namespace BlazorApp.Pages.Admin.Zeiten
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor;
    using Syncfusion.Blazor.Charts;
    using Syncfusion.Blazor.Popups;
    using System.Net.Http.Json;
    using Syncfusion.Blazor.Buttons;
    using Syncfusion.Blazor.Inputs;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Grids;
    using Syncfusion.Blazor.Notifications;
    using Syncfusion.Blazor.RichTextEditor;
    using Syncfusion.Blazor.Spinner;
    using Syncfusion.Blazor.Navigations;
    using Syncfusion.Blazor.Calendars;
    using Blazored.SessionStorage;
    using BlazorApp.Data;
    using System.ComponentModel.DataAnnotations;
    using BlazorApp.Controller;
    using BWPMModels;


    /// <summary>
    /// Only users in the Administrators role can open this page. authenticationStateTask, used
    /// below, is not declared in this class, so it comes from ListBase.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Zeiten/ZeitenList")]
    public class Zeitenlist : ListBase
    {
        #region Construction
        /// <summary>
        /// Set by the reference capture at the end of BuildRenderTree, so it is null before the
        /// first render; the handlers that use it run only from grid events.
        /// </summary>
        SfGrid<Zeiten> Grid;
        /// <summary>
        /// Bound to the grid and loaded once in OnInitialized; OnCompletedHandler uses a record's
        /// position in this list as the start of the renumbering.
        /// </summary>
        public List<Zeiten>? GridData { get; set; }
        public List<Zeiten>? Zeitens { get; set; }
        [Inject] private Blazored.SessionStorage.ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Filled in OnAfterRenderAsync and written to mutierer on every save; it is still empty if
        /// a save happens before that method has finished.
        /// </summary>
        string userid = "";
        public bool Initial { get; set; } = true;
        public static int? pkey { get; set; }
        public bool InitialRender { get; set; }    

        /// <summary>
        /// Blazor compares frames by these sequence numbers, so each call site keeps its own fixed
        /// number. A new attribute needs a number that no other call uses.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Zeiten</h1>");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenComponent<SfGrid<Zeiten>>(7);
            builder.AddAttribute(8, "DataSource", GridData);
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            builder.AddAttribute(11, "AllowRowDragAndDrop", true);
            builder.AddAttribute(12, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(gridContent =>
            {
                gridContent.OpenComponent<GridEditSettings>(14);
                gridContent.AddAttribute(15, "AllowAdding", true);
                gridContent.AddAttribute(16, "AllowDeleting", false);
                gridContent.AddAttribute(17, "AllowEditing", true);
                // Deleting is off, so the toolbar only adds and edits, each in a dialog.
                gridContent.AddAttribute(18, "Mode", EditMode.Dialog);
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridEvents<Zeiten>>(19);
                gridContent.AddAttribute(20, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<Zeiten>>(this, OnBeginHandler));
                gridContent.AddAttribute(21, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Zeiten>>(this, OnCompletedHandler));
                gridContent.AddAttribute(22, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<Zeiten>>(this, RowDataBoundHandler));
                gridContent.CloseComponent();

                gridContent.OpenComponent<GridColumns>(23);
                gridContent.AddAttribute(24, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(25);
                    columns.AddAttribute(26, "Field", "ID");
                    columns.AddAttribute(27, "HeaderText", "ID");
                    // IsPrimaryKey is what lets SetRowData in OnCompletedHandler find a row by ID;
                    // new IDs come from POST in OnBeginHandler.
                    columns.AddAttribute(28, "IsIdentity", true);
                    columns.AddAttribute(29, "IsPrimaryKey", true);
                    columns.AddAttribute(30, "Width", "100");
                    columns.AddAttribute(31, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(32);
                    columns.AddAttribute(33, "Field", "bezeichnung");
                    columns.AddAttribute(34, "HeaderText", "Bezeichnung");
                    columns.AddAttribute(35, "Width", "100");
                    columns.AddAttribute(36, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(37);
                    columns.AddAttribute(38, "Field", "beschreibung");
                    columns.AddAttribute(39, "HeaderText", "Beschreibung");
                    columns.AddAttribute(40, "Width", "100");
                    columns.AddAttribute(41, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(42);
                    columns.AddAttribute(43, "Field", "reihenfolge");
                    columns.AddAttribute(44, "HeaderText", "Reihenfolge");
                    columns.AddAttribute(45, "Width", "100");
                    columns.AddAttribute(46, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(47);
                    columns.AddAttribute(48, "Field", "aktiv");
                    columns.AddAttribute(49, "HeaderText", "Aktiv");
                    columns.AddAttribute(50, "Width", "100");
                    columns.AddAttribute(51, "Visible", true);
                    columns.AddAttribute(52, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    // The hidden audit columns are not set in the dialog; OnBeginHandler fills
                    // them.
                    columns.OpenComponent<GridColumn>(53);
                    columns.AddAttribute(54, "Field", "erstellt_am");
                    columns.AddAttribute(55, "HeaderText", "Erstellt_am");
                    columns.AddAttribute(56, "Width", "100");
                    columns.AddAttribute(57, "Visible", false);
                    columns.AddAttribute(58, "Format", "d");
                    columns.AddAttribute(59, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(60);
                    columns.AddAttribute(61, "Field", "mutiert_am");
                    columns.AddAttribute(62, "HeaderText", "Mutiert_am");
                    columns.AddAttribute(63, "Width", "100");
                    columns.AddAttribute(64, "Visible", false);
                    columns.AddAttribute(65, "Format", "d");
                    columns.AddAttribute(66, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(67);
                    columns.AddAttribute(68, "Field", "mutierer");
                    columns.AddAttribute(69, "HeaderText", "Mutierer");
                    columns.AddAttribute(70, "Width", "100");
                    columns.AddAttribute(71, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(72);
                    columns.AddAttribute(73, "Field", "oeffentlich");
                    columns.AddAttribute(74, "HeaderText", "Oeffentlich");
                    columns.AddAttribute(75, "Width", "100");
                    columns.AddAttribute(76, "Visible", true);
                    columns.AddAttribute(77, "DisplayAsCheckBox", true);
                    // New rows start with oeffentlich ticked in the add dialog.
                    columns.AddAttribute(78, "DefaultValue", (object)true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(79);
                    columns.AddAttribute(80, "Field", "mandantnr");
                    columns.AddAttribute(81, "HeaderText", "Mandantnr");
                    columns.AddAttribute(82, "Width", "100");
                    columns.AddAttribute(83, "Visible", false);
                    columns.CloseComponent();
                }));
                gridContent.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(84, component => Grid = (SfGrid<Zeiten>)component);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // This is a synchronous load, and it runs once for each component instance.
            GridData = ZeitenController.GetAllData();
        }
        /// <summary>
        /// Runs after every render, not only the first, so the ID is read from session storage each
        /// time. When storage has none, the value of the user's first claim is used (null if there
        /// are no claims) and is stored.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null)
            {
                var authState = await authenticationStateTask;
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                userid = userId;
                var user = authState.User;
                if (user.Identity.IsAuthenticated)
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                }
                else
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                }
            }
        }

        /// <summary>
        /// Runs before the grid applies a save, so the values set here are what the grid shows
        /// afterwards. For Add, aktiv is forced to true, and POST returns the new key, which goes
        /// into the record and into Value for the later search. Any other save only refreshes
        /// mutierer and mutiert_am and sends a PUT; erstellt_am keeps its first value.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<Zeiten> Args)
        {
            if (Args.RequestType == Action.Save)
            {
                if (Args.Action == "Add")
                {
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = ZeitenController.POST(Args.Data);
                    Value = Args.Data.ID;
                }
                else
                {
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    ZeitenController.PUT(Args.Data);
                }
            }
        }
        public async Task OnCompletedHandler(ActionEventArgs<Zeiten> Args)
        {
            // Refresh fires after row drag and drop, among other cases. The rows on the current
            // page are renumbered from their place in the whole list and saved.
            if (Args.RequestType == Action.Refresh)
            {
                // Example: with page size 12, if the first record on the page sits at GridData
                // index 12, the page is numbered 13, 14 and so on. Records on other pages keep
                // their numbers. IndexOf finds the record only if it matches an item held in
                // GridData.
                var Rows = await Grid.GetCurrentViewRecords();
                var order = GridData.IndexOf(Rows[0]) + 1;
                foreach (var row in Rows)
                {
                    row.reihenfolge = order;
                    // Every row on the page is sent, whether or not its number changed.
                    ZeitenController.PUT(row);
                    order += 1;
                    Grid.Refresh();
                }
            }
            if (Args.RequestType == Action.Save)
            {
                // Writes the saved values into the grid row with that ID, then finds the page
                // holding it so the row can be selected there.
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double rowIndex = 0;
                Value = Args.Data.ID;
                rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);
            }
        }
        /// <summary>
        /// Clears Initial when the grid binds data; nothing is awaited here.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<Zeiten> args)
        {
            Initial = false;
        }
        /// <summary>
        /// Tells DataHandler to keep moving to the next page; it is reset at the start of every
        /// search.
        /// </summary>
        public bool ContinuePaging = true;
        /// <summary>
        /// ID of the record to find. Both save handlers set it before DataHandler runs.
        /// </summary>
        public int Value = 0;
        /// <summary>
        /// Position on its page of the last match. It is not reset between searches.
        /// </summary>
        public int foundrow = 0;
        /// <summary>
        /// PageCount is Count / PageSize + 1. For example, 25 records at page size 12 give 3 pages,
        /// and 24 records also give 3, one more than are filled. The search starts on page 1 after
        /// a refresh and goes forward one page at a time. It returns the row's place on the page
        /// left showing, not its place in the whole list. If no page holds the ID, the foundrow
        /// from an earlier search is returned.
        /// </summary>
        public async Task<double> DataHandler()
        {
            // Get the suitable page in which new/edit record(s) is available.
            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i++)
            {
                List<Zeiten> Rows = await Grid.GetCurrentViewRecords();

                // The loop runs up to PageSize but checks Rows.Count, because the last page can
                // hold fewer rows.
                for (int j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    if (j < Rows.Count)
                    {

                        if (Rows[j].ID == Value)
                        {
                            foundrow = j;
                            ContinuePaging = false;
                            break;
                        }
                    }
                }
                if (ContinuePaging == true)
                {
                    // After the last page the row is on no page, so the search ends.
                    if (i >= PageCount)
                        break;
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    // The grid stays on this page, so SelectRow in OnCompletedHandler uses this
                    // page-relative index.
                    return foundrow;
                }
            }
            return foundrow;
        }
        #endregion
    }
}
#pragma warning restore 1591
