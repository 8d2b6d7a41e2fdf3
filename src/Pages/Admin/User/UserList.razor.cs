/*
 * Shows an admin-only page listing user records in an editable grid and writes grid edits back
 * through UserController. OnInitialized loads every user and builds a fixed two-entry type lookup
 * before the first render. BuildRenderTree binds both lists to the grid, whose OnActionBegin
 * events go to OnBeginHandler to persist saves and deletes. OnAfterRenderAsync and the edit-save
 * branch share the session-storage key "UserID", filling it only while it is still missing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using BlazorApp.Controller;
using BlazorApp.Data;
using BWPMModels;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.RichTextEditor;
using Syncfusion.Blazor.Spinner;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Calendars;
using Syncfusion.Blazor.Notifications;
using Syncfusion.Blazor.Kanban;
using Microsoft.AspNetCore.Components.Authorization;
using Blazored.SessionStorage;
namespace BlazorApp.Pages.Admin.User
{
    /// <summary>
    /// Routable Blazor component; the markup is built in code, and the data and event handling live
    /// in this same class.
    /// </summary>
    [Route("/Admin/User/UserList")]
    public class UserList : UserListBase
    {
        /// <summary>
        /// Browser session storage, read and written under the key "UserID" by both the save
        /// handler and the after-render hook.
        /// </summary>
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }

        /// <summary>
        /// Grid data source, filled once in OnInitialized; grid edits change these row objects
        /// before they are passed to UserController.
        /// </summary>
        public List<BWPMModels.User> users { get; set; }
        /// <summary>
        /// Lookup list for the foreign-key column; each entry pairs a numeric usertype with its
        /// display label.
        /// </summary>
        public List<usertypedata> usertypes { get; set; }
        /// <summary>
        /// Row shape for the type lookup: usertype must match User.usertype values, and Typ is the
        /// text shown in the grid.
        /// </summary>
        public class usertypedata
        {
            public int usertype { get; set; }
            public string Typ { get; set; }
        }

        /// <summary>
        /// Builds the page by hand; the integer arguments are Blazor sequence numbers, which the
        /// renderer uses to match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Benutzer</h1>\r\n\r\n\r\n\r\n\r\n\r\n    ");
            // First AuthorizeView only shows a status line that differs for members and
            // non-members of the Administrators role.
            builder.OpenComponent<AuthorizeView>(1);
            builder.AddAttribute(2, "Roles", "Administrators");
            builder.AddAttribute(3, "Authorized", new RenderFragment<AuthenticationState>(context => contentBuilder =>
            {
                contentBuilder.AddMarkupContent(4, "\r\n            This content is displayed only if the user is Authorized\r\n        ");
            }));
            builder.AddAttribute(5, "NotAuthorized", new RenderFragment<AuthenticationState>(context => contentBuilder =>
            {
                contentBuilder.AddMarkupContent(6, "\r\n            This content is displayed if the user is Not Authorized\r\n        ");
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n");
            // Second AuthorizeView wraps the grid, so the grid is rendered only for users in the
            // Administrators role.
            builder.OpenComponent<AuthorizeView>(8);
            builder.AddAttribute(9, "Roles", "Administrators");
            builder.AddAttribute(9, "Authorized", new RenderFragment<AuthenticationState>(context => contentBuilder =>
            {
                contentBuilder.OpenElement(10, "div");
                contentBuilder.AddAttribute(11, "class", "col-lg-12 control-section");
                contentBuilder.OpenElement(12, "div");
                contentBuilder.AddAttribute(13, "class", "content-wrapper");
                contentBuilder.OpenElement(14, "div");
                contentBuilder.AddAttribute(15, "class", "row");
                contentBuilder.OpenElement(16, "div");
                contentBuilder.AddAttribute(17, "id", "container");
                // Grid over BWPMModels.User with paging, sorting, filtering, checkbox selection
                // and dialog editing; the toolbar buttons start the actions handled in
                // OnBeginHandler.
                contentBuilder.OpenComponent<SfGrid<BWPMModels.User>>(18);
                // Captures the users list as it is at render time; OnInitialized has filled it
                // before the first render.
                contentBuilder.AddAttribute(19, "DataSource", users);
                contentBuilder.AddAttribute(20, "Toolbar", new List<string> { "Add", "Edit", "Delete", "Update", "Cancel" });
                contentBuilder.AddAttribute(21, "Height", "315");
                contentBuilder.AddAttribute(22, "AllowPaging", true);
                contentBuilder.AddAttribute(23, "AllowSorting", true);
                contentBuilder.AddAttribute(24, "AllowFiltering", true);
                contentBuilder.AddAttribute(25, "AllowSelection", true);
                // The grid's child content configures filtering, editing, events, selection and
                // the column set.
                contentBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(gridBuilder =>
                {
                    gridBuilder.OpenComponent<GridFilterSettings>(27);
                    gridBuilder.AddAttribute(28, "Type", Syncfusion.Blazor.Grids.FilterType.Menu);
                    gridBuilder.CloseComponent();
                    gridBuilder.AddMarkupContent(29, "\r\n                            ");
                    gridBuilder.OpenComponent<GridEditSettings>(30);
                    gridBuilder.AddAttribute(31, "AllowAdding", true);
                    gridBuilder.AddAttribute(32, "AllowDeleting", true);
                    gridBuilder.AddAttribute(33, "AllowEditing", true);
                    gridBuilder.AddAttribute(34, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                    gridBuilder.CloseComponent();
                    gridBuilder.AddMarkupContent(35, "\r\n                            ");
                    gridBuilder.OpenComponent<GridEvents<BWPMModels.User>>(36);
                    // OnActionBegin fires before the grid commits an action, so OnBeginHandler
                    // sees the edited row before the grid updates its view.
                    gridBuilder.AddAttribute(37, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.User>>(this, OnBeginHandler));
                    gridBuilder.CloseComponent();
                    gridBuilder.AddMarkupContent(38, "\r\n                            ");
                    // With CheckboxOnly, rows are selected only through the checkbox column; with
                    // PersistSelection and Multiple, several checked rows stay selected, tracked
                    // by the primary key column.
                    gridBuilder.OpenComponent<GridSelectionSettings>(39);
                    gridBuilder.AddAttribute(40, "CheckboxOnly", true);
                    gridBuilder.AddAttribute(41, "PersistSelection", true);
                    gridBuilder.AddAttribute(42, "Type", Syncfusion.Blazor.Grids.SelectionType.Multiple);
                    gridBuilder.CloseComponent();
                    gridBuilder.AddMarkupContent(43, "\r\n                            ");
                    gridBuilder.OpenComponent<GridColumns>(44);
                    gridBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(columnBuilder =>
                    {
                        columnBuilder.OpenComponent<GridColumn>(46);
                        columnBuilder.AddAttribute(47, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
                        columnBuilder.AddAttribute(48, "AllowFiltering", false);
                        columnBuilder.AddAttribute(49, "AllowSorting", false);
                        columnBuilder.AddAttribute(50, "Width", "60");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(51, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(52);
                        columnBuilder.AddAttribute(53, "Field", "ID");
                        columnBuilder.AddAttribute(54, "HeaderText", "ID");
                        // ID is the primary key, which the grid uses to tell rows apart when
                        // editing, deleting and keeping selections.
                        columnBuilder.AddAttribute(55, "IsPrimaryKey", true);
                        columnBuilder.AddAttribute(56, "Visible", true);
                        columnBuilder.AddAttribute(57, "Width", "40");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(58, "\r\n                                ");
                        // Shows the label for each row's usertype by matching it against
                        // usertypes: a row with usertype 1 displays "User", and one with 0
                        // displays "Admin".
                        columnBuilder.OpenComponent<GridForeignColumn<usertypedata>>(59);
                        columnBuilder.AddAttribute(60, "Field", "usertype");
                        columnBuilder.AddAttribute(61, "HeaderText", "Typ");
                        columnBuilder.AddAttribute(62, "ForeignKeyValue", "Typ");
                        columnBuilder.AddAttribute(63, "ForeignDataSource", usertypes);
                        columnBuilder.AddAttribute(64, "Width", "150");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(65, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(66);
                        columnBuilder.AddAttribute(67, "Field", "username");
                        columnBuilder.AddAttribute(68, "HeaderText", "Username");
                        columnBuilder.AddAttribute(69, "Visible", true);
                        columnBuilder.AddAttribute(70, "Width", "60");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(71, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(72);
                        // The password field is bound but hidden, so it is not shown as a column.
                        columnBuilder.AddAttribute(73, "Field", "passwort");
                        columnBuilder.AddAttribute(74, "HeaderText", "Passwort");
                        columnBuilder.AddAttribute(75, "Visible", false);
                        columnBuilder.AddAttribute(76, "Width", "60");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(77, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(78);
                        columnBuilder.AddAttribute(79, "Field", "email");
                        columnBuilder.AddAttribute(80, "HeaderText", "Mail");
                        columnBuilder.AddAttribute(81, "Visible", true);
                        columnBuilder.AddAttribute(82, "Width", "60");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(83, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(84);
                        // Last-change timestamp, shown in the short date format; the save handler
                        // sets it on every edit.
                        columnBuilder.AddAttribute(85, "Field", "mutiert_am");
                        columnBuilder.AddAttribute(86, "HeaderText", "Mutiert");
                        columnBuilder.AddAttribute(87, "Visible", true);
                        columnBuilder.AddAttribute(88, "Format", "d");
                        columnBuilder.AddAttribute(89, "Type", Syncfusion.Blazor.Grids.ColumnType.Date);
                        columnBuilder.AddAttribute(90, "Width", "100");
                        columnBuilder.CloseComponent();
                        columnBuilder.AddMarkupContent(91, "\r\n                                ");
                        columnBuilder.OpenComponent<GridColumn>(92);
                        columnBuilder.AddAttribute(93, "Field", "aktiv");
                        columnBuilder.AddAttribute(94, "HeaderText", "Aktiv");
                        columnBuilder.AddAttribute(95, "Visible", true);
                        columnBuilder.AddAttribute(96, "Width", "60");
                        columnBuilder.AddAttribute(97, "DisplayAsCheckBox", true);
                        columnBuilder.CloseComponent();
                    }));
                    gridBuilder.CloseComponent();
                }));
                contentBuilder.CloseComponent();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
                contentBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs once before the first render, so both data sources exist when BuildRenderTree first
        /// reads them.
        /// </summary>
        protected override void OnInitialized()
        {
            // Loads every user in one call; the grid pages, sorts and filters this list in memory.
            this.users = UserController.GetAllData();
            usertypes = new List<usertypedata>();
            // The ids 0 and 1 must match the values stored in User.usertype, or the type column
            // cannot find a label.
            usertypes.Add(new usertypedata { usertype = 0, Typ = "Admin" });
            usertypes.Add(new usertypedata { usertype = 1, Typ = "User" });

        }
        /// <summary>
        /// Dispatches on the grid's request type; actions other than Save and Delete, such as
        /// paging or sorting, fall through to default and do nothing.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.User> Args)
        {

            switch (Args.RequestType)
            {
                // Save fires for both a new row and an edited row; Args.Action tells them apart.
                case Syncfusion.Blazor.Grids.Action.Save:
                    {
                        if (Args.Action == "add")
                        {
                            var user = Args.Data;

                        }
                        else
                        {
                            // Reads the stored id before saving so that the check below sees the
                            // value as it was before this save.
                            var originaluser = await sessionStorage.GetItemAsync<string>("UserID");
                            // Stamps the row with the server's local time before it is persisted,
                            // so the Mutiert column shows when it last changed.
                            Args.Data.mutiert_am = DateTime.Now;
                            // Passes the edited row object, with its new timestamp, to the
                            // controller.
                            UserController.savedata(Args.Data);
                            // When no id was stored yet, a fixed value is written so that later
                            // saves in this session find one.
                            if (originaluser == null)
                            {
                                await sessionStorage.SetItemAsync("UserID", "demo_user");
                            }
                        }
                        break;
                    }
                // Passes the row the grid is deleting to the controller.
                case Syncfusion.Blazor.Grids.Action.Delete:
                    UserController.DELETE(Args.Data);
                    break;
                default: break;
            }

        }
        /// <summary>
        /// Runs after every render, but does work only while the "UserID" key is still missing from
        /// session storage.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Session storage is read here and not in OnInitialized because it needs browser
            // interop, which is only sure to be available after a render.
            string userid = await sessionStorage.GetItemAsync<string>("UserID");
            if (userid == null)
            {
                // Waits for the authentication state so the current principal's claims can be
                // read.
                var authState = await authenticationStateTask;
                // Takes the value of the principal's first claim, whatever its type; with no
                // claims, userId is null.
                var userId = authState.User.Claims.FirstOrDefault()?.Value;
                var user = authState.User;
                // Authenticated users get their claim value stored; anonymous users get an empty
                // string, so the key exists and this lookup is not repeated on each render.
                if (user.Identity.IsAuthenticated)
                {
                    await sessionStorage.SetItemAsync("UserID", userId);
                }
                else
                {
                    await sessionStorage.SetItemAsync("UserID", "");
                }
            }
        }


    }
}
