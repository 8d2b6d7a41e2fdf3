/*
 * A Blazor page, built in code, shows administrators two grids side by side: all users on the left
 * and all roles on the right. User rows can be dragged, and the drop target is the role grid,
 * found by its element ID. AddGridColumn writes each column so both grids share one column shape.
 * Only the role grid has event handlers: editing a role calls AspNetRolesController.PUT before the
 * grid commits, and nothing is sent for adds. OnAfterRenderAsync caches the user ID in session
 * storage.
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

namespace BlazorApp.Pages.Admin.AspNetUsers
{
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/AspNetUsers/UserRollen")]
    public class UserRollen : ListBase
    {
        /// <summary>
        /// Only the role grid's reference is captured; no field here holds the user grid.
        /// </summary>
        SfGrid<AspNetRoles> Grid { get; set; }

        public List<AspNetRoles> GridData { get; set; }

        public List<AspNetRoles> AspNetRoless { get; set; }

        public List<BWPMModels.AspNetUsers> GridDataUser { get; set; }

        public List<BWPMModels.AspNetUsers> AspNetUsers { get; set; }

        public static int? pkey { get; set; }

        public bool InitialRender { get; set; }

        public bool Initial { get; set; } = true;

        /// <summary>
        /// Each grid sits in its own col-6 div. The element IDs matter: the user grid's drop
        /// settings name "GridRolle" as their target, and that is the ID given to the role grid
        /// below.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>AspNetRoles</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col-6");
            builder.OpenComponent<SfGrid<BWPMModels.AspNetUsers>>(9);
            builder.AddAttribute(10, "ID", "GridUser");
            builder.AddAttribute(11, "DataSource", GridDataUser);
            builder.AddAttribute(12, "AllowPaging", true);
            builder.AddAttribute(13, "AllowSelection", true);
            // Row drag and drop is turned on here, and GridRowDropSettings points the drop at the
            // role grid.
            builder.AddAttribute(14, "AllowRowDragAndDrop", true);
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(userGrid =>
            {
                userGrid.OpenComponent<GridPageSettings>(0);
                userGrid.AddAttribute(1, "PageCount", 5);
                userGrid.AddAttribute(2, "PageSizes", (object)true);
                userGrid.CloseComponent();

                userGrid.OpenComponent<GridRowDropSettings>(3);
                userGrid.AddAttribute(4, "TargetID", "GridRolle");
                userGrid.CloseComponent();

                userGrid.OpenComponent<GridColumns>(5);
                userGrid.AddAttribute(6, "ChildContent", (RenderFragment)(columns =>
                {
                    // Id is a hidden primary-key column. UserName and Email are shown, and both
                    // get the header text "Name".
                    AddGridColumn(columns, 0, "Id", "Id", false, true);
                    AddGridColumn(columns, 1, "UserName", "Name", true, false);
                    AddGridColumn(columns, 2, "Email", "Name", true, false);
                }));
                userGrid.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "col-6");
            builder.OpenComponent<SfGrid<AspNetRoles>>(18);
            builder.AddAttribute(19, "ID", "GridRolle");
            builder.AddAttribute(20, "DataSource", GridData);
            builder.AddAttribute(21, "AllowPaging", true);
            builder.AddAttribute(22, "AllowSelection", true);
            builder.AddAttribute(23, "AllowRowDragAndDrop", true);
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(roleGrid =>
            {
                roleGrid.OpenComponent<GridPageSettings>(0);
                roleGrid.AddAttribute(1, "PageCount", 5);
                roleGrid.AddAttribute(2, "PageSizes", (object)true);
                roleGrid.CloseComponent();

                // Only the role grid is wired to events, so drops and selections in the user grid
                // run no code in this class.
                roleGrid.OpenComponent<GridEvents<AspNetRoles>>(3);
                roleGrid.AddAttribute(4, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<AspNetRoles>>(this, OnBeginHandler));
                roleGrid.AddAttribute(5, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<AspNetRoles>>(this, OnCompletedHandler));
                roleGrid.AddAttribute(6, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<AspNetRoles>>(this, RowDataBoundHandler));
                roleGrid.CloseComponent();

                roleGrid.OpenComponent<GridColumns>(7);
                roleGrid.AddAttribute(8, "ChildContent", (RenderFragment)(columns =>
                {
                    AddGridColumn(columns, 0, "Id", "Id", false, true);
                    AddGridColumn(columns, 1, "Name", "Name", true, false);
                    // NormalizedName and ConcurrencyStamp are declared but hidden, so they stay on
                    // the bound records without being shown.
                    AddGridColumn(columns, 2, "NormalizedName", "Normalizedname", false, false);
                    AddGridColumn(columns, 3, "ConcurrencyStamp", "Concurrencystamp", false, false);
                }));
                roleGrid.CloseComponent();
            }));
            // Sets Grid to the role grid.
            builder.AddComponentReferenceCapture(25, value => Grid = (SfGrid<AspNetRoles>)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one GridColumn inside a region keyed by sequence. Each call therefore numbers its
        /// attributes from 0, and callers only need distinct outer numbers. Key columns are marked
        /// IsPrimaryKey, left out of add forms, and given width 60; other columns get 100. Non-key
        /// columns skip numbers 3 and 4, which is fine because sequence numbers only need to stay
        /// constant per position, not be consecutive.
        /// </summary>
        private static void AddGridColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, bool visible, bool isPrimaryKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            if (isPrimaryKey)
            {
                builder.AddAttribute(3, "IsPrimaryKey", true);
                builder.AddAttribute(4, "AllowAdding", false);
            }
            builder.AddAttribute(5, "Width", isPrimaryKey ? "60" : "100");
            builder.AddAttribute(6, "Visible", visible);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both lists load synchronously before the first render, so each grid gets its full data
        /// on the first pass.
        /// </summary>
        protected override void OnInitialized()
        {
            GridData = AspNetRolesController.GetAllData();
            GridDataUser = AspNetUsersController.GetAllData();
        }
 
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        private string userid = "";

        /// <summary>
        /// Runs after every render. When session storage has no user ID, the first claim's value is
        /// stored but not assigned to userid. userid therefore stays null until a later render
        /// reads the stored value back.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
         
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null  )
            {
                var authState = await authenticationStateTask;
                var userId = authState.User.Claims.FirstOrDefault()?.Value;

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

        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;

        //Begin of Actions
        private async Task OnBeginHandler(ActionEventArgs<AspNetRoles> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                }
                else
                {
                    AspNetRolesController.PUT( Args.Data);

                }
             
            }
        }


        /// <summary>
        /// Nothing happens after a save completes. The grid keeps the row as the dialog left it,
        /// with no write-back or reselection.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<AspNetRoles> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {

            }

        }



        /// <summary>
        /// Sets Initial to false on the first data-bound event; the branch for the initial case is
        /// empty.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<AspNetRoles> args)
        {
            if (Initial)
            {
            }
            Initial = false;
        }

  

    }
}
