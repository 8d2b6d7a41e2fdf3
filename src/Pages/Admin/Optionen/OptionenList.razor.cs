/*
 * An administrator-only page that shows all Optionen records in a paged Syncfusion grid and lets
 * them be added or edited in a dialog, with no deleting. The records are loaded once when the
 * component initializes, and the user id is read from session storage after each render. When a
 * save begins, the record is stamped with the user and time and written through OptionenController
 * with POST or PUT. When the save completes, the grid row is updated and the grid is paged until
 * the saved record's id is found, and that row is selected. Value carries the saved id from one
 * step to the next.
 */
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Linq;

namespace BlazorApp.Pages.Admin.Optionen
{
    /// <summary>
    /// List page for the options.
    /// </summary>
    /// <seealso cref="Microsoft.AspNetCore.Components.ComponentBase" />
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Optionen/OptionenList")]
    public class OptionenList : ListBase
    {
        /// <summary>
        /// Builds the page with the options grid.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer arguments are fixed sequence numbers that Blazor's diffing uses to match
            // frames between renders, so they must stay literal constants; gaps between them are
            // allowed.
            builder.AddMarkupContent(0, "<h1>Optionen</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            // Field names in the columns below are bound by name and must match the property names
            // of Optionen exactly as written.
            builder.OpenComponent<SfGrid<BWPMModels.Optionen>>(7);
            builder.AddAttribute(8, "DataSource", GridData);
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            // Deleting is turned off in the edit settings and Delete is not in this list, so
            // records can only be added or changed.
            builder.AddAttribute(11, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridPageSettings>(13);
                gridBuilder.AddAttribute(14, "PageCount", 5);
                gridBuilder.AddAttribute(15, "PageSizes", (object)true);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEditSettings>(17);
                gridBuilder.AddAttribute(18, "AllowAdding", true);
                gridBuilder.AddAttribute(19, "AllowDeleting", false);
                gridBuilder.AddAttribute(20, "AllowEditing", true);
                // Dialog mode edits a record in a popup, and pressing Update raises the Save
                // action that OnBeginHandler handles.
                gridBuilder.AddAttribute(21, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridEvents<BWPMModels.Optionen>>(23);
                // Creating the callbacks with this as the receiver makes the component re-render
                // after each handler finishes.
                gridBuilder.AddAttribute(24, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Optionen>>(this, OnBeginHandler));
                gridBuilder.AddAttribute(25, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Optionen>>(this, OnCompletedHandler));
                gridBuilder.AddAttribute(26, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<BWPMModels.Optionen>>(this, RowDataBoundHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(28);
                gridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    // The unbound checkbox column gives each row a selection box and is kept out
                    // of sorting and filtering.
                    columnsBuilder.OpenComponent<GridColumn>(30);
                    columnsBuilder.AddAttribute(31, "Type", ColumnType.CheckBox);
                    columnsBuilder.AddAttribute(32, "AllowFiltering", false);
                    columnsBuilder.AddAttribute(33, "AllowSorting", false);
                    columnsBuilder.AddAttribute(34, "Width", "60");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(36);
                    columnsBuilder.AddAttribute(37, "Field", "ID");
                    columnsBuilder.AddAttribute(38, "HeaderText", "Id");
                    // ID is the key that SetRowData in OnCompletedHandler looks rows up by. It
                    // cannot be typed in when adding, because the value comes back from the POST
                    // call.
                    columnsBuilder.AddAttribute(39, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(40, "AllowAdding", false);
                    columnsBuilder.AddAttribute(41, "Width", "60");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(43);
                    columnsBuilder.AddAttribute(44, "Field", "mandantnr");
                    columnsBuilder.AddAttribute(45, "HeaderText", "Mandantnr");
                    columnsBuilder.AddAttribute(46, "Width", "100");
                    // Hidden columns stay in the bound data even though they are not shown.
                    // OnBeginHandler fills the audit fields in code.
                    columnsBuilder.AddAttribute(47, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(49);
                    columnsBuilder.AddAttribute(50, "Field", "Bezeichnung");
                    columnsBuilder.AddAttribute(51, "HeaderText", "Bezeichnung");
                    columnsBuilder.AddAttribute(52, "Width", "100");
                    columnsBuilder.AddAttribute(53, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(55);
                    columnsBuilder.AddAttribute(56, "Field", "inhalt");
                    columnsBuilder.AddAttribute(57, "HeaderText", "Inhalt");
                    columnsBuilder.AddAttribute(58, "Width", "200");
                    columnsBuilder.AddAttribute(59, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(61);
                    columnsBuilder.AddAttribute(62, "Field", "erstellt_am");
                    columnsBuilder.AddAttribute(63, "HeaderText", "Erstellt_am");
                    columnsBuilder.AddAttribute(64, "Width", "400");
                    columnsBuilder.AddAttribute(65, "Visible", false);
                    columnsBuilder.AddAttribute(66, "Format", "d");
                    columnsBuilder.AddAttribute(67, "Type", ColumnType.Date);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(69);
                    columnsBuilder.AddAttribute(70, "Field", "mutiert_am");
                    columnsBuilder.AddAttribute(71, "HeaderText", "Mutiert_am");
                    columnsBuilder.AddAttribute(72, "Width", "100");
                    columnsBuilder.AddAttribute(73, "Visible", false);
                    columnsBuilder.AddAttribute(74, "Format", "d");
                    columnsBuilder.AddAttribute(75, "Type", ColumnType.Date);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(77);
                    columnsBuilder.AddAttribute(78, "Field", "mutierer");
                    columnsBuilder.AddAttribute(79, "HeaderText", "Mutierer");
                    columnsBuilder.AddAttribute(80, "Width", "100");
                    columnsBuilder.AddAttribute(81, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(83);
                    columnsBuilder.AddAttribute(84, "Field", "aktiv");
                    columnsBuilder.AddAttribute(85, "HeaderText", "Aktiv");
                    columnsBuilder.AddAttribute(86, "Width", "100");
                    columnsBuilder.AddAttribute(87, "Visible", false);
                    columnsBuilder.AddAttribute(88, "DisplayAsCheckBox", true);
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // The captured reference is assigned only once the grid is rendered, so Grid is null
            // until then; the handlers and DataHandler depend on it being set.
            builder.AddComponentReferenceCapture(89, component => Grid = (SfGrid<BWPMModels.Optionen>)component);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Gets the grid.
        /// </summary>
        /// <value>The grid.</value>

        private SfGrid<BWPMModels.Optionen> Grid { get; set; }
        /// <summary>
        /// Gets or sets the grid data.
        /// </summary>
        /// <value>The grid data.</value>
        public List<BWPMModels.Optionen> GridData { get; set; }
        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        public List<BWPMModels.Optionen> Optionens { get; set; }

        /// <summary>
        /// Being static, one value is shared by every instance of this page in the process, across
        /// all users.
        /// </summary>
        public static int? pkey { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [initial render].
        /// </summary>
        /// <value><c>true</c> if [initial render]; otherwise, <c>false</c>.</value>
        public bool InitialRender { get; set; }
        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            // Runs once per component instance and fills the grid synchronously from the
            // controller.
            GridData = BlazorApp.Controller.OptionenController.GetAllData();
        }

        [Inject]
        ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Stays empty until OnAfterRenderAsync has run. A save made before that would stamp
        /// mutierer with an empty string.
        /// </summary>
        private string userid = "";

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Session storage works through JS interop, so it is read here after rendering rather
            // than in OnInitialized. This runs after every render, not only the first.
            userid = await sessionStorage.GetItemAsync<string>("UserID");

            if (userid == null)
            {
                var authState = await authenticationStateTask;
                // The value of whichever claim comes first is taken, or null when the user has no
                // claims.
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                userid = userId;
                var user = authState.User;
                // Both branches store the same value, so the id is cached whether or not the user
                // is authenticated.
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
        /// Actions the begin handler.
        /// </summary>
        /// <param name="Args">The arguments.</param>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Optionen> Args)
        {
            // Save is raised for both new and edited records, and Args.Action tells them apart.
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {

                    // New records get creation and change times, the current user, and an active
                    // flag before they are written.
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid; 
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    // POST returns the new key, which is written back so the grid row and Value
                    // both carry it.
                    Args.Data.ID = BlazorApp.Controller.OptionenController.POST(Args.Data);

                    Value = Args.Data.ID;
                }
                else
                {
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;

                    // Edits only refresh the change stamp and user; the result of PUT is not read.
                    BlazorApp.Controller.OptionenController.PUT(Args.Data);
                }

            }
        }

        /// <summary>
        /// Completeds the create update handler.
        /// </summary>
        /// <param name="Args">The arguments.</param>
        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.Optionen> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                // Replaces the displayed row that has this ID with the saved data.
                await this.Grid.SetRowData(Args.Data.ID, Args.Data);
                double rowIndex= 0;

                Value = Args.Data.ID;

                // DataHandler leaves the grid on the page that holds the record and returns the
                // record's index within that page.
                rowIndex = await DataHandler();

                // The index is relative to the current page, which matches the view the grid now
                // shows.
                await Grid.SelectRow(rowIndex);
            }
        }
        public void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.Optionen> args)
        {
            // Initial is true from construction until the grid first raises OnDataBound.
            Initial = false;
        }
        /// <summary>
        /// The id of the record to find, set by the save handlers before DataHandler runs.
        /// </summary>
        public int Value = 0;
        public bool Initial { get; set; } = true;
        public bool ContinuePaging = true;
        /// <summary>
        /// Keeps its value between calls, so a search that finds nothing returns the index from the
        /// previous search.
        /// </summary>
        public int foundrow = 0;
       
        public async Task<double> DataHandler()
        {
            // Counts pages by integer division plus one; for example, 25 records with page size 12
            // give 25 / 12 + 1 = 3 pages.
            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            Grid.Refresh();

            // The search always starts from the first page, whatever page was shown before.
            await Grid.GoToPage(1);// refresh ist notwendig

            for (int i = 1; i <= PageCount; i++)
            {
                List<BWPMModels.Optionen> Rows = await Grid.GetCurrentViewRecords();
                // The loop runs to the page size, but the k < Rows.Count check stops short rows,
                // such as a partly filled last page, from being indexed past their end.
                for (int k = 0; k < Grid.PageSettings.PageSize; k++)
                {
                    if (k < Rows.Count && Rows[k].ID == Value)
                    {
                        foundrow = k;
                        ContinuePaging = false;
                        break;


                    }
                }
                if (ContinuePaging)
                {
                    // On the last page the search ends without a match, and the grid stays on that
                    // page.
                    if (!(i < PageCount))//letzte Seite im Grid
                    {
                        break;
                    }
                    await Grid.GoToPage(i + 1);

                }
                else
                    return foundrow;
            }

            // Reached when no page holds the id, returning whatever foundrow last held.
            return foundrow;
        }

    }
}
