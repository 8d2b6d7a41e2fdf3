/*
 * Renders an administrators-only page that lists teachers (Lehrer) in a paged, sortable Syncfusion
 * grid, followed by a toast used for save feedback. OnInitialized loads the teachers and the
 * school buildings (Schulhaus) from the controllers; the Schulhaus list lets a foreign-key column
 * show a building name instead of an ID. OnAfterRenderAsync caches the signed-in user's id in
 * session storage under "UserID", and the save and delete paths stamp the userid field into the
 * record's mutierer. When the grid raises a save, OnBeginHandler checks the e-mail address and
 * writes through LehrerController. OnCompletedHandler then updates the row and calls DataHandler,
 * which pages through the grid to find and select the saved record, while the command buttons
 * navigate elsewhere or mark a teacher inactive.
 */
#pragma warning disable 1591

namespace BlazorApp.Pages.Admin.Teacher
{
    using global::System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Syncfusion.Blazor.Grids;
    using BlazorApp;
    using BWPMModels;
    using BlazorApp.Controller;
    using Blazored.SessionStorage;
    using Syncfusion.Blazor.Kanban;
    using Syncfusion.Blazor.DropDowns;
    using Syncfusion.Blazor.Notifications;
    using System.Security.Principal;
    using System.Security.Claims;

    /// <summary>
    /// Only users in the Administrators role can reach this route; the role check runs before the
    /// component renders.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Teacher/Teacher")]
    public class Teacher : ListBase
    {
        /// <summary>
        /// Each Open call is paired with a Close in the same nesting order, and every sequence
        /// number stays fixed at its position so Blazor's diff can match frames between renders.
        /// Reordering or reusing sequence numbers changes how updates are applied.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Lehrer</h1>\r\n\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            // The grid shows GridData. Because that list is filled in OnInitialized, it is already
            // populated on the first render.
            builder.OpenComponent<SfGrid<BWPMModels.Lehrer>>(7);
            builder.AddAttribute(8, "ID", "Grid");
            builder.AddAttribute(9, "DataSource", GridData);
            builder.AddAttribute(10, "AllowPaging", true);
            builder.AddAttribute(11, "AllowSorting", true);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                // PageCount sets how many page links the pager shows, and PageSizes true adds the
                // page-size selector. The selected size is the PageSize that DataHandler reads.
                gridBuilder.OpenComponent<GridPageSettings>(13);
                gridBuilder.AddAttribute(14, "PageCount", 5);
                gridBuilder.AddAttribute(15, "PageSizes", (object)true);
                gridBuilder.CloseComponent();

                // Adding, deleting and editing are all switched off here. If they are enabled,
                // editing opens in a dialog sized by DialogParams.
                gridBuilder.OpenComponent<GridEditSettings>(17);
                gridBuilder.AddAttribute(18, "AllowAdding", false);
                gridBuilder.AddAttribute(19, "AllowDeleting", false);
                gridBuilder.AddAttribute(20, "AllowEditing", false);
                gridBuilder.AddAttribute(21, "Mode", EditMode.Dialog);
                gridBuilder.AddAttribute(22, "Dialog", DialogParams);
                gridBuilder.CloseComponent();

