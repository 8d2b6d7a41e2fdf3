/*
 * Renders an admin list of companies in a Syncfusion grid and sends each row's command buttons to
 * other pages or to a soft delete. OnInitialized loads the rows returned by
 * View_Admin_FirmenController into GridData, which the grid binds to. The render tree is built by
 * hand in nested RenderFragment methods: page layout, then grid settings and events, then data
 * columns, then the command column. A click on any command button reaches CommandClickHandler,
 * which picks its action by the button title. After each render the user ID is read from session
 * storage, or filled from the first claim when missing, and that ID is written as the editor when
 * a company is deactivated.
 */
using BWPMModels;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using System.Security.Claims;

namespace BlazorApp.Pages.Admin.Company
{
    /// <summary>
    /// Access needs the Administrators role, and the route takes no parameters, so each visit shows
    /// the whole list.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Company/Company")]
    public class Company : ListBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Icon classes for the grid command buttons; the EMail command uses e-mail through its
            // IconCss. Sequence numbers here are fixed literals that Blazor uses to match frames
            // between renders, so they must stay unique and in order within this method.
            builder.AddMarkupContent(0, "<style>\r\n    .e-mail:before {\r\n        content: '\\e75e';\r\n    }\r\n     .e-bw:before {\r\n        content: '\\e75e';\r\n    }\r\n</style>\r\n\r\n");
            builder.AddMarkupContent(1, "<h1>Firmenübersicht</h1>\r\n \r\n");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-lg-12 control-section");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "content-wrapper");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "row");

            // The grid binds to GridData as set in OnInitialized. BuildGridContent supplies its
            // settings, events and columns as child content, and the reference capture stores the
            // created grid in Grid.
            builder.OpenComponent<SfGrid<View_Admin_Firmen>>(8);
            builder.AddAttribute(9, "DataSource", GridData);
            builder.AddAttribute(10, "AllowPaging", true);
            builder.AddAttribute(11, "AllowSorting", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridContent);
            builder.AddComponentReferenceCapture(13, component => Grid = (SfGrid<View_Admin_Firmen>)component);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            // The pager shows up to 20 page numbers, and PageSizes true adds a page-size selector.
            builder.OpenComponent<GridPageSettings>(0);
            builder.AddAttribute(1, "PageCount", 20);
            builder.AddAttribute(2, "PageSizes", (object)true);
            builder.CloseComponent();

            builder.OpenComponent<GridEditSettings>(3);
            builder.AddAttribute(4, "AllowAdding", true);
            builder.AddAttribute(5, "AllowDeleting", true);
            builder.AddAttribute(6, "AllowEditing", true);
            builder.CloseComponent();

