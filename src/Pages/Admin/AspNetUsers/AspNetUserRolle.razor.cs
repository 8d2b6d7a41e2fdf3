/*
 * Admin page that lists every user with their role in a grid and lets an administrator do three
 * things: change a user's role by editing a grid row, set a new password for the selected user in
 * a modal dialog, and create a new user with one of three roles in a second dialog. OnInitialized
 * loads the grid rows and the role list from static controller methods. Toolbar clicks are routed
 * by button text to ShowDialog, which opens one dialog or the other. Both dialogs share the
 * password fields and ErrorMsg, and OnAfterRenderAsync keeps the current user's id in session
 * storage.
 */
#pragma warning disable BL0005
using BWPMModels;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.Extensions.DependencyInjection;
using Syncfusion.Pdf.Exporting;
using Microsoft.EntityFrameworkCore;
using Microsoft.JSInterop;
using System.Reflection.Metadata.Ecma335;
using Microsoft.VisualBasic;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Primitives;
using System.Net.Mail;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Identity;
using Syncfusion.Pdf.Exporting.XPS.Schema;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using System.IO;
using Syncfusion.Blazor.Navigations;
using System;
using System.Security.Cryptography;

namespace BlazorApp.Pages.Admin.AspNetUsers
{
    /// <summary>
    /// Only users in the Administrators role can reach this page.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Microsoft.AspNetCore.Components.Route("/Admin/AspNetUsers/AspNetUserRolleList")]
    public class AspNetUserRolle : ListBase
    {
        [Inject]
        private RoleManager<IdentityRole> _RoleManager { get; set; }
        /// <summary>
        /// Supplies the PasswordHasher that SavePasswort and SaveNewUser use to hash the typed
        /// password before the hash is written through the controllers.
        /// </summary>
        [Inject]
        private Microsoft.AspNetCore.Identity.UserManager<IdentityUser>? _UserManager { get; set; }

        public List<BWPMModels.AspNetUserRolle> Temp { get; set; }

        /// <summary>
        /// Holds the result of the e-mail lookup in SaveNewUser; a non-empty list means the address
        /// is already taken.
        /// </summary>
        public List<BWPMModels.AspNetUsers> TempUser { get; set; }
        /// <summary>
        /// Holds the roles whose name matches the chosen radio button; SaveNewUser takes the first
        /// one.
        /// </summary>
        public List<BWPMModels.AspNetRoles> TmpRolle { get; set; }
        /// <summary>
        /// Not read in the shown code; new role links are built as local AspNetUserRoles objects
        /// instead.
        /// </summary>
        public List<BWPMModels.AspNetUserRoles> TmpUserRoles { get; set; }

        /// <summary>
        /// Filled by the reference capture during rendering, so it is null until the grid has
        /// rendered once. The toolbar handler uses it to read the selection, and SaveNewUser uses
        /// it to refresh the grid.
        /// </summary>
        SfGrid<BWPMModels.AspNetUserRolle> Grid;
        /// <summary>
        /// IsVisible drives the password dialog and NewUserIsVisible drives the create dialog. Each
        /// is two-way bound through VisibleChanged, so they also follow the dialog's own close
        /// actions.
        /// </summary>
        bool IsVisible { get; set; } = false;
        bool NewUserIsVisible { get; set; } = false;
        /// <summary>
        /// Id of the row that was selected when the password dialog opened; SavePasswort uses it as
        /// the target user.
        /// </summary>
        string Gridid = "";

        /// <summary>
        /// newpassword and newpassword1 are bound in both dialogs. Text typed in one dialog is
        /// still present when the other opens, because ShowDialog and CloseDialog never clear these
        /// fields.
        /// </summary>
        string newpassword { get; set; } = "";
        string newusername { get; set; } = "";
        string newpassword1 { get; set; } = "";
        /// <summary>
        /// Shown in red in whichever dialog is open; ShowDialog resets it, and the save methods set
        /// it when validation fails.
        /// </summary>
        string ErrorMsg { get; set; } = "";
        /// <summary>
        /// Set from the selected row and shown in the header of the password dialog.
        /// </summary>
        string Username { get; set; } = "";
        /// <summary>
        /// Role name chosen with the radio buttons; it starts as Administrators and is passed to
        /// AspNetRolesController.GetByName.
        /// </summary>
        string stringChecked { get; set; } = "Administrators";

        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;

