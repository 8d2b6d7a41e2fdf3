/*
 * A Blazor page, built in code rather than markup, lets administrators list, add and edit Anrede
 * records in a paged Syncfusion grid with a dialog editor. OnInitialized loads every record
 * through AnredeController into GridData, which becomes the grid's data source. OnAfterRenderAsync
 * keeps the current user ID in session storage, and OnBeginHandler writes it into mutierer. Before
 * a dialog save is committed, OnBeginHandler stamps the audit fields and calls POST or PUT. After
 * the save, OnCompletedHandler writes the record back into its row, and DataHandler pages through
 * the grid to find the saved ID so that row can be selected. The fields Value, foundrow and
 * ContinuePaging carry that search state between the two methods.
 */
using BlazorApp.Controller;
using BlazorApp.Data;
using BWPMModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Localization;
using Microsoft.Extensions.Localization;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using Blazored.SessionStorage;

namespace BlazorApp.Pages.Admin.Anrede
{
    /// <summary>
    /// Only users in the Administrators role can reach this page at the route below.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Anrede/AnredeList")]
    public class Anrede : ListBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the grid has rendered. It is null
        /// before that, and OnCompletedHandler and DataHandler need it.
        /// </summary>
        SfGrid<BWPMModels.Anrede> Grid { get; set; }

        /// <summary>
        /// Loaded once in OnInitialized and given to the grid as its data source. DataHandler also
        /// uses its Count to work out how many pages to search.
        /// </summary>
        public List<BWPMModels.Anrede> GridData { get; set; }

        public List<BWPMModels.Anrede> Anredes { get; set; }

        /// <summary>
        /// Static, so a single value is shared by every instance of this page in the process.
        /// </summary>
        public static int? pkey { get; set; }

        public bool InitialRender { get; set; }

        /// <summary>
        /// Starts true and is set to false by the first data-bound event.
        /// </summary>
        public bool Initial { get; set; } = true;

