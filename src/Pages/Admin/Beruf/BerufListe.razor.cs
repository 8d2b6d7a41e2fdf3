/*
 * Shows all Beruf records in an admin-only Syncfusion grid where rows can be added and edited in a
 * dialog but not deleted. OnInitialized loads the list from BerufController, and
 * OnAfterRenderAsync fills userid from session storage or from the signed-in user's first claim.
 * When a dialog is saved, OnBeginHandler stamps dates, user and, for new rows, the active flag,
 * then sends the record through BerufController.POST or PUT. OnCompletedHandler then writes the
 * row back into the grid and uses DataHandler to page through the grid until the saved ID is found
 * and selected. The saved ID is handed between these steps through the Value field.
 */
using BlazorApp.Controller;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using System;
using System.Collections.Generic;
using Blazored.SessionStorage;
using System.Linq;
using System.Threading.Tasks;

namespace BlazorApp.Pages.Admin.Beruf
{
    /// <summary>
    /// Only users in the Administrators role can reach the page, which is served at the route
    /// below.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Beruf/BerufList")]
    public class BerufListe : ListBase
    {
        /// <summary>
        /// Session storage keeps the user ID across renders, so the claims are read only while the
        /// key is missing.
        /// </summary>
        [Inject] private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Written into mutierer on every save; it stays empty until OnAfterRenderAsync has run,
        /// and becomes null if both the session key and the claims yield nothing.
        /// </summary>
        private string userid = "";
        private IEnumerable<BWPMModels.Beruf> berufe;

        /// <summary>
        /// Builds the page as a render tree: a heading and three nested divs around one SfGrid
        /// bound to GridData. The sequence numbers passed to each builder call, including those
        /// inside the nested fragments, are fixed and unique because Blazor matches nodes between
        /// renders by them; reusing or reordering them would make the diff pair up the wrong nodes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
           