        /// <summary>
        /// The render tree is hand-built. Each sequence number must stay a unique, fixed literal
        /// for its position so that Blazor's diffing matches the same elements from one render to
        /// the next.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>BenutzerListe</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenComponent<SfGrid<BWPMModels.AspNetUserRolle>>(7);
            // The grid reads the GridData list. SaveNewUser replaces that list and then calls
            // Grid.Refresh so the new row appears.
            builder.AddAttribute(8, "DataSource", GridData);
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            builder.AddAttribute(11, "AllowFiltering", true);
            // Edit, Update and Cancel are built-in grid actions. The two German entries are
            // handled by ToolBarClickHandler, which matches on this exact text, so a renamed entry
            // here must also be renamed there.
            builder.AddAttribute(12, "Toolbar", new List<string>() { "Edit", "Update", "Cancel", "Passwort ändern", "Benutzer erstellen" });
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(14);
                grid.AddAttribute(15, "PageCount", 5);
                // Passing true shows the page-size dropdown with the grid's default sizes.
                grid.AddAttribute(16, "PageSizes", (object)true);
                grid.CloseComponent();

                grid.OpenComponent<GridEditSettings>(17);
                // Adding and deleting are off, so the only save the grid raises is an edit of an
                // existing row, which OnBeginHandler handles.
                grid.AddAttribute(18, "AllowAdding", false);
                grid.AddAttribute(19, "AllowDeleting", false);
                grid.AddAttribute(20, "AllowEditing", true);
                grid.AddAttribute(21, "Mode", EditMode.Normal);
                grid.CloseComponent();