        /// <summary>
        /// Writes out the render tree a Razor file would produce: a heading, three nested divs, and
        /// a paged, sortable grid. Each position must keep the same sequence number so the renderer
        /// can diff between renders. Every nested RenderFragment starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Anrede</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenComponent<SfGrid<BWPMModels.Anrede>>(7);
            builder.AddAttribute(8, "DataSource", GridData);
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            // The toolbar has no Delete entry, and the edit settings below also turn deleting off.
            builder.AddAttribute(11, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(0);
                grid.AddAttribute(1, "PageCount", 5);
                grid.AddAttribute(2, "PageSizes", (object)true);
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(3);
                grid.AddAttribute(4, "AllowAdding", true);
                grid.AddAttribute(5, "AllowDeleting", false);
                grid.AddAttribute(6, "AllowEditing", true);
                // Dialog mode opens add and edit in a popup form. Saving that form raises the Save
                // request type that both handlers check for.
                grid.AddAttribute(7, "Mode", EditMode.Dialog);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<BWPMModels.Anrede>>(8);
                // OnActionBegin fires before the grid commits an action, and OnActionComplete
                // fires after it.
                grid.AddAttribute(9, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Anrede>>(this, OnBeginHandler));
                grid.AddAttribute(10, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Anrede>>(this, OnCompletedHandler));
                grid.AddAttribute(11, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<BWPMModels.Anrede>>(this, RowDataBoundHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(12);
                grid.AddAttribute(13, "ChildContent", (RenderFragment)(columns =>
                {
                    // A checkbox column that only selects rows; it is bound to no field.
                    columns.OpenComponent<GridColumn>(0);
                    columns.AddAttribute(1, "Type", ColumnType.CheckBox);
                    columns.AddAttribute(2, "AllowFiltering", false);
                    columns.AddAttribute(3, "AllowSorting", false);
                    columns.AddAttribute(4, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(5);
                    columns.AddAttribute(6, "Field", "ID");
                    columns.AddAttribute(7, "HeaderText", "Id");
                    // ID is the key the grid uses to match rows, for example in SetRowData.
                    // AllowAdding false keeps it out of the add dialog, because POST supplies the
                    // value.
                    columns.AddAttribute(8, "IsPrimaryKey", true);
                    columns.AddAttribute(9, "AllowAdding", false);
                    columns.AddAttribute(10, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(11);
                    columns.AddAttribute(12, "Field", "bezeichnung");
                    columns.AddAttribute(13, "HeaderText", "Bezeichnung");
                    columns.AddAttribute(14, "Width", "100");
                    columns.AddAttribute(15, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(16);
                    columns.AddAttribute(17, "Field", "erstellt_am");
                    columns.AddAttribute(18, "HeaderText", "Erstellt_am");
                    columns.AddAttribute(19, "Width", "100");
                    columns.AddAttribute(20, "Visible", true);
                    // The "d" format shows the date in short date form.
                    columns.AddAttribute(21, "Format", "d");
                    columns.AddAttribute(22, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(23);
                    columns.AddAttribute(24, "Field", "mutiert_am");
                    columns.AddAttribute(25, "HeaderText", "Mutiert_am");
                    columns.AddAttribute(26, "Width", "100");
                    columns.AddAttribute(27, "Visible", true);
                    columns.AddAttribute(28, "Format", "d");
                    columns.AddAttribute(29, "Type", ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(30);
                    columns.AddAttribute(31, "Field", "mutierer");
                    columns.AddAttribute(32, "HeaderText", "Mutierer");
                    columns.AddAttribute(33, "Width", "100");
                    columns.AddAttribute(34, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(35);
                    columns.AddAttribute(36, "Field", "aktiv");
                    columns.AddAttribute(37, "HeaderText", "Aktiv");
                    columns.AddAttribute(38, "Width", "100");
                    columns.AddAttribute(39, "Visible", true);
                    columns.AddAttribute(40, "DisplayAsCheckBox", true);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // This capture is what sets Grid; without it, the save-completion code has no grid to
            // call.
            builder.AddComponentReferenceCapture(13, value => Grid = (SfGrid<BWPMModels.Anrede>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Runs before the first render, so the grid gets its full list on the first pass.
        /// </summary>
        protected override void OnInitialized()
        {
            GridData = AnredeController.GetAllData();
        }



        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Starts empty and is filled by OnAfterRenderAsync. A save made before that finishes
        /// writes whatever value userid holds at that moment.
        /// </summary>
        private string userid = "";

        /// <summary>
        /// Runs after every render, not only the first. It reads the cached user ID from browser
        /// session storage. When none is stored, it takes the value of the first claim from the
        /// authentication state and stores that value. The same value is stored whether or not the
        /// user is authenticated.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
         
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null  )
            {
                var authState = await authenticationStateTask;
                // FirstOrDefault takes whichever claim comes first, not a particular claim type.
                // If there are no claims, userid becomes null.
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
        /// Shared search state: OnCompletedHandler sets Value to the ID to look for, and
        /// DataHandler sets foundrow and ContinuePaging while it pages.
        /// </summary>
        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;

        //Begin of Actions
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Anrede> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    Args.Data.erstellt_am = System.DateTime.Now;                
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = System.DateTime.Now;
                    Args.Data.aktiv = true;
                    // POST returns the new key. Storing it on the record before the grid finishes
                    // gives the row its real ID, which OnCompletedHandler then searches for.
                    Args.Data.ID = AnredeController.POST(Args.Data);                  
                    Value = Args.Data.ID;
                }
                else
                {
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = System.DateTime.Now;
                    AnredeController.PUT(Args.Data);

                }
             
            }
        }


        /// <summary>
        /// After a dialog save, writes the final record into the grid row with the same ID. It then
        /// asks DataHandler where that row is and selects it. The index passed to SelectRow is
        /// counted within the page that DataHandler leaves the grid on.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.Anrede> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
        
                await Grid.SetRowData(Args.Data.ID,Args.Data);
              
                double  rowIndex = 0;              
                Value = Args.Data.ID;
                rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);
            }

        }



        /// <summary>
        /// On the first data-bound event only Initial changes. The branch for that case is empty,
        /// so later events do nothing.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.Anrede> args)
        {
            if (Initial)
            {
            }
            Initial = false;
        }

        /// <summary>
        /// Finds the record whose ID equals Value by going to page 1 and stepping forward one page
        /// at a time through the current view records. It returns the index within the page and
        /// leaves the grid on that page. Example: 23 rows at page size 10 give PageCount 23 / 10 +
        /// 1 = 3. The 15th row overall is found on page 2 at j = 4, and 4 is returned. If nothing
        /// matches, the foundrow from an earlier search is returned unchanged.
        /// </summary>
        public async Task<double> DataHandler()
        {
            var PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            // Refresh is called without being awaited; the search then starts from page 1.
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i++)
            {
                List<BWPMModels.Anrede> Rows = await Grid.GetCurrentViewRecords();
                // j runs up to the page size, but the j < Rows.Count check limits it to the
                // records actually shown, which can be fewer on the last page.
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

                if (ContinuePaging)
                {
                    // Stops at PageCount so GoToPage is never called with a page number above it.
                    if (i >= PageCount) { break; }
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                  
                    return foundrow;
                }
            }
            return foundrow;
        }



    }
}