            // Routes every command button click in the grid to CommandClickHandler; without this
            // the command column's buttons do nothing.
            builder.OpenComponent<GridEvents<View_Admin_Firmen>>(7);
            builder.AddAttribute(8, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<View_Admin_Firmen>>(this, CommandClickHandler));
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(9);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildColumns);
            builder.CloseComponent();
        }

        private void BuildColumns(RenderTreeBuilder builder)
        {
            // ID is the key column the grid uses to identify rows in edits and deletes, and it is
            // not entered when adding.
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", "ID");
            builder.AddAttribute(2, "HeaderText", "Id");
            builder.AddAttribute(3, "IsPrimaryKey", true);
            builder.AddAttribute(4, "AllowAdding", false);
            builder.AddAttribute(5, "Width", "60");
            builder.CloseComponent();

            // Each field name must match a property of View_Admin_Firmen, because the grid binds
            // columns by name; aktiv and aktuell render as checkboxes.
            AddColumn(builder, "Expr1", "Firma", "100");
            AddColumn(builder, "plz", "Plz", "50");
            AddColumn(builder, "ort", "Ort", "100");
            AddColumn(builder, "tel", "Tel", "80");
            AddColumn(builder, "mail", "Mail", "100");
            AddColumn(builder, "aktiv", "Aktiv", "50", true);
            AddColumn(builder, "aktuell", "Aktuell", "50", true);
            AddColumn(builder, "berufe_plaetze", "Berufe/Plätze", "100");

            builder.OpenComponent<GridColumn>(6);
            builder.AddAttribute(7, "HeaderText", "Funktionen");
            builder.AddAttribute(8, "Width", "150");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildCommandColumns);
            builder.CloseComponent();
        }

        /// <summary>
        /// Shared helper for the plain data columns. DisplayAsCheckBox is added only when
        /// requested, so the other columns keep the grid's default text display.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, string field, string headerText, string width, bool displayAsCheckBox = false)
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            builder.AddAttribute(3, "Width", width);
            builder.AddAttribute(4, "Visible", true);
            if (displayAsCheckBox)
            {
                builder.AddAttribute(5, "DisplayAsCheckBox", true);
            }
            builder.CloseComponent();
        }

        private static void BuildCommandColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridCommandColumns>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(commands =>
            {
                // These titles are the keys CommandClickHandler compares against, so renaming one
                // here without changing it there leaves its button with no action.
                AddCommand(commands, "Firma-Übersicht", "fas fa-bank");
                AddCommand(commands, "Firmen-Daten", "fas fa-pen");
                AddCommand(commands, "Ansprechperson", "fas fa-person");
                AddCommand(commands, "Berufsangebot", "fas fa-list-check");
                AddCommand(commands, "Löschen", "e-icons e-delete");
                AddCommand(commands, "EMail", "e-icons e-mail");
            }));
            builder.CloseComponent();
        }

        private static void AddCommand(RenderTreeBuilder builder, string title, string iconCss)
        {
            builder.OpenComponent<GridCommandColumn>(0);
            builder.AddAttribute(1, "Title", title);
            // Type None keeps the grid's built-in edit and delete behaviour off these buttons, so
            // a click only does what CommandClickHandler does.
            builder.AddAttribute(2, "Type", CommandButtonType.None);
            builder.AddAttribute(3, "ButtonOption", new CommandButtonOptions { IconCss = iconCss, CssClass = "e-flat" });
            builder.CloseComponent();
        }

        public List<View_Admin_Firmen> GridData { get; set; }
        public List<View_Admin_Firmen> View_Admin_Firmens { get; set; }
        /// <summary>
        /// Static, so one value is shared by every instance of this page in the process.
        /// </summary>
        public static int? pkey { get; set; }
        public bool InitialRender { get; set; }
        protected override void OnInitialized()
        {
            // Runs once per page instance, before the first render, so the grid has its data on
            // the first pass.
            GridData = BlazorApp.Controller.View_Admin_FirmenController.GetAllData();
        }
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs after every render, not only the first. The JS-backed session storage is read
            // here, after render, when interop is available.
            userid = await sessionStorage.GetItemAsync<string>("UserID");
            // When no ID is stored yet, one is taken from the authentication state and saved.
            // userid itself stays null until a later render reads the stored value back.
            if (userid == null)
            {
                var authState = await authenticationStateTask;
                // This takes the value of the first claim the user has, or null if the user has no
                // claims.
                string userId = authState.User.Claims.FirstOrDefault()?.Value;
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
        public void CommandClickHandler(CommandClickEventArgs<View_Admin_Firmen> args)
        {
            // Each check compares the clicked button's title, and the titles are distinct, so at
            // most one branch runs. For row ID 42, this navigates to /Company/Dashboard/42 without
            // a full page reload and adds a history entry.
            if (args.CommandColumn.Title == "Firma-Übersicht")
            {
                NavigationManager.NavigateTo("/Company/Dashboard/" + args.RowData.ID.ToString(), false, false);
            }
            if (args.CommandColumn.Title == "Firmen-Daten")
            {
                NavigationManager.NavigateTo("/Company/Company/" + args.RowData.ID.ToString(), false, false);
            }
            if (args.CommandColumn.Title == "Berufsangebot")
            {
                NavigationManager.NavigateTo("/Company/Berufsangebot/" + args.RowData.ID.ToString(), false, false);
            }
            if (args.CommandColumn.Title == "Ansprechperson")
            {
                NavigationManager.NavigateTo("/Company/CompanyContact/" + args.RowData.ID.ToString(), false, false);
            }
            if (args.CommandColumn.Title == "Löschen")
            {
                // As elsewhere in the app, deleting only marks the company inactive; its row then
                // shows Aktiv cleared.
                var firma = BlazorApp.Controller.FirmaController.GetByID(args.RowData.ID).First();
                // First throws if GetByID returns no company. The current user and local time are
                // stamped before PUT saves the change, and the row object from the event is then
                // changed to match.
                firma.aktiv = false;
                firma.mutierer = userid;
                firma.mutiert_am = DateTime.Now;
                BlazorApp.Controller.FirmaController.PUT(firma);
                args.RowData.aktiv = false;
            }
            if (args.CommandColumn.Title == "EMail")
            {
                // Opens the user's mail client. An empty mail value yields a bare mailto: link.
                NavigationManager.NavigateTo("mailto:" + args.RowData.mail, false, false);
            }
        }
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Editor stamp used by the delete command. It starts empty and is replaced by whatever
        /// session storage returns after each render.
        /// </summary>
        private string userid = "";
        public bool Initial { get; set; } = true;
        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;
        /// <summary>
        /// Set by the reference capture in BuildRenderTree once the grid component is created.
        /// </summary>
        private SfGrid<View_Admin_Firmen> Grid { get; set; }
    }
}
