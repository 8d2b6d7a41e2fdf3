/*
 * Lets a signed-in teacher pick one of their classes, keep the students in that class, and record
 * each student's ranked job wishes (SchuelerBeruf rows). OnInitializedAsync works out the teacher,
 * loads the teacher's classes and selects the first one. Update_Schueler_Klasse then loads that
 * class's students and selects one through SchuelerSelected, which fills the edit form, reloads
 * the wishes grid and rebuilds the hint texts. The render tree, the event handlers and the
 * controller calls share their state through the component's fields: KlasseID, SchuelerID,
 * BerufID, _schueler, GridData and the captured Grid. The one modal dialog serves both as the
 * delete confirmation and as the "data incomplete" notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.JSInterop;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Blazored.SessionStorage;
using Radzen;
using BWPMModels;
using BlazorApp.Helper;
using System.Threading.Tasks;

using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Microsoft.AspNetCore.Authentication;
using MouseEventArgs = Microsoft.AspNetCore.Components.Web.MouseEventArgs;

namespace BlazorApp.Pages.Teacher
{
    /// <summary>
    /// Authorization is required. The plain route makes OnInitializedAsync find the teacher from
    /// session storage or the user's claims. The route with an int segment names the teacher
    /// directly through paramtid.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/Teacher/TeacherStudent")]
    [Route("/Teacher/TeacherStudent/{paramtid:int}")]

    public class TeacherStudent : Admin.ListBase
    {
        /// <summary>
        /// Filled from the second route. It stays 0 on the plain route, and 0 is the value
        /// OnInitializedAsync tests to choose the fallback lookup.
        /// </summary>
        [Parameter] public int paramtid { get; set; }

        [Inject] private NavigationManager NavManager { get; set; }
        [Inject] private IJSRuntime jsRuntime { get; set; }
        [Inject] ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Passed to the JavaScript function SetFocusToElement after NewClick creates a student.
        /// </summary>
        protected ElementReference ToFocus;

        /// <summary>
        /// The teacher id is kept as a string. OnInitializedAsync converts it with Convert.ToInt32
        /// to load the classes, so it must hold digits by then.
        /// </summary>
        public string lehrerID = "";

        public bool InitialRender { get; set; }
        public List<Lehrer> Lehrerdaten { get; set; }
        private Lehrer _lehrer { get; set; } = new Lehrer();

        /// <summary>
        /// Hand-written render tree. Each sequence number must stay unique and fixed for its
        /// position so the diffing can match frames between renders, so new elements need numbers
        /// that no other frame uses. The layout is a narrow column (class filter and student list)
        /// beside a wide column (student form, then job list and wishes grid), followed by a
        /// stylesheet and the shared dialog.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "container-fluid");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card");
            builder.AddMarkupContent(4, "<h6 class=\"card-header card-header2\">Schüler / Berufswunsch</h6>");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "card-body");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "row");

            // Klassenauswahl und Schülerliste
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "col-md-2");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card");
            builder.AddMarkupContent(13, "<h6 class=\"card-header\">Klasse</h6>");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "card-body");
            // Class filter. Its items are iKlasse objects with string ids, which is why KlasseID
            // is a string. Choosing a class reloads the students through OnChange. Clearing it
            // passes null, which OnChange turns into "0".
            builder.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(16);
            builder.AddAttribute(17, "AllowClear", true);
            builder.AddAttribute(18, "Data", intKlasse);
            builder.AddAttribute(19, "Change", EventCallback.Factory.Create<object>(this, args => OnChange(args, "DropDown")));
            builder.AddAttribute(20, "TextProperty", "bezeichnung");
            builder.AddAttribute(21, "ValueProperty", "id");
            builder.AddAttribute(22, "Value", KlasseID);
            builder.AddAttribute(23, "ValueChanged", EventCallback.Factory.Create<string>(this, value => KlasseID = value));
            builder.AddAttribute(24, "ValueExpression", (Expression<Func<string>>)(() => KlasseID));
            builder.CloseComponent();
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "panel panel-default");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "panel-body");
            // klassehinweiscolor is set by pruefung_klasse: red when not every student is entered
            // yet, green when all are.
            builder.AddAttribute(29, "style", "color:" + klassehinweiscolor);
            // Rendered as raw markup, so the <br /> tags that pruefung_klasse may add show as line
            // breaks, while its "\r\n" only counts as whitespace.
            builder.AddContent(30, (MarkupString)klassehinweis);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(31, "<br>");
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "card");
            builder.AddMarkupContent(34, "<h6 class=\"card-header\">Schüler</h6>");
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "card-body");
            // Student list keyed by the int id of each Schuelerlist entry. A change runs
            // SchuelerChange, which loads the student whose id is now in SchuelerID.
            builder.OpenComponent<Radzen.Blazor.RadzenListBox<int>>(37);
            builder.AddAttribute(38, "Data", schuelerliste);
            builder.AddAttribute(39, "TextProperty", "bezeichnung");
            builder.AddAttribute(40, "ValueProperty", "id");
            builder.AddAttribute(41, "Style", "height:350px");
            builder.AddAttribute(42, "Change", EventCallback.Factory.Create<object>(this, args => SchuelerChange(args, "schuelerlist")));
            builder.AddAttribute(43, "Value", SchuelerID);
            builder.AddAttribute(44, "ValueChanged", EventCallback.Factory.Create<int>(this, value => SchuelerID = value));
            builder.AddAttribute(45, "ValueExpression", (Expression<Func<int>>)(() => SchuelerID));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Schülerdaten
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "col-md-10");
            builder.OpenElement(48, "div");
            builder.AddAttribute(49, "class", "card");
            builder.AddMarkupContent(50, "<h6 class=\"card-header\">Schüler</h6>");
            builder.OpenElement(51, "div");
            builder.AddAttribute(52, "class", "card-body");
            builder.OpenElement(53, "div");
            builder.AddAttribute(54, "class", "row");
            // Creates and stores a placeholder student right away through NewClick. No dialog or
            // form opens first.
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(55);
            builder.AddAttribute(56, "IsPrimary", true);
            builder.AddAttribute(57, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, NewClick));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(59, "Neuer Schüler")));
            builder.CloseComponent();
            builder.AddMarkupContent(60, "&nbsp;");
            builder.CloseElement();
            builder.AddMarkupContent(61, "<hr>");
            // The form edits _schueler directly. Its submit path calls Submit, while the
            // "Änderungen speichern" button below sits outside the form and saves through
            // SaveClick instead.
            builder.OpenComponent<EditForm>(62);
            builder.AddAttribute(63, "Model", _schueler);
            builder.AddAttribute(64, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Submit));
            builder.AddAttribute(65, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, InvalidSubmit));
            builder.AddAttribute(66, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // Hidden input that mirrors _schueler.ID. The binder writes a changed value back
                // into the model. SetUpdatesAttributeName tells the renderer that the browser
                // updates "value" itself, so the next diff does not overwrite it.
                form.OpenElement(67, "input");
                form.AddAttribute(68, "type", "hidden");
                form.AddAttribute(69, "id", "hiddenschuelerid");
                form.AddAttribute(70, "name", "hiddenschuelerid");
                form.AddAttribute(71, "value", BindConverter.FormatValue(_schueler.ID));
                form.AddAttribute(72, "onchange", EventCallback.Factory.CreateBinder(this, value => _schueler.ID = value, _schueler.ID));
                form.SetUpdatesAttributeName("value");
                form.CloseElement();

                form.OpenElement(73, "div");
                form.AddAttribute(74, "class", "row");
                form.AddMarkupContent(75, "<div class=\"col-md-1\">Name</div>");
                form.OpenElement(76, "div");
                form.AddAttribute(77, "class", "col-md-3");
                form.OpenComponent<InputText>(78);
                form.AddAttribute(79, "id", "Name");
                form.AddAttribute(80, "class", "form-control");
                form.AddAttribute(81, "placeholder", "Nachname");
                // FieldDisabled stays true until a student is loaded by SchuelerSelected or
                // NewClick, so nothing can be typed before a record exists.
                form.AddAttribute(82, "disabled", FieldDisabled);
                form.AddAttribute(83, "Value", _schueler.name);
                form.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.name = value));
                form.AddAttribute(85, "ValueExpression", (Expression<Func<string>>)(() => _schueler.name));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(86);
                form.AddAttribute(87, "For", (Expression<Func<string>>)(() => _schueler.name));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(88, "<div class=\"col-md-1\">Vorname</div>");
                form.OpenElement(89, "div");
                form.AddAttribute(90, "class", "col-md-3");
                form.OpenComponent<InputText>(91);
                form.AddAttribute(92, "id", "Vorname");
                form.AddAttribute(93, "class", "form-control");
                form.AddAttribute(94, "placeholder", "Vorname");
                form.AddAttribute(95, "disabled", FieldDisabled);
                form.AddAttribute(96, "Value", _schueler.vorname);
                form.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.vorname = value));
                form.AddAttribute(98, "ValueExpression", (Expression<Func<string>>)(() => _schueler.vorname));
                form.CloseComponent();
                form.OpenComponent<ValidationMessage<string>>(99);
                form.AddAttribute(100, "For", (Expression<Func<string>>)(() => _schueler.vorname));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(101, "<div class=\"col-md-1\">Bemerkung</div>");
                form.OpenElement(102, "div");
                form.AddAttribute(103, "class", "col-md-3");
                form.OpenComponent<InputText>(104);
                form.AddAttribute(105, "id", "Bemerkung");
                form.AddAttribute(106, "class", "form-control");
                form.AddAttribute(107, "placeholder", "Bemerkung");
                form.AddAttribute(108, "disabled", FieldDisabled);
                form.AddAttribute(109, "Value", _schueler.bemerkung);
                form.AddAttribute(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _schueler.bemerkung = value));
                form.AddAttribute(111, "ValueExpression", (Expression<Func<string>>)(() => _schueler.bemerkung));
                form.CloseComponent();
                form.CloseElement();
                form.CloseElement();

                form.OpenElement(112, "div");
                form.AddAttribute(113, "class", "row");
                form.AddMarkupContent(114, "<div class=\"col-md-1\">Klasse</div>");
                form.OpenElement(115, "div");
                form.AddAttribute(116, "class", "col-md-3");
                // The student's own class, kept apart from the filter. It is filled from the same
                // iKlasse objects as the filter, and SaveClick writes its value into klasseID,
                // which moves the student to another class.
                form.OpenComponent<Radzen.Blazor.RadzenDropDown<string>>(117);
                form.AddAttribute(118, "AllowClear", true);
                form.AddAttribute(119, "Data", Schuelerklasse);
                form.AddAttribute(120, "TextProperty", "bezeichnung");
                form.AddAttribute(121, "ValueProperty", "id");
                form.AddAttribute(122, "Value", SchuelerklasseID);
                form.AddAttribute(123, "ValueChanged", EventCallback.Factory.Create<string>(this, value => SchuelerklasseID = value));
                form.AddAttribute(124, "ValueExpression", (Expression<Func<string>>)(() => SchuelerklasseID));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(125, "<div class=\"col-md-1\">Typ</div>");
                form.OpenElement(126, "div");
                form.AddAttribute(127, "class", "col-md-3");
                // Class-type picker. Its field settings map Value to Klassentyp.ID and Text to
                // bezeichnung, and its string value goes to KlasseTypID. It is enabled together
                // with the text fields through DropDownEnabled.
                form.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, Klassentyp>>(128);
                form.AddAttribute(129, "Placeholder", "Klassentyp");
                form.AddAttribute(130, "DataSource", klassentyp);
                form.AddAttribute(131, "Enabled", DropDownEnabled);
                form.AddAttribute(132, "Value", KlasseTypID);
                form.AddAttribute(133, "ValueChanged", EventCallback.Factory.Create<string>(this, value => KlasseTypID = value));
                form.AddAttribute(134, "ValueExpression", (Expression<Func<string>>)(() => KlasseTypID));
                form.AddAttribute(135, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(136);
                    fields.AddAttribute(137, "Value", "ID");
                    fields.AddAttribute(138, "Text", "bezeichnung");
                    fields.CloseComponent();
                }));
                form.CloseComponent();
                form.CloseElement();
                form.AddMarkupContent(139, "<div class=\"col-md-1\"></div><div class=\"col-md-3\"></div>");
                form.CloseElement();
                form.AddMarkupContent(140, "<br>");
            }));
            builder.CloseComponent();
            builder.OpenElement(141, "div");
            builder.AddAttribute(142, "class", "row");
            // Save and delete are disabled by the same FieldDisabled flag as the inputs, so both
            // only act once _schueler holds a loaded student.
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(143);
            builder.AddAttribute(144, "Disabled", FieldDisabled);
            builder.AddAttribute(145, "IsPrimary", true);
            builder.AddAttribute(146, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveClick));
            builder.AddAttribute(147, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(148, "Änderungen speichern")));
            builder.CloseComponent();
            builder.AddMarkupContent(149, "&nbsp;");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(150);
            builder.AddAttribute(151, "Disabled", FieldDisabled);
            builder.AddAttribute(152, "IsPrimary", true);
            builder.AddAttribute(153, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteClick));
            builder.AddAttribute(154, "ChildContent", (RenderFragment)(content => content.AddMarkupContent(155, "Schüler löschen")));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Berufe und Berufswünsche
            builder.OpenElement(156, "div");
            builder.AddAttribute(157, "class", "card");
            builder.AddMarkupContent(158, "<h6 class=\"card-header\">Berufe / Berfufswünsche</h6>");
            builder.OpenElement(159, "div");
            builder.AddAttribute(160, "class", "card-body");
            builder.OpenElement(161, "div");
            builder.AddAttribute(162, "class", "row");
            builder.OpenElement(163, "div");
            builder.AddAttribute(164, "class", "col-md-4");
            // The double-click handler sits on the whole column div, so a double-click on a list
            // entry (or anywhere in the column) adds the currently selected BerufID as a wish.
            builder.AddAttribute(165, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, DoubleClick));
            // ValueProperty is "ID" here but "id" on the student list. Each string must match the
            // property name of its own item type (Beruf and Schuelerlist).
            builder.OpenComponent<Radzen.Blazor.RadzenListBox<int>>(166);
            builder.AddAttribute(167, "Data", berufe);
            builder.AddAttribute(168, "TextProperty", "bezeichnung");
            builder.AddAttribute(169, "ValueProperty", "ID");
            builder.AddAttribute(170, "Style", "height:350px");
            builder.AddAttribute(171, "Value", BerufID);
            builder.AddAttribute(172, "ValueChanged", EventCallback.Factory.Create<int>(this, value => BerufID = value));
            builder.AddAttribute(173, "ValueExpression", (Expression<Func<int>>)(() => BerufID));
            builder.CloseComponent();
            builder.AddMarkupContent(174, "<br>");
            // Same path as the double-click: InsertBeruf checks that a student and a job are
            // selected and then appends the job as the lowest-ranked wish.
            builder.OpenComponent<Radzen.Blazor.RadzenButton>(175);
            builder.AddAttribute(176, "style", "margin: 0 1rem 1rem 0");
            builder.AddAttribute(177, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, args => InsertBeruf()));
            builder.AddAttribute(178, "Text", "Beruf zuordnen");
            builder.AddAttribute(179, "ButtonStyle", Radzen.ButtonStyle.Secondary);
            builder.CloseComponent();
            builder.CloseElement();
            builder.OpenElement(180, "div");
            builder.AddAttribute(181, "class", "col-md-8");
            // Wishes of the current student. GridData is replaced by update_griddata. Edits and
            // deletes are saved in OnBeginHandler, dragging a row reorders priorities through
            // RowDropHandler, and the two custom context-menu entries shift one priority.
            builder.OpenComponent<SfGrid<SchuelerBeruf>>(182);
            builder.AddAttribute(183, "ID", "Grid3");
            builder.AddAttribute(184, "DataSource", GridData);
            builder.AddAttribute(185, "AllowPaging", true);
            builder.AddAttribute(186, "AllowSorting", false);
            builder.AddAttribute(187, "AllowRowDragAndDrop", true);
            builder.AddAttribute(188, "Toolbar", new List<string>() { "Edit", "Delete" });
            builder.AddAttribute(189, "ContextMenuItems", ContextMenuItems);
            builder.AddAttribute(190, "ChildContent", (RenderFragment)(grid =>
            {
                // PageCount is the number of page links in the pager, not the number of rows.
                // DataHandler reads PageSettings.PageSize to work out how many pages it must walk.
                grid.OpenComponent<GridPageSettings>(191);
                grid.AddAttribute(192, "PageCount", 5);
                grid.AddAttribute(193, "PageSizes", true);
                grid.CloseComponent();

                // Dialog editing means that a save arrives as a single Save action in
                // OnBeginHandler and then OnCompletedHandler.
                grid.OpenComponent<GridEditSettings>(194);
                grid.AddAttribute(195, "AllowAdding", true);
                grid.AddAttribute(196, "AllowDeleting", true);
                grid.AddAttribute(197, "AllowEditing", true);
                grid.AddAttribute(198, "Mode", Syncfusion.Blazor.Grids.EditMode.Dialog);
                grid.CloseComponent();

                // Hooks the grid lifecycle to this component. The begin handler writes to the
                // database before the grid applies the change, and the complete handler moves the
                // grid to the saved row and selects it.
                grid.OpenComponent<GridEvents<SchuelerBeruf>>(199);
                grid.AddAttribute(200, "RowDropped", EventCallback.Factory.Create<RowDragEventArgs<SchuelerBeruf>>(this, RowDropHandler));
                grid.AddAttribute(201, "ContextMenuItemClicked", EventCallback.Factory.Create<ContextMenuClickEventArgs<SchuelerBeruf>>(this, OnContextMenuClick));
                grid.AddAttribute(202, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnBeginHandler));
                grid.AddAttribute(203, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<SchuelerBeruf>>(this, OnCompletedHandler));
                grid.AddAttribute(204, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<SchuelerBeruf>>(this, RowDataBoundHandler));
                grid.CloseComponent();

                grid.OpenComponent<GridColumns>(205);
                grid.AddAttribute(206, "ChildContent", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<GridColumn>(207);
                    columns.AddAttribute(208, "Type", Syncfusion.Blazor.Grids.ColumnType.CheckBox);
                    columns.AddAttribute(209, "AllowFiltering", false);
                    columns.AddAttribute(210, "AllowSorting", false);
                    columns.AddAttribute(211, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(212);
                    columns.AddAttribute(213, "Field", "ID");
                    columns.AddAttribute(214, "HeaderText", "Id");
                    // The primary key lets SetRowData in OnCompletedHandler and the edit dialog
                    // find a row by its ID. Hiding the column keeps the ID out of the UI.
                    columns.AddAttribute(215, "IsPrimaryKey", true);
                    columns.AddAttribute(216, "AllowAdding", false);
                    columns.AddAttribute(217, "Visible", false);
                    columns.AddAttribute(218, "Width", "60");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(219);
                    columns.AddAttribute(220, "Field", "schuelerID");
                    columns.AddAttribute(221, "HeaderText", "Schuelerid");
                    columns.AddAttribute(222, "Width", "100");
                    columns.AddAttribute(223, "Visible", false);
                    columns.CloseComponent();

                    // Shows the bezeichnung of the Beruf whose ID equals the row's berufID. It
                    // uses the same berufe list as the job list box.
                    columns.OpenComponent<GridForeignColumn<Beruf>>(224);
                    columns.AddAttribute(225, "Field", "berufID");
                    columns.AddAttribute(226, "HeaderText", "Beruf");
                    columns.AddAttribute(227, "ForeignKeyField", "ID");
                    columns.AddAttribute(228, "ForeignKeyValue", "bezeichnung");
                    columns.AddAttribute(229, "ForeignDataSource", berufe);
                    columns.AddAttribute(230, "Width", "150");
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(231);
                    columns.AddAttribute(232, "Field", "bemerkung");
                    columns.AddAttribute(233, "HeaderText", "Bemerkung");
                    columns.AddAttribute(234, "Width", "100");
                    columns.AddAttribute(235, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(236);
                    columns.AddAttribute(237, "Field", "prioritaet");
                    columns.AddAttribute(238, "HeaderText", "Prioritaet");
                    columns.AddAttribute(239, "Width", "100");
                    columns.AddAttribute(240, "Visible", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(241);
                    columns.AddAttribute(242, "Field", "aktiv");
                    columns.AddAttribute(243, "HeaderText", "Aktiv");
                    columns.AddAttribute(244, "Width", "100");
                    columns.AddAttribute(245, "Visible", false);
                    columns.AddAttribute(246, "DisplayAsCheckBox", true);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(247);
                    columns.AddAttribute(248, "Field", "erstellt_am");
                    columns.AddAttribute(249, "HeaderText", "Erstellt_am");
                    columns.AddAttribute(250, "Width", "100");
                    columns.AddAttribute(251, "Visible", false);
                    columns.AddAttribute(252, "Format", "d");
                    columns.AddAttribute(253, "Type", Syncfusion.Blazor.Grids.ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(254);
                    columns.AddAttribute(255, "Field", "mutiert_am");
                    columns.AddAttribute(256, "HeaderText", "Mutiert_am");
                    columns.AddAttribute(257, "Width", "100");
                    columns.AddAttribute(258, "Visible", false);
                    columns.AddAttribute(259, "Format", "d");
                    columns.AddAttribute(260, "Type", Syncfusion.Blazor.Grids.ColumnType.Date);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(261);
                    columns.AddAttribute(262, "Field", "mutierer");
                    columns.AddAttribute(263, "HeaderText", "Mutierer");
                    columns.AddAttribute(264, "Width", "100");
                    columns.AddAttribute(265, "Visible", false);
                    columns.CloseComponent();

                    columns.OpenComponent<GridColumn>(266);
                    columns.AddAttribute(267, "Field", "mandantnr");
                    columns.AddAttribute(268, "HeaderText", "Mandantnr");
                    columns.AddAttribute(269, "Width", "100");
                    columns.AddAttribute(270, "Visible", false);
                    columns.CloseComponent();
                }));
                grid.CloseComponent();
            }));
            // Grid is only assigned once this frame has rendered, so code that calls Grid.Refresh
            // depends on the first render having taken place.
            builder.AddComponentReferenceCapture(271, component => Grid = (SfGrid<SchuelerBeruf>)component);
            builder.CloseComponent();
            builder.OpenElement(272, "div");
            builder.AddAttribute(273, "class", "container");
            builder.AddMarkupContent(274, "<h2></h2>");
            builder.OpenElement(275, "div");
            builder.AddAttribute(276, "class", "panel panel-default");
            builder.OpenElement(277, "div");
            builder.AddAttribute(278, "class", "panel-body");
            builder.AddAttribute(279, "style", "color:red");
            // Shows the wish hints built by pruefung as raw markup, so its <br /> becomes a line
            // break.
            builder.AddContent(280, (MarkupString)berufhinweis);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Page-level CSS that hides the column header of the grid with id Grid1 and the footer
            // of Grid3.
            builder.AddMarkupContent(281, "<style>\r\n    #Grid1.e-grid .e-gridheader .e-columnheader,\r\n    #Grid3.e-grid .e-gridfooter {\r\n        display: none;\r\n    }\r\n</style>");

            // Bestätigungs- und Hinweisdialog
            builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(282);
            // The one modal dialog for both uses. ShowDeleteConfirmation controls whether it is
            // visible in either use, and DialogHeader and DialogText are set by whichever handler
            // opens it.
            builder.AddAttribute(283, "Width", "350px");
            builder.AddAttribute(284, "IsModal", true);
            builder.AddAttribute(285, "Visible", ShowDeleteConfirmation);
            builder.AddAttribute(286, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => ShowDeleteConfirmation = value));
            builder.AddAttribute(287, "ChildContent", (RenderFragment)(dialog =>
            {
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(288);
                dialog.AddAttribute(289, "Header", (RenderFragment)(header => header.AddContent(290, DialogHeader)));
                dialog.AddAttribute(291, "Content", (RenderFragment)(content => content.AddContent(292, DialogText)));
                dialog.CloseComponent();
                dialog.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(293);
                dialog.AddAttribute(294, "ChildContent", (RenderFragment)(buttons =>
                {
                    // DialogShowYesNO picks the button set. Ja/Nein run DeleteConfirmed and
                    // AbortDelete for a deletion, and OK only closes a notice opened by
                    // InsertBeruf.
                    if (DialogShowYesNO)
                    {
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(295);
                        buttons.AddAttribute(296, "Content", "Ja");
                        buttons.AddAttribute(297, "IsPrimary", true);
                        buttons.AddAttribute(298, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteConfirmed));
                        buttons.CloseComponent();
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(299);
                        buttons.AddAttribute(300, "Content", "Nein");
                        buttons.AddAttribute(301, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, AbortDelete));
                        buttons.CloseComponent();
                    }
                    else
                    {
                        buttons.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(302);
                        buttons.AddAttribute(303, "Content", "OK");
                        buttons.AddAttribute(304, "IsPrimary", true);
                        buttons.AddAttribute(305, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DialogConfirmed));
                        buttons.CloseComponent();
                    }
                }));
                dialog.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Order matters here: the teacher id must exist before the classes load, the classes must
        /// exist before KlasseID is chosen, and KlasseID must be set before Update_Schueler_Klasse
        /// loads the students.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // An id in the URL takes priority over session storage and the claim lookup. The
            // lookup ends in First(), which throws when no teacher is found for the user.
            if (paramtid != 0)
            {
                lehrerID = paramtid.ToString();
            }
            else
            {
                // A new tab has no session data yet; the signed-in user's teacher is then read as the Übersicht does.
                lehrerID = await sessionStorage.GetItemAsync<string>("LehrerID")
                    ?? BlazorApp.Controller.LehrerController.GetByUserID((await authenticationStateTask).User.Claims.FirstOrDefault()?.Value).First().ID.ToString();
            }

            // userid is written as mutierer on every insert, update and soft delete made from this
            // page.
            userid = await GetUserID();


            // Classes of this teacher only. The loop below builds string-keyed copies because both
            // class drop-downs bind string values.
            Klasse = BlazorApp.Controller.KlasseController.GetByLehrerID(Convert.ToInt32(lehrerID));
            intKlasse.Clear();
            // The same iKlasse objects go into both lists, so the filter and the student's class
            // picker offer the same classes.
            foreach (var item in Klasse)
            {
                iKlasse kl = new iKlasse();
                kl.id = item.ID.ToString();
                kl.bezeichnung = item.bezeichnung;
                intKlasse.Add(kl);
                Schuelerklasse.Add(kl);
            }



            // Preselects the first class. A teacher without classes gets "0", and the student
            // query then runs with class id 0.
            KlasseID = Klasse.FirstOrDefault()?.ID.ToString() ?? "0";
            SchuelerklasseID = Klasse.FirstOrDefault()?.ID.ToString() ?? "0";

            // The first active class type becomes the default, which NewClick gives to a new
            // student until one is selected.
            KlasseTypID = klassentyp.FirstOrDefault()?.ID.ToString() ?? "0";


            // Loads the students of the chosen class and may select the first of them, which also
            // runs the class check.
            Update_Schueler_Klasse();
        }


        public int hiddenschuelerid = 0;
        public string userid;

        /// <summary>
        /// String because the drop-downs bind string values. It is converted to int before each
        /// query, so it must always hold digits; "0" stands for no class.
        /// </summary>
        public string KlasseID = "0";
        public string SchuelerklasseID = "0";

        public string[] sfSchuelerID { get; set; }
        public string KlasseTypID = "0";

        /// <summary>
        /// Clearing the drop-down gives null, which becomes "0" so that the conversion in
        /// UpdateSchulerliste does not fail. The name argument is not read.
        /// </summary>
        private void OnChange(object value, string name)
        {
            KlasseID = value?.ToString() ?? "0";
            Update_Schueler_Klasse();
        }


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
        }


        /// <summary>
        /// The two flags always change together. Fields start locked and the type picker disabled,
        /// and both are unlocked once a student is loaded.
        /// </summary>
        public bool FieldDisabled = true;
        public bool DropDownEnabled = false;

        /// <summary>
        /// Reloads the students and the class check for the current KlasseID. The event arguments
        /// are not read.
        /// </summary>
        public void ChangeKlasse(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, Klasse> args)
        {
            Update_Schueler_Klasse();
        }
        public List<Klasse> Klasse { get; set; }

        /// <summary>
        /// Student list first, then the class check, both driven by KlasseID.
        /// </summary>
        public void Update_Schueler_Klasse()
        {
            UpdateSchulerliste();
            pruefung_klasse();
        }
        /// <summary>
        /// Reloads the students of KlasseID and keeps the current selection if that student is
        /// still in the class. Otherwise it selects the first student. For example, with students
        /// 12 and 15 and SchuelerID 15, the selection and form stay as they are. With SchuelerID 7,
        /// selection moves to 12 and SchuelerSelected loads it. For an empty class, c stays 0,
        /// SchuelerID becomes 0 and the fields stay locked.
        /// </summary>
        public void UpdateSchulerliste()
        {
            Schueler = BlazorApp.Controller.SchuelerController.GetByKlasseID(Convert.ToInt32(KlasseID));
            schuelerliste.Clear();

            int c = 0;
            Boolean found = false;

            foreach (var item in Schueler)
            {
                Schuelerlist newitem = new Schuelerlist();
                newitem.id = item.ID;
                // Remembers the first student's id as the fallback selection. The c == 0 test
                // treats 0 as "not yet set", so it relies on real ids never being 0.
                if (c == 0) { c = newitem.id; }
                if (SchuelerID == newitem.id)
                {
                    found = true;
                }
                // The list text is surname then first name, for example "Muster Anna".
                newitem.bezeichnung = item.name + " " + item.vorname;
                schuelerliste.Add(newitem);
            }

            if (!found)
            {
                FieldDisabled = true;
                DropDownEnabled = false;
                SchuelerID = -1;  // gibt sicher keine 2 Schüler, die exakt 0 sind, deshalb musse geändert werden für den Update
                // c is 0 for an empty class. InsertBeruf treats 0 as "no student selected" and
                // refuses to add a wish.
                SchuelerID = c;


                // SchuelerSelected calls First() on the lookup result, so it only runs when there
                // is a student to load.
                if (schuelerliste.Count > 0) SchuelerSelected();
            }
            pruefung_klasse();

        }
        public List<Schueler> Schueler { get; set; }

        /// <summary>
        /// List item for both class drop-downs. The id is a string because the Radzen drop-downs
        /// bind string values through ValueProperty "id".
        /// </summary>
        public class iKlasse
        {
            public string id { get; set; }
            public string bezeichnung { get; set; }

        }

        /// <summary>
        /// Feeds the class filter. OnInitializedAsync clears it and fills it again.
        /// </summary>
        public List<iKlasse> intKlasse = new List<iKlasse>();
        public List<iKlasse> Schuelerklasse = new List<iKlasse>();
        /// <summary>
        /// Loaded once when the component instance is created, before any parameters or session
        /// data are known.
        /// </summary>
        public List<Klassentyp> klassentyp { get; set; } = BlazorApp.Controller.KlassentypController.GetAllAktiveData();

        public string DialogHeader { get; set; } = "";
        public string DialogText { get; set; } = "";
        /// <summary>
        /// true shows Ja/Nein for a deletion. InsertBeruf sets false to show a single OK button for
        /// its notices.
        /// </summary>
        public bool DialogShowYesNO { get; set; } = true;

        /// <summary>
        /// Model of the EditForm. SchuelerSelected replaces it with a fresh database copy each
        /// time, which discards unsaved edits.
        /// </summary>
        private Schueler _schueler { get; set; } = new Schueler();
        /// <summary>
        /// Loaded at construction. It feeds both the job list box and the foreign-key column of the
        /// grid.
        /// </summary>
        public List<Beruf> berufe { get; set; } = BlazorApp.Controller.BerufController.GetBerufsangebot();


        /// <summary>
        /// List item of the student list box: the student's id and the "name vorname" text.
        /// </summary>
        public class Schuelerlist
        {
            public int id { get; set; }
            public string bezeichnung { get; set; }

        }

        public List<Schuelerlist> schuelerliste = new List<Schuelerlist>();

        /// <summary>
        /// Both hint texts hold HTML and are rendered as MarkupString.
        /// </summary>
        public string berufhinweis = "";
        public string klassehinweis = "";
        public string klassehinweiscolor = "red";

        private void SchuelerChange(object? value, string name) // string name is required but not used
        {
            SchuelerSelected();
        }
        /// <summary>
        /// Loads the student in SchuelerID. First() throws if the id matches nothing, which is why
        /// callers only invoke it with an id taken from the list. The student's class and type ids
        /// go into the string-bound pickers. The fields are unlocked, the wishes grid is reloaded
        /// for this student, and the wish hints are rebuilt.
        /// </summary>
        private void SchuelerSelected()
        {
            Schueler = BlazorApp.Controller.SchuelerController.GetByID(Convert.ToInt32(SchuelerID));
            _schueler = Schueler.First();
            SchuelerklasseID = _schueler.klasseID.ToString();
            KlasseTypID = _schueler.klassemtypID.ToString();


            FieldDisabled = false;
            DropDownEnabled = true;
            update_griddata();

            pruefung();
        }
        /// <summary>
        /// Saves _schueler exactly as the form left it. SaveClick instead reads the stored row
        /// first and copies only the edited fields onto it.
        /// </summary>
        public void Submit()
        {
            BlazorApp.Controller.SchuelerController.PUT(_schueler);
        }

        public void InvalidSubmit()
        {
        }
        /// <summary>
        /// Reads the stored student again and overwrites only name, vorname, bemerkung, class and
        /// type, so every other column keeps its database value. The list is then reloaded. If the
        /// student was moved out of the filtered class, for example from class 3 to class 5 while
        /// the filter shows 3, the selection jumps to the first student of class 3.
        /// </summary>
        private void SaveClick()
        {
            Schueler save_schueler = new Schueler();
            save_schueler = BlazorApp.Controller.SchuelerController.GetByID(_schueler.ID).First();

            save_schueler.name = _schueler.name;
            save_schueler.vorname = _schueler.vorname;
            save_schueler.bemerkung = _schueler.bemerkung;
            save_schueler.klasseID = Convert.ToInt32(SchuelerklasseID);
            save_schueler.klassemtypID = Convert.ToInt32(KlasseTypID);

            BlazorApp.Controller.SchuelerController.PUT(save_schueler);

            UpdateSchulerliste();
        }
        /// <summary>
        /// Stores a placeholder student in the filtered class with the current type right away and
        /// gets its new id back. The list must be reloaded before SchuelerID is set, because
        /// UpdateSchulerliste can overwrite SchuelerID with the first student when the old
        /// selection is gone. SchuelerSelected then loads the new record into the form.
        /// </summary>
        private void NewClick()
        {

            int newID = 0;
            Schueler newSchueler = new Schueler();
            newSchueler.aktiv = true;
            newSchueler.erstellt_am = DateTime.Now;
            newSchueler.mutiert_am = DateTime.Now;
            newSchueler.mutierer = userid;
            newSchueler.name = "Neuer Schüler";
            newSchueler.vorname = "";
            newSchueler.bemerkung = "";
            newSchueler.klasseID = Convert.ToInt32(KlasseID);
            newSchueler.klassemtypID = Convert.ToInt32(KlasseTypID);
            newID = BlazorApp.Controller.SchuelerController.POST(newSchueler);

            FieldDisabled = false;
            DropDownEnabled = true;
            UpdateSchulerliste();
            SchuelerID = newID;

            SchuelerSelected();

            // The call is started without awaiting, since NewClick is synchronous.
            jsRuntime.InvokeVoidAsync("SetFocusToElement", ToFocus);


        }
        /// <summary>
        /// Only opens the confirmation. The student is deleted in DeleteConfirmed when Ja is
        /// clicked.
        /// </summary>
        private void DeleteClick()
        {
            DialogHeader = "Löschbestätigung";
            DialogText = "Schüler '" + _schueler.name + " " + _schueler.vorname + "' wirklich löschen?'";
            DialogShowYesNO = true;
            ShowDeleteConfirmation = true;
            return;
        }
        /// <summary>
        /// Soft delete: the student is marked inactive and stamped with the user and time, then
        /// DeleteBerufswunsch handles that student's wishes for the same user. Reloading the list
        /// moves the selection to the first listed student if GetByKlasseID no longer returns the
        /// deleted one.
        /// </summary>
        private void DeleteConfirmed()
        {


            _schueler.aktiv = false;
            _schueler.mutierer = userid;
            _schueler.mutiert_am = DateTime.Now;

            BlazorApp.Controller.SchuelerController.PUT(_schueler);
            BlazorApp.Controller.SchuelerBerufController.DeleteBerufswunsch(_schueler.ID, userid);

            ShowDeleteConfirmation = false;

            UpdateSchulerliste();
        }
        /// <summary>
        /// Visibility flag of the shared dialog, used for the delete question and for the notices
        /// alike.
        /// </summary>
        public bool ShowDeleteConfirmation { get; set; } = false;

        /// <summary>
        /// Nein leaves everything unchanged and only hides the dialog.
        /// </summary>
        private void AbortDelete()
        {
            ShowDeleteConfirmation = false;
        }

        /// <summary>
        /// OK on a notice only closes the dialog.
        /// </summary>
        private void DialogConfirmed()
        {
            ShowDeleteConfirmation = false;
        }


        /// <summary>
        /// Double-clicking anywhere in the job column runs the same checks and insert as the
        /// button.
        /// </summary>
        private void DoubleClick()
        {
            InsertBeruf();
        }

       

        /// <summary>
        /// Adds BerufID as a wish of SchuelerID with the next free rank. For example, if Get_Prio
        /// returns 2, the new row gets prioritaet 3. Either id being 0 opens the dialog in OK mode
        /// and writes nothing. After the POST, the grid is reloaded and the wish hints are rebuilt.
        /// </summary>
        private void InsertBeruf()
        {
            if (SchuelerID == 0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Schüler auswählen!";
                DialogShowYesNO = false;
                ShowDeleteConfirmation = true;
                return;
            }

            if (BerufID == 0)
            {
                DialogHeader = "Daten unvollständig";
                DialogText = "Bitte zuerst einen Beruf auswählen!";
                DialogShowYesNO = false;
                ShowDeleteConfirmation = true;
                return;
            }

            // Closes a notice that may still be open from an earlier attempt.
            ShowDeleteConfirmation = false;

            SchuelerBeruf schuebe = new SchuelerBeruf();

            schuebe.aktiv = true;
            schuebe.bemerkung = "";
            schuebe.berufID = BerufID;
            schuebe.erstellt_am = DateTime.Now;
            schuebe.mutiert_am = DateTime.Now;
            schuebe.mutierer = userid;
            schuebe.schuelerID = SchuelerID;
            int prio = BlazorApp.Controller.SchuelerBerufController.Get_Prio(SchuelerID);
            schuebe.prioritaet = prio + 1;
            BlazorApp.Controller.SchuelerBerufController.POST(schuebe);
            update_griddata();
            pruefung();
            Grid.Refresh();

        }

        /// <summary>
        /// 0 means nothing selected. InsertBeruf tests both for 0 before it writes.
        /// </summary>
        public int BerufID = 0;
        public int SchuelerID = 0;

        /// <summary>
        /// Replaced wholesale from the database each time the selected student changes or a wish
        /// changes.
        /// </summary>
        public List<SchuelerBeruf> GridData { get; set; }
        private SfGrid<SchuelerBeruf> Grid { get; set; }

        /// <summary>
        /// Reloads the wishes of SchuelerID and redraws the grid. This needs Grid to be assigned by
        /// the render tree's reference capture.
        /// </summary>
        private void update_griddata()
        {
            GridData = BlazorApp.Controller.SchuelerBerufController.GetBySchuelerID(SchuelerID);
            Grid.Refresh();
        }

        /// <summary>
        /// Starts true and is set to false by RowDataBoundHandler on the first data bind.
        /// </summary>
        public bool Initial { get; set; } = true;

        /// <summary>
        /// Writes grid edits to the database before the grid applies them. An added row gets its
        /// timestamps and active flag, is POSTed, and takes the returned ID so the grid row and
        /// OnCompletedHandler know its key. An edited row is PUT with a new user stamp and time. A
        /// delete is a soft delete: aktiv is set to false and the row is PUT. Each branch rebuilds
        /// the wish hints.
        /// </summary>
        private async Task OnBeginHandler(Syncfusion.Blazor.Grids.ActionEventArgs<SchuelerBeruf> Args)
        {

            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;
                    Args.Data.ID = BlazorApp.Controller.SchuelerBerufController.POST(Args.Data);
                    // Remembered so that DataHandler can find the page holding the new row after
                    // the save completes.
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
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Delete)
            {
                Args.Data.mutierer = userid.ToString();
                Args.Data.mutiert_am = DateTime.Now;
                Args.Data.aktiv = false;
                BlazorApp.Controller.SchuelerBerufController.PUT(Args.Data);
                pruefung();
            }
        }


        /// <summary>
        /// The built-in Edit and Delete entries, plus two custom entries whose Id strings are
        /// matched in OnContextMenuClick. "PrioUp" subtracts one from prioritaet and "PrioDown"
        /// adds one.
        /// </summary>
        List<object> ContextMenuItems = new List<object>() {  "Edit",
        "Delete", new Syncfusion.Blazor.Grids.ContextMenuItemModel
        {
            Text = "Priorität -1",
            Id = "PrioUp"
        }, new Syncfusion.Blazor.Grids.ContextMenuItemModel
        {
            Text = "Priorität +1",
            Id = "PrioDown"
        }   };

        /// <summary>
        /// item and args.RowInfo.RowData are the same object, so the new priority and the user
        /// stamp both end up on the row that is PUT. After each change the grid is reloaded and the
        /// hints are rebuilt, for example so that losing priority 1 shows its warning.
        /// </summary>
        public void OnContextMenuClick(ContextMenuClickEventArgs<SchuelerBeruf> args)
        {
                // "Priorität -1": a row at 2 becomes 1.
                if (args.Item.Id == "PrioUp")
                {

                SchuelerBeruf item = args.RowInfo.RowData;

                item.prioritaet = args.RowInfo.RowData.prioritaet - 1;
                args.RowInfo.RowData.mutierer = userid.ToString();
                BlazorApp.Controller.SchuelerBerufController.PUT(args.RowInfo.RowData);
                update_griddata();
                pruefung();



            }

                // "Priorität +1": a row at 1 becomes 2.
                if (args.Item.Id == "PrioDown")
            {
                SchuelerBeruf item = args.RowInfo.RowData;

                item.prioritaet = args.RowInfo.RowData.prioritaet + 1;
                args.RowInfo.RowData.mutierer = userid.ToString();
                BlazorApp.Controller.SchuelerBerufController.PUT(args.RowInfo.RowData);
                update_griddata();
                pruefung();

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
        /// Hands the reordering to the stored procedure sp_set_prio_schuelerberuf, which gets the
        /// dragged row's ID, the user and the zero-based drop index. Only the first dragged row is
        /// sent. The local copy gets DropIndex + 1 as its priority, so a drop at index 0 gives
        /// priority 1, and the grid is then reloaded from the database anyway.
        /// </summary>
        public void RowDropHandler(Syncfusion.Blazor.Grids.RowDragEventArgs<SchuelerBeruf> args)
        {
            BlazorApp.Helper.dbhelper _db = new BlazorApp.Helper.dbhelper();
            _db.add_sp_param("Param1", args.Data[0].ID.ToString());
            _db.add_sp_param("Param2", userid.ToString());
            _db.add_sp_param("Param3", args.DropIndex.ToString());
            _db.Get_Tabledata("sp_set_prio_schuelerberuf", true, false);
            args.Data[0].prioritaet = Convert.ToInt32(args.DropIndex) + 1;
            update_griddata();
            pruefung();
        }

        /// <summary>
        /// ID of the row saved last. DataHandler looks for the row with this ID.
        /// </summary>
        public int Value = 0;

        /// <summary>
        /// After a dialog save, the row's values are pushed into the grid by its primary key.
        /// DataHandler then pages to the row holding Value and returns its index within that page,
        /// which is the index SelectRow needs, because DataHandler leaves the grid on the page
        /// where it found the row.
        /// </summary>
        public async Task OnCompletedHandler(Syncfusion.Blazor.Grids.ActionEventArgs<SchuelerBeruf> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                await Grid.SetRowData(Args.Data.ID, Args.Data);

                double rowIndex = 0;
                Value = Args.Data.ID;
                rowIndex = await DataHandler();
                await Grid.SelectRow(rowIndex);

            }
        }

        /// <summary>
        /// Cleared by DataHandler as soon as the row is found, which ends its paging loop.
        /// </summary>
        public bool ContinuePaging = true;
        

        /// <summary>
        /// Trigger the event while the grid gets data bounded
        /// </summary>
        public async void RowDataBoundHandler(Syncfusion.Blazor.Grids.BeforeDataBoundArgs<SchuelerBeruf> args)
        {
            // Only records that at least one data bind has taken place.
            Initial = false;
        }

        /// <summary>
        /// Zero-based position of the matched row within the page that DataHandler stopped on.
        /// </summary>
        public int foundrow = 0; 
        /// <summary>
        /// Walks the grid page by page to find the row whose ID equals Value. The page count is
        /// Count / PageSize + 1. For example, 7 rows with size 5 give 2 pages, so if the target is
        /// the seventh row, page 1 has no match, page 2 is loaded and index 1 is returned. With 10
        /// rows and size 5 the formula gives 3, and the loop ends on its own if that extra page
        /// holds no match.
        /// </summary>
        public async Task<double> DataHandler()
        {
            int PageCount = GridData.Count / Grid.PageSettings.PageSize + 1;
            ContinuePaging = true;
            Grid.Refresh();
            await Grid.GoToPage(1);
            for (int i = 1; i <= PageCount; i = i + 1)
            {
                List<SchuelerBeruf> Rows = await Grid.GetCurrentViewRecords();
                // Looks only at indices below both the page size and the number of records
                // actually shown. The break leaves only this inner loop, and ContinuePaging then
                // tells the outer loop to stop.
                for (int j=0; j < Grid.PageSettings.PageSize;j++)  { 
                if (j < Rows.Count)
                {

                        if (Rows[j].ID == Value) //Row matched 
                        {
                            foundrow = j;
                            ContinuePaging = false;
                            break; //Break is used to come out of the for loop
                        }
                }
                }
                if (ContinuePaging)
                {
                    // Stops at the last computed page so that GoToPage is never asked for a page
                    // past it.
                    if (i >= PageCount) break;
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    return foundrow;
                }
            }
            return foundrow;
        }

        /// <summary>
        /// Rebuilds the wish warnings for SchuelerID. The first warns when the student has fewer
        /// wishes than the number read from Get_Option(4); for example, 2 wishes against a
        /// configured 3 adds the first line. The second warns when no wish has priority 1. Any
        /// exception is swallowed, leaving whatever text was built before it.
        /// </summary>
        public void pruefung()
        {
            berufhinweis = "";
            try
            {
                BlazorApp.Helper.dbhelper _db = new BlazorApp.Helper.dbhelper();
                // Convert.ToInt32 throws on a non-numeric option value, and the catch below then
                // ends the check quietly.
                if (Controller.SchuelerBerufController.Get_Anzahl(SchuelerID) < Convert.ToInt32(_db.Get_Option(4) ))
                {
                    berufhinweis = berufhinweis + "\r\n- es sollten 3 Berufswünsche ausgewählt werden<br />";
                }
                if (!Controller.SchuelerBerufController.Has_Prio1(SchuelerID))
                {
                    berufhinweis = berufhinweis + "\r\n- Es fehlt ein Berufswunsch mit Priorität 1";
                }
            }
            catch
            {

            }



        }

        /// <summary>
        /// Calls sp_chk_klasse for KlasseID and reads one row of two columns: the class's expected
        /// student count in column 0 and the number entered in column 1. Both are compared as
        /// strings. For example, a row of 25 and 22 gives "22 von 25 Schüler erfasst" in red, and
        /// 25 and 25 gives the same sentence in green. A result without a row throws here, because
        /// nothing catches it.
        /// </summary>
        public void pruefung_klasse()
        {
            klassehinweis = "";
            BlazorApp.Helper.dbhelper _db = new BlazorApp.Helper.dbhelper();
            _db.add_sp_param("Param1", KlasseID.ToString());
            _db.Get_Tabledata("sp_chk_klasse", true, false);
            if (_db.dsdaten.Tables[0].Rows[0][0].ToString() != _db.dsdaten.Tables[0].Rows[0][1].ToString())
            {
                klassehinweis = klassehinweis + "\r\n- " + _db.dsdaten.Tables[0].Rows[0][1].ToString() + " von " +
                    _db.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "red";
            }
            else
            {
                klassehinweis = klassehinweis + "\r\n- " + _db.dsdaten.Tables[0].Rows[0][1].ToString() + " von " +
                    _db.dsdaten.Tables[0].Rows[0][0].ToString() + " Schüler erfasst";
                klassehinweiscolor = "green";
            }
            
        }

        /// <summary>
        /// Grid-click path for a Schuelerlist record: the clicked id becomes SchuelerID, and that
        /// student is loaded the same way as from the list box.
        /// </summary>
        public async Task SchuelerClick(RecordClickEventArgs<Schuelerlist> args)
        {

            SchuelerID = args.RowData.id;
            SchuelerSelected();
        }
    }
}