                grid.OpenComponent<GridEvents<BWPMModels.AspNetUserRolle>>(22);
                // RowSelected, action begin/complete, toolbar and data-bound events are routed to
                // the handlers further down.
                grid.AddAttribute(23, "RowSelected", EventCallback.Factory.Create<RowSelectEventArgs<BWPMModels.AspNetUserRolle>>(this, GetSelectedRecords));
                grid.AddAttribute(24, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.AspNetUserRolle>>(this, OnBeginHandler));
                grid.AddAttribute(25, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.AspNetUserRolle>>(this, OnCompletedHandler));
                grid.AddAttribute(26, "OnToolbarClick", EventCallback.Factory.Create<ClickEventArgs>(this, ToolBarClickHandler));
                grid.AddAttribute(27, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<BWPMModels.AspNetUserRolle>>(this, RowDataBoundHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridSelectionSettings>(28);
                // With toggle on, clicking the selected row again deselects it; the password
                // button then finds no selection and does nothing.
                grid.AddAttribute(29, "EnableToggle", true);
                grid.AddAttribute(30, "Type", SelectionType.Single);
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(31);
                grid.AddAttribute(32, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(33);
                    // Id is the primary key, so the grid can identify the edited row;
                    // OnBeginHandler uses the same Id to find the row in GridData.
                    columns.AddAttribute(34, "Field", "Id");
                    columns.AddAttribute(35, "HeaderText", "Id");
                    columns.AddAttribute(36, "IsPrimaryKey", true);
                    columns.AddAttribute(37, "AllowAdding", false);
                    columns.AddAttribute(38, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(39);
                    columns.AddAttribute(40, "Field", "UserName");
                    columns.AddAttribute(41, "HeaderText", "Username");
                    columns.AddAttribute(42, "AllowEditing", false);
                    columns.AddAttribute(43, "Width", "100");
                    columns.AddAttribute(44, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(45);
                    columns.AddAttribute(46, "Field", "NormalizedUserName");
                    columns.AddAttribute(47, "HeaderText", "Normalizedusername");
                    columns.AddAttribute(48, "AllowEditing", false);
                    columns.AddAttribute(49, "Width", "100");
                    columns.AddAttribute(50, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(51);
                    columns.AddAttribute(52, "Field", "Email");
                    columns.AddAttribute(53, "HeaderText", "Email");
                    columns.AddAttribute(54, "Width", "100");
                    columns.AddAttribute(55, "AllowEditing", false);
                    columns.AddAttribute(56, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(57);
                    columns.AddAttribute(58, "Field", "NormalizedEmail");
                    columns.AddAttribute(59, "HeaderText", "Normalizedemail");
                    columns.AddAttribute(60, "Width", "100");
                    columns.AddAttribute(61, "AllowEditing", false);
                    columns.AddAttribute(62, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(63);
                    columns.AddAttribute(64, "Field", "EmailConfirmed");
                    columns.AddAttribute(65, "HeaderText", "Emailconfirmed");
                    columns.AddAttribute(66, "Width", "100");
                    columns.AddAttribute(67, "AllowEditing", false);
                    columns.AddAttribute(68, "Visible", true);
                    columns.AddAttribute(69, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(70);
                    columns.AddAttribute(71, "Field", "PasswordHash");
                    columns.AddAttribute(72, "HeaderText", "Passwordhash");
                    columns.AddAttribute(73, "Width", "100");
                    columns.AddAttribute(74, "AllowEditing", false);
                    columns.AddAttribute(75, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(76);
                    columns.AddAttribute(77, "Field", "SecurityStamp");
                    columns.AddAttribute(78, "HeaderText", "Securitystamp");
                    columns.AddAttribute(79, "Width", "100");
                    columns.AddAttribute(80, "AllowEditing", false);
                    columns.AddAttribute(81, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(82);
                    columns.AddAttribute(83, "Field", "ConcurrencyStamp");
                    columns.AddAttribute(84, "HeaderText", "Concurrencystamp");
                    columns.AddAttribute(85, "Width", "100");
                    columns.AddAttribute(86, "AllowEditing", false);
                    columns.AddAttribute(87, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(88);
                    columns.AddAttribute(89, "Field", "PhoneNumber");
                    columns.AddAttribute(90, "HeaderText", "Phonenumber");
                    columns.AddAttribute(91, "Width", "100");
                    columns.AddAttribute(92, "AllowEditing", false);
                    columns.AddAttribute(93, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(94);
                    columns.AddAttribute(95, "Field", "PhoneNumberConfirmed");
                    columns.AddAttribute(96, "HeaderText", "Phonenumberconfirmed");
                    columns.AddAttribute(97, "Width", "100");
                    columns.AddAttribute(98, "Visible", false);
                    columns.AddAttribute(99, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(100);
                    columns.AddAttribute(101, "Field", "TwoFactorEnabled");
                    columns.AddAttribute(102, "HeaderText", "Twofactorenabled");
                    columns.AddAttribute(103, "Width", "100");
                    columns.AddAttribute(104, "Visible", true);
                    columns.AddAttribute(105, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(106);
                    columns.AddAttribute(107, "Field", "LockoutEnabled");
                    columns.AddAttribute(108, "HeaderText", "Lockoutenabled");
                    columns.AddAttribute(109, "Width", "100");
                    columns.AddAttribute(110, "Visible", true);
                    columns.AddAttribute(111, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(112);
                    columns.AddAttribute(113, "Field", "AccessFailedCount");
                    columns.AddAttribute(114, "HeaderText", "Accessfailedcount");
                    columns.AddAttribute(115, "Width", "100");
                    columns.AddAttribute(116, "Visible", false);
                    columns.CloseComponent();

                    // The RoleId column itself is hidden. Of the columns that are editable, RoleId
                    // is the only value that OnBeginHandler writes back.
                    columns.OpenComponent<GridColumn>(117);
                    columns.AddAttribute(118, "Field", "RoleId");
                    columns.AddAttribute(119, "HeaderText", "Roleid");
                    columns.AddAttribute(120, "Width", "100");
                    columns.AddAttribute(121, "Visible", false);
                    columns.AddAttribute(122, "ChildContent", (RenderFragment)(column =>
                    {
                        // Shows the role name instead of its id by matching the row's RoleId
                        // against Id in AspNetRoles and displaying Name. AspNetRoles must
                        // therefore be loaded before the first render.
                        column.OpenComponent<GridForeignColumn<BWPMModels.AspNetRoles>>(123);
                        column.AddAttribute(124, "Field", "RoleId");
                        column.AddAttribute(125, "HeaderText", "Rolle");
                        column.AddAttribute(126, "ForeignKeyValue", "Name");
                        column.AddAttribute(127, "ForeignKeyField", "Id");
                        column.AddAttribute(128, "ForeignDataSource", AspNetRoles);
                        column.AddAttribute(129, "Width", "150");
                        column.CloseComponent();
                    }));
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Stores the grid instance in Grid each time the grid renders.
            builder.AddComponentReferenceCapture(130, reference => Grid = (SfGrid<BWPMModels.AspNetUserRolle>)reference);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Password dialog: modal, visible while IsVisible is true.
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(131);
            builder.AddAttribute(132, "Width", "400px");
            builder.AddAttribute(133, "IsModal", true);
            builder.AddAttribute(134, "Visible", IsVisible);
            builder.AddAttribute(135, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => IsVisible = value));
            builder.AddAttribute(136, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(137);
                // Clicking outside the dialog calls OnOverlayclick, which hides both dialogs.
                dialog.AddAttribute(138, "OnOverlayClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOverlayclick));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(139);
                dialog.AddAttribute(140, "Header", (RenderFragment)(header =>
                {
                    header.AddMarkupContent(141, "Passwort-Änderung für ");
                    header.AddContent(142, Username);
                }));
                dialog.AddAttribute(143, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(144, "label");
                    content.AddAttribute(145, "style", "color:red");
                    // Validation messages from SavePasswort appear here, and the dialog stays open
                    // while a message is shown.
                    content.AddContent(146, ErrorMsg);
                    content.CloseElement();

                    content.OpenElement(147, "label");
                    content.AddMarkupContent(148, "\r\n                Neues Passwort:\r\n                ");
                    content.OpenElement(149, "input");
                    content.AddAttribute(150, "type", "password");
                    content.AddAttribute(151, "id", "password");
                    content.AddAttribute(152, "name", "Required");
                    content.AddAttribute(153, "class", "e-input");
                    content.AddAttribute(154, "value", BindConverter.FormatValue(newpassword));
                    // The binder writes the input into newpassword on the change event, which
                    // fires when the field loses focus, not on every keystroke.
                    content.AddAttribute(155, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newpassword = value, newpassword));
                    // Tells the renderer that the onchange handler updates the value attribute, so
                    // the DOM value stays in step with the field.
                    content.SetUpdatesAttributeName("value");
                    content.CloseElement();
                    content.AddMarkupContent(156, "\r\n                Passwort-Bestätigung\r\n                ");
                    content.OpenElement(157, "input");
                    content.AddAttribute(158, "type", "password");
                    content.AddAttribute(159, "id", "password1");
                    content.AddAttribute(160, "name", "Required");
                    content.AddAttribute(161, "class", "e-input");
                    content.AddAttribute(162, "value", BindConverter.FormatValue(newpassword1));
                    content.AddAttribute(163, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newpassword1 = value, newpassword1));
                    content.SetUpdatesAttributeName("value");
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(164);
                dialog.AddAttribute(165, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(166);
                    buttons.AddAttribute(167, "Content", "OK");
                    buttons.AddAttribute(168, "IsPrimary", true);
                    // OK runs SavePasswort; Abbruch runs CloseDialog.
                    buttons.AddAttribute(169, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SavePasswort));
                    buttons.CloseComponent();

                    buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(170);
                    buttons.AddAttribute(171, "Content", "Abbruch");
                    buttons.AddAttribute(172, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();

            // Create-user dialog: modal, visible while NewUserIsVisible is true. It shares the
            // overlay handler and the password fields with the password dialog.
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(173);
            builder.AddAttribute(174, "Width", "400px");
            builder.AddAttribute(175, "IsModal", true);
            builder.AddAttribute(176, "Visible", NewUserIsVisible);
            builder.AddAttribute(177, "VisibleChanged", EventCallback.Factory.Create<bool>(this, (bool value) => NewUserIsVisible = value));
            builder.AddAttribute(178, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(179);
                dialog.AddAttribute(180, "OnOverlayClick", EventCallback.Factory.Create<MouseEventArgs>(this, OnOverlayclick));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(181);
                dialog.AddAttribute(182, "Header", (RenderFragment)(header =>
                {
                    header.AddContent(183, "Neuer Benutzer erstellen");
                }));
                dialog.AddAttribute(184, "Content", (RenderFragment)(content =>
                {
                    content.OpenElement(185, "label");
                    content.AddAttribute(186, "style", "color:red");
                    content.AddContent(187, ErrorMsg);
                    content.CloseElement();
                    content.AddMarkupContent(188, "<br>\r\n            ");

                    // The three radio buttons share the group name "options" and bind to
                    // stringChecked. Each Value is looked up as a role name by SaveNewUser, so it
                    // must match an existing role's Name exactly.
                    content.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<string>>(189);
                    content.AddAttribute(190, "Label", "Administrator");
                    content.AddAttribute(191, "Name", "options");
                    content.AddAttribute(192, "Value", "Administrators");
                    content.AddAttribute(193, "Checked", stringChecked);
                    content.AddAttribute(194, "CheckedChanged", EventCallback.Factory.Create<string>(this, (string value) => stringChecked = value));
                    content.AddAttribute(195, "CheckedExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => stringChecked));
                    content.CloseComponent();
                    content.AddMarkupContent(196, "&nbsp;\r\n            ");

                    content.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<string>>(197);
                    content.AddAttribute(198, "Label", "Firma");
                    content.AddAttribute(199, "Name", "options");
                    content.AddAttribute(200, "Value", "Firma");
                    content.AddAttribute(201, "Checked", stringChecked);
                    content.AddAttribute(202, "CheckedChanged", EventCallback.Factory.Create<string>(this, (string value) => stringChecked = value));
                    content.AddAttribute(203, "CheckedExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => stringChecked));
                    content.CloseComponent();
                    content.AddMarkupContent(204, "&nbsp;\r\n            ");

                    content.OpenComponent<Syncfusion.Blazor.Buttons.SfRadioButton<string>>(205);
                    content.AddAttribute(206, "Label", "Lehrer");
                    content.AddAttribute(207, "Name", "options");
                    content.AddAttribute(208, "Value", "Lehrer");
                    content.AddAttribute(209, "Checked", stringChecked);
                    content.AddAttribute(210, "CheckedChanged", EventCallback.Factory.Create<string>(this, (string value) => stringChecked = value));
                    content.AddAttribute(211, "CheckedExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => stringChecked));
                    content.CloseComponent();

                    content.OpenElement(212, "br");
                    content.CloseElement();
                    content.OpenElement(213, "br");
                    content.CloseElement();

                    content.OpenElement(214, "label");
                    // The user name is an e-mail address; SaveNewUser checks it with IsValidEmail
                    // and also stores it as Email.
                    content.AddMarkupContent(215, "\r\n                E-Mail (Benutzername):\r\n                ");
                    content.OpenElement(216, "input");
                    content.AddAttribute(217, "type", "email");
                    content.AddAttribute(218, "id", "username");
                    content.AddAttribute(219, "name", "Required");
                    content.AddAttribute(220, "class", "e-input");
                    content.AddAttribute(221, "value", BindConverter.FormatValue(newusername));
                    content.AddAttribute(222, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newusername = value, newusername));
                    content.SetUpdatesAttributeName("value");
                    content.CloseElement();
                    content.AddMarkupContent(223, "\r\n                Passwort\r\n                ");
                    content.OpenElement(224, "input");
                    content.AddAttribute(225, "type", "password");
                    content.AddAttribute(226, "id", "password");
                    content.AddAttribute(227, "name", "Required");
                    content.AddAttribute(228, "class", "e-input");
                    content.AddAttribute(229, "value", BindConverter.FormatValue(newpassword));
                    content.AddAttribute(230, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newpassword = value, newpassword));
                    content.SetUpdatesAttributeName("value");
                    content.CloseElement();
                    content.AddMarkupContent(231, "\r\n                Passwort-Bestätigung\r\n                ");
                    content.OpenElement(232, "input");
                    content.AddAttribute(233, "type", "password");
                    content.AddAttribute(234, "id", "password1");
                    content.AddAttribute(235, "name", "Required");
                    content.AddAttribute(236, "class", "e-input");
                    content.AddAttribute(237, "value", BindConverter.FormatValue(newpassword1));
                    content.AddAttribute(238, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => newpassword1 = value, newpassword1));
                    content.SetUpdatesAttributeName("value");
                    content.CloseElement();
                    content.CloseElement();
                }));
                dialog.CloseComponent();

                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(239);
                dialog.AddAttribute(240, "ChildContent", (RenderFragment)(buttons =>
                {
                    buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(241);
                    buttons.AddAttribute(242, "Content", "OK");
                    buttons.AddAttribute(243, "IsPrimary", true);
                    // OK runs SaveNewUser; Abbruch runs CloseDialog.
                    buttons.AddAttribute(244, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveNewUser));
                    buttons.CloseComponent();

                    buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(245);
                    buttons.AddAttribute(246, "Content", "Abbruch");
                    buttons.AddAttribute(247, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseDialog));
                    buttons.CloseComponent();
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Hides both dialogs whichever one is open; typed values and ErrorMsg stay as they are.
        /// </summary>
        private void OnOverlayclick(MouseEventArgs arg)
        {
            IsVisible = false;
            NewUserIsVisible = false;
        }
        /// <summary>
        /// Clears ErrorMsg from an earlier attempt, then opens dialog 1 (password) or dialog 2 (new
        /// user). Any other number only clears the message.
        /// </summary>
        private void ShowDialog(int dialognr)
        {
            ErrorMsg = "";
            switch (dialognr)
            {
                case 1:
                    IsVisible = true;
                    break;
                case 2:
                    NewUserIsVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Hides both dialogs but keeps the typed user name and passwords, so they reappear the
        /// next time a dialog opens.
        /// </summary>
        private void CloseDialog()
        {
            this.IsVisible = false;
            this.NewUserIsVisible = false;
        }
        /// <summary>
        /// Checks the two passwords in order: first that they match, then that the first is not
        /// blank. For example "abc" against "abd" reports a mismatch, while "  " against "  "
        /// passes the match check and then fails the blank check. On success it hashes newpassword,
        /// sends the user Id and the hash to PUTPassword, and hides the dialog. On failure the
        /// dialog stays open with the message.
        /// </summary>
        private void SavePasswort()
        {
            if (newpassword != newpassword1)
            {
                ErrorMsg = "Passworte stimmen nicht überein.";
            }
            else if (newpassword.Trim() == "")
            {
                ErrorMsg = "Passwort fehlt.";
            }
            else
            {
                // The hasher receives an IdentityUser that carries only the Id of the selected
                // row.
                IdentityUser user = new IdentityUser();
                user.Id = this.Gridid;
                var userr = _UserManager.FindByIdAsync(this.Gridid);
                var passwordHash = this._UserManager.PasswordHasher.HashPassword(user, this.newpassword);
                // Only Id and PasswordHash are set on this object before it is handed to
                // PUTPassword.
                BWPMModels.AspNetUsers aspNetUser = new BWPMModels.AspNetUsers();
                aspNetUser.Id = Gridid;
                aspNetUser.PasswordHash = passwordHash;
                BlazorApp.Controller.AspNetUserRolleController.PUTPassword(aspNetUser);
                this.IsVisible = false;
            }

        }
        /// <summary>
        /// Validation runs in this order: blank user name, both passwords blank, passwords differ,
        /// invalid e-mail, existing user. Each failure sets ErrorMsg and stops. For example a first
        /// password "" and a second password "x" passes the both-blank check, because only one is
        /// blank, and then fails as a mismatch.
        /// </summary>
        private void SaveNewUser()
        {
            ErrorMsg = "";
            if (newusername.Trim() == "")
            {
                ErrorMsg = "Benutzername fehlt.";
            }
            else if (newpassword.Trim() == "" && newpassword1.Trim() == "")
            {
                ErrorMsg = "Passwort fehlt.";
            }
            else if (newpassword != newpassword1)
            {
                ErrorMsg = "Passworte stimmen nicht überein";
            }
            else
            {
                Helper.Utils utils = new Helper.Utils();

                if (!utils.IsValidEmail(newusername))
                {
                    ErrorMsg = "Benutzername ist ungültig (E-Mail Adresse)";
                    return;
                }

                // The address is looked up as typed; any returned row counts as a duplicate and
                // stops creation.
                TempUser = BlazorApp.Controller.AspNetUsersController.GetByEMail(newusername);
                if (TempUser.Count != 0)
                {
                    ErrorMsg = "Benutzer bereits vorhanden.";
                    return;
                }

                // Builds the complete user row by hand. The normalized name and normalized e-mail
                // are the address upper-cased with ToUpper, which follows the current culture.
                var user = new BWPMModels.AspNetUsers();
                user.UserName = newusername;
                user.NormalizedUserName = newusername.ToUpper();
                user.NormalizedEmail = newusername.ToUpper();
                user.Email = newusername;
                user.EmailConfirmed = true;
                // This single Guid becomes the new row's Id, the Id seen by the password hasher,
                // and the UserId of the role link, so all three refer to the same user.
                Guid gid = Guid.NewGuid();
                user.Id = gid.ToString();

                var user1 = new IdentityUser();
                user1.Id = gid.ToString();

                var passwordHash = this._UserManager.PasswordHasher.HashPassword(user1, this.newpassword);
                user.PasswordHash = passwordHash;

                // Fresh, separate Guids are used for the security stamp and the concurrency stamp.
                user.SecurityStamp = Guid.NewGuid().ToString();
                user.ConcurrencyStamp = Guid.NewGuid().ToString();
                user.PhoneNumber = "";
                user.PhoneNumberConfirmed = false;
                user.TwoFactorEnabled = false;
                user.LockoutEnabled = true;
                user.AccessFailedCount = 0;

                // The user row is posted before the role link that carries its Id.
                BlazorApp.Controller.AspNetUsersController.POST(user);

                TmpRolle = BlazorApp.Controller.AspNetRolesController.GetByName(stringChecked);
                // First throws if GetByName returns no role, so every radio-button Value must
                // exist as a role name.
                BWPMModels.AspNetRoles roll = TmpRolle.First();
                BWPMModels.AspNetUserRoles rolle = new BWPMModels.AspNetUserRoles();
                rolle.UserId = gid.ToString();
                rolle.RoleId = roll.Id;

                BlazorApp.Controller.AspNetUserRolesController.POST(rolle);

                this.NewUserIsVisible = false;
                // Reloads all rows and refreshes the grid so the new user is listed with its role.
                GridData = BlazorApp.Controller.AspNetUserRolleController.GetAllData();
                Grid.Refresh();
            }

        }

        /// <summary>
        /// Matches on the clicked button's text. For "Passwort ändern" it reads the current
        /// selection and stores the row's user name and Id before opening dialog 1, so the header
        /// and the save target are the same user. With nothing selected, nothing happens.
        /// </summary>
        public async Task ToolBarClickHandler(ClickEventArgs args)
        {

            if (args.Item.Text == "Passwort ändern")
            {
                List<BWPMModels.AspNetUserRolle> temp = await Grid.GetSelectedRecords();

                if (temp != null && temp.Count > 0)
                {
                    this.Username = temp[0].UserName;
                    this.Gridid = temp[0].Id;
                    this.ShowDialog(1);
                }
            }
            // "Benutzer erstellen" needs no selection and opens dialog 2 straight away.
            if (args.Item.Text == "Benutzer erstellen")
            {
                this.ShowDialog(2);
            }
        }

        /// <summary>
        /// Wired to RowSelected but empty; the selection is read only when the toolbar button is
        /// clicked.
        /// </summary>
        public async Task GetSelectedRecords(RowSelectEventArgs<BWPMModels.AspNetUserRolle> args)
        {
        }

        /// <summary>
        /// Rows shown in the grid. They are loaded in OnInitialized and reloaded after a user is
        /// created; OnBeginHandler also searches them.
        /// </summary>
        public List<BWPMModels.AspNetUserRolle> GridData { get; set; }
        public List<BWPMModels.AspNetUserRolle> AspNetUserRolles { get; set; }
        /// <summary>
        /// Role list used as the foreign data source that turns RoleId into a role name.
        /// </summary>
        public List<BWPMModels.AspNetRoles> AspNetRoles { get; set; }


        public static int? pkey { get; set; } = null;

        public bool InitialRender { get; set; } = false;

        /// <summary>
        /// Loads both lists synchronously before the first render, so the grid and the role column
        /// have data when they first appear.
        /// </summary>
        protected override void OnInitialized()
        {


            GridData = BlazorApp.Controller.AspNetUserRolleController.GetAllData();

            //Foreign Keys
            AspNetRoles = BlazorApp.Controller.AspNetRolesController.GetAllData();
        }


        string userid = "";
        [Inject] protected ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Runs after every render, since firstRender is not checked. If session storage has no
        /// "UserID", it writes the value of the principal's first claim; once a value is stored,
        /// later renders only read it.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            userid = await sessionStorage.GetItemAsync<string>("UserID");

            if (userid == null)
            {
                var authState = await authenticationStateTask;
                // Takes the first claim in the principal's list, whatever its type; the result is
                // null when there are no claims.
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
        /// <summary>
        /// Starts true and is set false by the first RowDataBoundHandler call.
        /// </summary>
        public bool Initial { get; set; } = true;

        /// <summary>
        /// Runs before the grid applies a save. For an edit it builds a role link from the edited
        /// RoleId and the row Id, and it passes as the second argument the RoleId that GridData
        /// holds for the row with the same Id. First throws if GridData has no row with that Id.
        /// The "Add" branch is empty and unreachable here, since adding is disabled.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<BWPMModels.AspNetUserRolle> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                }
                else
                {

                    BWPMModels.AspNetUserRoles rolle = new BWPMModels.AspNetUserRoles();
                    rolle.RoleId = Args.Data.RoleId;
                    rolle.UserId = Args.Data.Id;

                    BlazorApp.Controller.AspNetUserRolesController.PUT(rolle, GridData.First(u => u.Id == Args.Data.Id).RoleId);

                }
            }
        }
        /// <summary>
        /// Save completion takes no further action; unlike user creation, GridData is not reloaded
        /// after an edit.
        /// </summary>
        public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.AspNetUserRolle> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {


            }
        }

        /// <summary>
        /// On the first data-bound event it sets Initial to false; every later call returns at
        /// once, so the method has no effect after the first bind.
        /// </summary>
        public async void RowDataBoundHandler(BeforeDataBoundArgs<BWPMModels.AspNetUserRolle> args)
        {
            if (Initial == false)
            {
                return;

            }

            Initial = false;
        }
    }

}