            builder.AddMarkupContent(0, "<h1>Beruf</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");
            // The grid is typed to the Beruf model, so each Field string below must match a
            // property name of that model exactly for its column to show data.
            builder.OpenComponent<SfGrid<BWPMModels.Beruf>>(7);
            builder.AddAttribute(8, "DataSource", (System.Object)(GridData));
            builder.AddAttribute(9, "AllowPaging", (System.Boolean)(true));
            builder.AddAttribute(10, "AllowSorting", (System.Boolean)(true));
            // The toolbar has no Delete button, which matches AllowDeleting being false below.
            builder.AddAttribute(11, "Toolbar", (System.Object)(new List<string>() { "Add", "Edit", "Update", "Cancel", }));
            builder.AddAttribute(12, "ChildContent", new RenderFragment(__builder2 => {
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridPageSettings>(13);
                    // PageCount sets how many page numbers the pager shows; PageSizes true adds a
                    // size selector, so the page size can change at run time and DataHandler reads
                    // it afresh on each search.
                    __builder2.AddAttribute(14, "PageCount", (System.Int32)(5));
                    __builder2.AddAttribute(15, "PageSizes", (System.Object)(true));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(16, "\r\n                ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEditSettings>(17);
                    __builder2.AddAttribute(18, "AllowAdding", (System.Boolean)(true));
                    __builder2.AddAttribute(19, "AllowDeleting", (System.Boolean)(false));
                    __builder2.AddAttribute(20, "AllowEditing", (System.Boolean)(true));
                    // Dialog mode edits one row in a popup; its Save raises the Save request type
                    // that both action handlers react to.
                    __builder2.AddAttribute(21, "Mode", (Syncfusion.Blazor.Grids.EditMode)(Syncfusion.Blazor.Grids.EditMode.Dialog));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(22, "\r\n                ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridEvents<BWPMModels.Beruf>>(23);
                    // OnActionBegin fires before the grid applies a save, so values set on
                    // Args.Data there reach both the backend call and the grid row.
                    __builder2.AddAttribute(24, "OnActionBegin", (EventCallback<Syncfusion.Blazor.Grids.ActionEventArgs<BWPMModels.Beruf>>)EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<BWPMModels.Beruf>>(this, OnBeginHandler));
                    __builder2.AddAttribute(25, "OnActionComplete", (EventCallback<Syncfusion.Blazor.Grids.ActionEventArgs<BWPMModels.Beruf>>)EventCallback.Factory.Create<Syncfusion.Blazor.Grids.ActionEventArgs<BWPMModels.Beruf>>(this, OnCompletedHandler));
                    __builder2.AddAttribute(26, "OnDataBound", (EventCallback<Syncfusion.Blazor.Grids.BeforeDataBoundArgs<BWPMModels.Beruf>>)EventCallback.Factory.Create<Syncfusion.Blazor.Grids.BeforeDataBoundArgs<BWPMModels.Beruf>>(this, RowDataBoundHandler));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(27, "\r\n                ");
                    __builder2.OpenComponent<Syncfusion.Blazor.Grids.GridColumns>(28);
                    __builder2.AddAttribute(29, "ChildContent", new RenderFragment(__builder3 => {
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(30);
                        __builder3.AddAttribute(31, "Field", (System.String)("ID"));
                        __builder3.AddAttribute(32, "HeaderText", ("Id"));
                        // ID is the primary key the grid uses to locate rows, which SetRowData in
                        // OnCompletedHandler depends on; AllowAdding false keeps it from being
                        // entered when adding, because the ID comes back from
                        // BerufController.POST.
                        __builder3.AddAttribute(33, "IsPrimaryKey", (System.Boolean)(true));
                        __builder3.AddAttribute(34, "AllowAdding", (System.Boolean)(false));
                        __builder3.AddAttribute(35, "Width", ("60"));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(36, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(37);
                        __builder3.AddAttribute(38, "Field", (System.String)("bezeichnung"));
                        __builder3.AddAttribute(39, "HeaderText", ("Bezeichnung"));
                        __builder3.AddAttribute(40, "Width", ("100"));
                        __builder3.AddAttribute(41, "Visible", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(42, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(43);
                        __builder3.AddAttribute(44, "Field", (System.String)("lehrjahre"));
                        __builder3.AddAttribute(45, "HeaderText", ("Lehrjahre"));
                        __builder3.AddAttribute(46, "Width", ("100"));
                        __builder3.AddAttribute(47, "Visible", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(48, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(49);
                        __builder3.AddAttribute(50, "Field", (System.String)("anmerkung"));
                        __builder3.AddAttribute(51, "HeaderText", ("Anmerkung"));
                        __builder3.AddAttribute(52, "Width", ("100"));
                        __builder3.AddAttribute(53, "Visible", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(54, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(55);
                        __builder3.AddAttribute(56, "Field", (System.String)("beschreibung"));
                        __builder3.AddAttribute(57, "HeaderText", ("Beschreibung"));
                        __builder3.AddAttribute(58, "Width", ("100"));
                        __builder3.AddAttribute(59, "Visible", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(60, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(61);
                        __builder3.AddAttribute(62, "Field", (System.String)("klasseNr"));
                        __builder3.AddAttribute(63, "HeaderText", ("Klassenr"));
                        __builder3.AddAttribute(64, "Width", ("100"));
                        __builder3.AddAttribute(65, "Visible", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(66, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(67);
                        __builder3.AddAttribute(68, "Field", (System.String)("aktiv"));
                        __builder3.AddAttribute(69, "HeaderText", ("Aktiv"));
                        __builder3.AddAttribute(70, "Width", ("100"));
                        __builder3.AddAttribute(71, "Visible", (System.Boolean)(true));
                        __builder3.AddAttribute(72, "DisplayAsCheckBox", (System.Boolean)(true));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(73, "\r\n\r\n                    ");
                        // The last four columns are hidden; erstellt_am, mutiert_am and mutierer
                        // are set by OnBeginHandler rather than typed into the dialog, and Format
                        // d shows the dates as short dates.
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(74);
                        __builder3.AddAttribute(75, "Field", (System.String)("erstellt_am"));
                        __builder3.AddAttribute(76, "HeaderText", ("Erstellt_am"));
                        __builder3.AddAttribute(77, "Width", ("100"));
                        __builder3.AddAttribute(78, "Visible", (System.Boolean)(false));
                        __builder3.AddAttribute(79, "Format", ("d"));
                        __builder3.AddAttribute(80, "Type", (Syncfusion.Blazor.Grids.ColumnType)(Syncfusion.Blazor.Grids.ColumnType.DateTime));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(81, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(82);
                        __builder3.AddAttribute(83, "Field", (System.String)("mutiert_am"));
                        __builder3.AddAttribute(84, "HeaderText", ("Mutiert_am"));
                        __builder3.AddAttribute(85, "Width", ("100"));
                        __builder3.AddAttribute(86, "Visible", (System.Boolean)(false));
                        __builder3.AddAttribute(87, "Format", ("d"));
                        __builder3.AddAttribute(88, "Type", (Syncfusion.Blazor.Grids.ColumnType)(Syncfusion.Blazor.Grids.ColumnType.DateTime));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(89, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(90);
                        __builder3.AddAttribute(91, "Field", (System.String)("mutierer"));
                        __builder3.AddAttribute(92, "HeaderText", ("Mutierer"));
                        __builder3.AddAttribute(93, "Width", ("100"));
                        __builder3.AddAttribute(94, "Visible", (System.Boolean)(false));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(95, "\r\n\r\n                    ");
                        __builder3.OpenComponent<Syncfusion.Blazor.Grids.GridColumn>(96);
                        __builder3.AddAttribute(97, "Field", (System.String)("mandantnr"));
                        __builder3.AddAttribute(98, "HeaderText", ("Mandantnr"));
                        __builder3.AddAttribute(99, "Width", ("100"));
                        __builder3.AddAttribute(100, "Visible", (System.Boolean)(false));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
            // Stores the grid instance in Grid once it is rendered; it has to come after all of
            // the component's attributes. Grid is null before the first render, and the handlers
            // that use it are only raised by the grid itself.
            builder.AddComponentReferenceCapture(101, gridReference => Grid = (SfGrid<BWPMModels.Beruf>)gridReference);
            builder.CloseComponent();
            
            
            // Closes the three divs opened after the heading, innermost first.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
           
        }
        private SfGrid<BWPMModels.Beruf> Grid { get; set; }
        /// <summary>
        /// The grid's data source, loaded once in OnInitialized; its Count also decides how many
        /// pages DataHandler walks.
        /// </summary>
        public List<BWPMModels.Beruf> GridData { get; set; }
        public List<BWPMModels.Beruf> Berufs { get; set; }
        public static int? pkey { get; set; }
        public bool InitialRender { get; set; }
        /// <summary>
        /// Loads the data synchronously before the first render, so the grid has its rows when
        /// BuildRenderTree runs.
        /// </summary>
        protected override void OnInitialized()
        {
            GridData = BerufController.GetAllData();
            berufe = BerufController.GetAllData();
        }

        public bool Initial { get; set; } = true;
        /// <summary>
        /// Runs after every render, since firstRender is not checked; the session lookup therefore
        /// repeats each time, and the claim fallback runs only while the stored value is null.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            

            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null)
            {
                // authenticationStateTask is inherited from the base class; the user's first
                // claim, whatever its type, is used as the ID, and the ID is null if there are no
                // claims.
                var authState = await authenticationStateTask;
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                userid = userId;
                var user = authState.User;
                // Both branches store the same value, so the key is written whether or not the
                // user is authenticated.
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
        /// Acts only on Save; other request types pass through unchanged.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Beruf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                // A Save whose Action is "Add" gets creation and change times, the current user
                // and aktiv true; any other Save goes to the edit branch, which updates only the
                // change time and user before PUT.
                if (Args.Action == "Add") 
                {
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    // The ID must be set here, before the grid finishes the save, because
                    // OnCompletedHandler finds the row by it.
                    Args.Data.ID = BerufController.POST(Args.Data);
                    // Value carries the new ID on to DataHandler.
                    Value = Args.Data.ID;
                }
                else 
                {
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    BerufController.PUT(Args.Data);
                }
                
                
                
            }
        }




        /// <summary>
        /// After a save, writes the stamped record into the grid row with that ID, then finds which
        /// page holds it and selects it there. DataHandler leaves the grid on the page where the
        /// row was found, so the returned index refers to that page; for example, a match at index
        /// 3 on page 2 selects the fourth row shown on page 2.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.Beruf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {

                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double ROW = 0;
                // Value is set again here so that edited rows, which skip the add branch, are
                // searched for too.
                Value = Args.Data.ID;
                ROW = await DataHandler();
                await this.Grid.SelectRow(ROW);
            }
        }




        public bool ContinuePaging = true;
        public int Value = 0;
        /// <summary>
        /// Only clears the Initial flag, on each data bind.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.Beruf> args)
        {
            Initial = false;
         }
        /// <summary>
        /// Index within its page of the last row DataHandler matched; it keeps its value between
        /// searches and starts at 0.
        /// </summary>
        public int foundrow = 0;

        /// <summary>
        /// Walks the grid page by page from page 1, looking for the row whose ID equals Value, and
        /// returns its index within the page where it was found, leaving that page displayed.
        /// Example: 23 rows at page size 12 give 23 / 12 + 1 = 2 pages; if the ID is the fifth row
        /// of page 2, page 1 is checked, page 2 is opened, and 4 is returned. If no page holds the
        /// ID, foundrow from an earlier call is returned.
        /// </summary>
        public async Task<double> DataHandler()
        {

            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            // The grid is refreshed so the view includes the saved row before the search starts
            // again from page 1.
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (int j = 1; j <= PageCount;  j++)
            { 
                List<BWPMModels.Beruf> Rows = await Grid.GetCurrentViewRecords(); 
                // The loop runs to the page size, but the check against Rows.Count keeps a shorter
                // last page from being indexed past its end.
                for (int i = 0; i < Grid.PageSettings.PageSize; i++)
                {
                   
                    if (i < Rows.Count && Rows[i].ID == Value)
                    {
                        foundrow = i;
                        // Clearing ContinuePaging makes the code after the inner loop return the
                        // match instead of turning the page.
                        ContinuePaging = false;
                        break;
                    }
                }
                
                if (ContinuePaging == true)
                { 
                    // After the last page the row is on no page, so the search leaves the loop.
                    if (j >= PageCount) { break; }
                    await Grid.GoToPage(j+1);
                    
                }

                else return foundrow;
                
            }
            return foundrow;
        }
    }
}