                // Wires the grid's action, data-bound and command events to the handlers below.
                // OnActionBegin runs before a save is committed and can cancel it;
                // OnActionComplete runs after the commit.
                gridBuilder.OpenComponent<GridEvents<BWPMModels.Lehrer>>(24);
                gridBuilder.AddAttribute(25, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Lehrer>>(this, OnBeginHandler));
                gridBuilder.AddAttribute(26, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Lehrer>>(this, OnCompletedHandler));
                gridBuilder.AddAttribute(27, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<BWPMModels.Lehrer>>(this, RowDataBoundHandler));
                gridBuilder.AddAttribute(28, "CommandClicked", EventCallback.Factory.Create<CommandClickEventArgs<BWPMModels.Lehrer>>(this, CommandClickHandler));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<GridColumns>(30);
                gridBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<GridColumn>(32);
                    columnsBuilder.AddAttribute(33, "Field", "ID");
                    columnsBuilder.AddAttribute(34, "HeaderText", "Id");
                    // ID is the primary key. SetRowData in OnCompletedHandler finds the row by
                    // this key, and DataHandler compares against it.
                    columnsBuilder.AddAttribute(35, "IsPrimaryKey", true);
                    columnsBuilder.AddAttribute(36, "AllowAdding", false);
                    columnsBuilder.AddAttribute(37, "Width", "60");
                    columnsBuilder.AddAttribute(38, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(40);
                    columnsBuilder.AddAttribute(41, "Field", "anredeID");
                    columnsBuilder.AddAttribute(42, "HeaderText", "Anredeid");
                    columnsBuilder.AddAttribute(43, "Width", "100");
                    // Hidden columns are not shown, but their fields stay part of each record in
                    // GridData.
                    columnsBuilder.AddAttribute(44, "Visible", false);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(46);
                    columnsBuilder.AddAttribute(47, "Field", "name");
                    columnsBuilder.AddAttribute(48, "HeaderText", "Name");
                    columnsBuilder.AddAttribute(49, "Width", "100");
                    columnsBuilder.AddAttribute(50, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(52);
                    columnsBuilder.AddAttribute(53, "Field", "vorname");
                    columnsBuilder.AddAttribute(54, "HeaderText", "Vorname");
                    columnsBuilder.AddAttribute(55, "Width", "100");
                    columnsBuilder.AddAttribute(56, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(58);
                    columnsBuilder.AddAttribute(59, "Field", "tel");
                    columnsBuilder.AddAttribute(60, "HeaderText", "Tel");
                    columnsBuilder.AddAttribute(61, "Width", "100");
                    columnsBuilder.AddAttribute(62, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(64);
                    columnsBuilder.AddAttribute(65, "Field", "handy");
                    columnsBuilder.AddAttribute(66, "HeaderText", "Handy");
                    columnsBuilder.AddAttribute(67, "Width", "100");
                    columnsBuilder.AddAttribute(68, "Visible", true);
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(70);
                    columnsBuilder.AddAttribute(71, "Field", "email");
                    columnsBuilder.AddAttribute(72, "HeaderText", "Email");
                    columnsBuilder.AddAttribute(73, "Width", "100");
                    columnsBuilder.AddAttribute(74, "Visible", true);
                    columnsBuilder.CloseComponent();

                    // The column stores schulhausID but displays the bezeichnung of the Schulhaus
                    // whose ID matches. For example, schulhausID 3 shows the bezeichnung of the
                    // Schulhaus with ID 3. The Schulhaus list must be loaded before rendering, and
                    // OnInitialized does this.
                    columnsBuilder.OpenComponent<GridForeignColumn<BWPMModels.Schulhaus>>(76);
                    columnsBuilder.AddAttribute(77, "Field", "schulhausID");
                    columnsBuilder.AddAttribute(78, "HeaderText", "Schulhaus");
                    columnsBuilder.AddAttribute(79, "ForeignKeyValue", "bezeichnung");
                    columnsBuilder.AddAttribute(80, "ForeignKeyField", "ID");
                    columnsBuilder.AddAttribute(81, "ForeignDataSource", this.Schulhaus);
                    columnsBuilder.AddAttribute(82, "Width", "100");
                    columnsBuilder.CloseComponent();

                    columnsBuilder.OpenComponent<GridColumn>(84);
                    columnsBuilder.AddAttribute(85, "Field", "userid");
                    columnsBuilder.AddAttribute(86, "HeaderText", "Userid");
                    columnsBuilder.AddAttribute(87, "Width", "100");
                    columnsBuilder.AddAttribute(88, "Visible", false);
                    columnsBuilder.CloseComponent();

                    // This column has no Field and holds only command buttons. CommandClickHandler
                    // picks its action by comparing the button Title text exactly, so renaming a
                    // Title here also changes which branch runs.
                    columnsBuilder.OpenComponent<GridColumn>(90);
                    columnsBuilder.AddAttribute(91, "HeaderText", "Funktionen");
                    columnsBuilder.AddAttribute(92, "Width", "150");
                    columnsBuilder.AddAttribute(93, "ChildContent", (RenderFragment)(commandBuilder =>
                    {
                        commandBuilder.OpenComponent<GridCommandColumns>(94);
                        commandBuilder.AddAttribute(95, "ChildContent", (RenderFragment)(buttonBuilder =>
                        {
                            buttonBuilder.OpenComponent<GridCommandColumn>(96);
                            buttonBuilder.AddAttribute(97, "Title", "Lehrer-Daten");
                            buttonBuilder.AddAttribute(98, "Type", CommandButtonType.None);
                            buttonBuilder.AddAttribute(99, "ButtonOption", new CommandButtonOptions { IconCss = "fas fa-pen", CssClass = "e-flat" });
                            buttonBuilder.CloseComponent();

                            buttonBuilder.OpenComponent<GridCommandColumn>(101);
                            buttonBuilder.AddAttribute(102, "Title", "Schüler-Daten");
                            buttonBuilder.AddAttribute(103, "Type", CommandButtonType.None);
                            buttonBuilder.AddAttribute(104, "ButtonOption", new CommandButtonOptions { IconCss = "fas fa-user", CssClass = "e-flat" });
                            buttonBuilder.CloseComponent();

                            buttonBuilder.OpenComponent<GridCommandColumn>(106);
                            buttonBuilder.AddAttribute(107, "Title", "Löschen");
                            buttonBuilder.AddAttribute(108, "Type", CommandButtonType.None);
                            buttonBuilder.AddAttribute(109, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-delete", CssClass = "e-flat" });
                            buttonBuilder.CloseComponent();

                            buttonBuilder.OpenComponent<GridCommandColumn>(111);
                            buttonBuilder.AddAttribute(112, "Title", "EMail");
                            buttonBuilder.AddAttribute(113, "Type", CommandButtonType.None);
                            buttonBuilder.AddAttribute(114, "ButtonOption", new CommandButtonOptions { IconCss = "e-icons e-mail", CssClass = "e-flat" });
                            buttonBuilder.CloseComponent();
                        }));
                        commandBuilder.CloseComponent();
                    }));
                    columnsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Grid is assigned only after the component has rendered. Handlers that call Grid
            // methods depend on this capture having run.
            builder.AddComponentReferenceCapture(115, value => Grid = (SfGrid<BWPMModels.Lehrer>)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(117, "div");
            builder.AddAttribute(118, "class", "col-lg-12 control-section toast-default-section");
            builder.OpenComponent<SfToast>(119);
            builder.AddAttribute(120, "ID", "toast_default");
            // Content is bound to ToastContent, so the handlers change ToastContent and call
            // StateHasChanged before ShowAsync. That way the toast shows the new message.
            builder.AddAttribute(121, "Content", ToastContent);
            builder.AddAttribute(122, "Timeout", 5000);
            builder.AddAttribute(123, "Icon", "e-meeting");
            builder.AddAttribute(124, "ChildContent", (RenderFragment)(toastBuilder =>
            {
                toastBuilder.OpenComponent<Syncfusion.Blazor.Notifications.ToastPosition>(125);
                toastBuilder.AddAttribute(126, "X", "Right");
                toastBuilder.AddAttribute(127, "Y", "Bottom");
                toastBuilder.CloseComponent();

                toastBuilder.OpenComponent<ToastAnimationSettings>(129);
                toastBuilder.AddAttribute(130, "ChildContent", (RenderFragment)(animationBuilder =>
                {
                    animationBuilder.OpenComponent<ToastShowAnimationSettings>(131);
                    animationBuilder.AddAttribute(132, "Effect", ShowAnimation);
                    animationBuilder.CloseComponent();

                    animationBuilder.OpenComponent<ToastHideAnimationSettings>(134);
                    animationBuilder.AddAttribute(135, "Effect", HideAnimation);
                    animationBuilder.CloseComponent();
                }));
                toastBuilder.CloseComponent();
            }));
            // ToastObj is assigned after render. The handlers set its CssClass to switch between
            // the danger and success styles.
            builder.AddComponentReferenceCapture(136, value => ToastObj = (SfToast)value);
            builder.CloseComponent();
            builder.CloseElement();

            // Sets the size and glyph of the toast icon, and makes the toast background light
            // green.
            builder.AddMarkupContent(138, "<style>\r\n    .bootstrap4 #toast_default .e-meeting::before {\r\n        content: \"\\e763\";\r\n        font-size: 20px;\r\n    }\r\n\r\n    .e-toast-container .e-toast {\r\n        background-color: lightgreen;\r\n    }\r\n \r\n\r\n</style>\r\n");
            // Removes the maximum height on the grid's edit dialog wrapper so the 750px height in
            // DialogParams can take effect.
            builder.AddMarkupContent(139, "<style>\r\n\r\n    div#Grid_dialogEdit_wrapper {\r\n    max-height: none !important;\r\n    }\r\n</style>");
        }

        private SfGrid<BWPMModels.Lehrer> Grid { get; set; }

        /// <summary>
        /// The grid's data source, loaded once in OnInitialized. SetRowData changes the grid's copy
        /// of a row, and DataHandler uses this list's Count to estimate the number of pages.
        /// </summary>
        public List<BWPMModels.Lehrer> GridData { get; set; }
        public List<BWPMModels.Lehrer> Lehrers { get; set; }
        /// <summary>
        /// Holds the teachers found by e-mail during an edit save; its Count decides whether the
        /// save is cancelled.
        /// </summary>
        public List<BWPMModels.Lehrer> TmpLehrer { get; set; }
        /// <summary>
        /// Holds the user accounts whose user name matches the e-mail of a teacher being added; any
        /// match blocks the add.
        /// </summary>
        public List<BWPMModels.AspNetUsers> Users { get; set; }
        public List<BWPMModels.Schulhaus> Schulhaus { get; set; }

        public static int? pkey { get; set; }
        public bool InitialRender { get; set; }
        /// <summary>
        /// Starts true and is set to false by RowDataBoundHandler on every data bind.
        /// </summary>
        public bool Initial { get; set; } = true;
        /// <summary>
        /// Loop flag for DataHandler: true while the saved record has not yet been found on the
        /// pages checked so far.
        /// </summary>
        public bool ContinuePaging = true;
        /// <summary>
        /// The ID of the record DataHandler searches for. It is set from the saved record's ID.
        /// </summary>
        public int Value = 0;
        /// <summary>
        /// The zero-based index of the match within the current page. It is not reset between
        /// searches, so if no match is found the previous value is returned.
        /// </summary>
        public int foundrow = 0;
        /// <summary>
        /// Loads both lists synchronously before the first render, so the grid and the foreign-key
        /// column have data at once.
        /// </summary>
        protected override void OnInitialized()
        {
            GridData =  LehrerController.GetAllData();
            Schulhaus = SchulhausController.GetAllData();
        }
        /// <summary>
        /// Runs after every render, because session storage goes through JavaScript interop, which
        /// needs a rendered page. The userid field takes whatever is stored under "UserID".
        /// </summary>
        protected async override Task OnAfterRenderAsync(bool firstRender)
        {

            userid = await sessionStorage.GetItemAsync<string>("UserID");
            // When nothing is stored yet, the value is built from the authentication state. It is
            // written to storage but not to the field, so userid stays null until a later render
            // reads the stored value back.
            if (userid == null)

            {

                var authState = await authenticationStateTask;
                // Takes the value of whichever claim the principal lists first, or null if it has
                // no claims.
                var userId = authState.User.Claims.FirstOrDefault()?.Value;





                var user = authState.User;

                // Both branches store the same userId value, so the stored value does not depend
                // on whether the user is authenticated.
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
        /// Per-session browser storage, used only for the "UserID" key.
        /// </summary>
        [Inject]

        private ISessionStorageService sessionStorage { get; set; }

        private string ToastPosition = "Right";
        SfToast ToastObj;

        private string ToastContent = "Daten erfolgreich gespeichert";


        private ToastEffect ShowAnimation = ToastEffect.FadeIn;

        private ToastEffect HideAnimation = ToastEffect.FadeOut;

        /// <summary>
        /// Size of the edit dialog. The height matches the style rule that removes the wrapper's
        /// max-height.
        /// </summary>
        DialogSettings DialogParams = new DialogSettings { Width = "450px", Height = "750px" };

        /// <summary>
        /// Starts empty and is replaced by the session value in OnAfterRenderAsync. It is written
        /// into mutierer on every save and delete.
        /// </summary>
        private string userid = "";


        /// <summary>
        /// Handles only Save requests and ignores all other grid actions. An Action of "Add" is
        /// treated as a new teacher; any other save is treated as an edit of an existing one.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Lehrer> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    // The new teacher's e-mail is checked against login user names. Any existing
                    // account with that name cancels the add.
                    Users = AspNetUsersController.GetByUserName(Args.Data.email);
                    if (Users.Count != 0)
                    {
                        // Setting Cancel stops the grid from committing the record. The toast
                        // switches to the danger style and shows the reason, and the method
                        // returns before anything is written.
                        Args.Cancel = true;
                        ToastObj.CssClass = "e-toast-danger";
                        ToastContent = "Ein Benutzer mit der gleichen E-Mailadresse ist bereits vorhanden.";
                        StateHasChanged();
                        ToastObj.ShowAsync();
                        return;
                    }
                   
                    // Fills in the audit fields and marks the teacher active. POST returns the new
                    // database ID, which is written back into the record so that SetRowData and
                    // DataHandler can find the row by its real key afterwards.
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = LehrerController.POST(Args.Data);
                    Value = Args.Data.ID;
                }
                else
                {
                    // An edited teacher normally matches its own e-mail, so one hit is allowed and
                    // only more than one hit cancels. For example, if teacher 7 keeps an address
                    // that teacher 9 also has, two records match and the save is cancelled.
                    TmpLehrer = LehrerController.GetByEMail(Args.Data.email);
                    if (TmpLehrer.Count > 1)
                    {
                        Args.Cancel = true;
                        ToastObj.CssClass = "e-toast-danger";
                        ToastContent = "Die eingegebene Mail-Aadresse wird bereits verwendet.";
                        StateHasChanged();
                        ToastObj.ShowAsync();
                        return;
                    }
                   
                    Args.Data.mutierer = userid.ToString(); ;
                    Args.Data.mutiert_am = DateTime.Now;

                    // The edit is saved with PUT, and then the toast switches to the success style
                    // and confirms the save.
                    LehrerController.PUT(Args.Data);
                    ToastObj.CssClass = "e-toast-success";
                    ToastContent = "Daten erfolgreich gespeichert";
                    StateHasChanged();
                    ToastObj.ShowAsync();


                }
            }
        }
        /// <summary>
        /// Runs after the grid has committed a save. It refreshes the row by primary key, then
        /// finds which page and index the record now has so it can be selected.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.Lehrer> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double Val = 0;
                Value = Args.Data.ID;
                // DataHandler leaves the grid on the page that holds the record and returns its
                // index within that page. SelectRow therefore uses an index relative to the
                // current page, not the whole list.
                Val = await DataHandler();
                await Grid.SelectRow(Val);
            }
        }
        /// <summary>
        /// Runs on every data bind and only clears the Initial flag.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.Lehrer> args)
        {
            Initial = false;
        }
        //this function is to handle the row found..
        public async Task<double> DataHandler()
        {
            // find how many pages in this grid...
            int PageCount = (GridData.Count / Grid.PageSettings.PageSize) + 1;

            // PageCount is the record count integer-divided by the page size, plus one. For
            // example, 23 records with page size 12 give 23/12 = 1, plus 1 = 2 pages; 24 records
            // give 3. The grid is refreshed and the search starts again from page 1.
            ContinuePaging = true;
            Grid.Refresh();
            // start on the first page!
            await Grid.GoToPage(1);
            // iterate through all the pages
            for (int I = 1; I <= PageCount; I++)
            {
                // Get contents for this selected page
                var Rows = await Grid.GetCurrentViewRecords();
                // iterate through this page
                for (int J = 0; J < Grid.PageSettings.PageSize; J++)
                {
                    // is there a row to select?)
                    if (J < Rows.Count && Rows[J].ID == Value)
                    {
                        // found one!!!
                        foundrow = J;
                        // Clearing the flag stops the inner scan. The outer loop then returns
                        // foundrow instead of moving to the next page.
                        ContinuePaging = false;
                        // Only the first record with a matching ID on a page is used.
                        break;
                    }
                }
                // have we found the row?
                if (ContinuePaging == true)
                {
                    // not found, move to next page
                    if (I >= PageCount)
                    {
                        // force loop to exit!!!
                        break;
                    }
                    // Moves to the next page; the next iteration reads that page's records. The
                    // check just before this stops the loop after the last computed page, so it
                    // never asks for page PageCount + 1.
                    await Grid.GoToPage(I + 1);
                }
                else
                {
                    // return the row number
                    return foundrow;
                }
            }
            // should not get here, but just in case
            return foundrow;
        }

        /// <summary>
        /// Each Title is tested in its own if, and the matching branch runs. The navigation
        /// branches pass the row's ID in the URL.
        /// </summary>
        public void CommandClickHandler(CommandClickEventArgs<BWPMModels.Lehrer> args)
        {
            if(args.CommandColumn.Title == "Lehrer-Daten")
            {
                // Opens the teacher's detail page for this row's ID. The two false arguments mean
                // no full page reload and no replacement of the history entry.
                NavigationManager.NavigateTo("/Teacher/TeacherContact/" + args.RowData.ID.ToString() , false, false);
            }            
            if(args.CommandColumn.Title == "Schüler-Daten")
            {
                // Opens the page listing this teacher's students, keyed by the row's ID.
                NavigationManager.NavigateTo("/Teacher/TeacherStudent/" + args.RowData.ID.ToString(), false, false);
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
                // As elsewhere in the app, deleting only marks the teacher inactive.
                args.RowData.aktiv = false;
                // The delete is stamped with the current user and time, then saved with PUT, the
                // same call used for edits.
                args.RowData.mutierer = userid;
                args.RowData.mutiert_am = DateTime.Now;
                LehrerController.PUT(args.RowData);
            }
            if (args.CommandColumn.Title == "EMail")
            {
                // A mailto address makes the browser open the user's mail program, addressed to
                // the row's e-mail.
                NavigationManager.NavigateTo("mailto:" + args.RowData.email, false, false);
            }

        }
    }
}
#pragma warning restore 1591
