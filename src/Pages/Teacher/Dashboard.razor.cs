/*
 * Renders the dashboard page for the signed-in teacher. OnInitializedAsync reads the user ID from
 * the authentication state and loads the Lehrer for it. It stores the user and Lehrer IDs in
 * session storage, loads both grid sources by Lehrer ID, and resolves the Schulhaus and Anrede
 * names by ID. BuildRenderTree then draws three cards: contact data, a Klasse grid, and a
 * LehrerKlassenuebersicht grid whose rows RowBound colours. RenderCardHeader and AddColumn emit
 * their repeated markup inside their own regions, so their sequence numbers never collide with the
 * caller's.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Popups;
using BWPMModels;
using BlazorApp.Controller;
using Blazored.SessionStorage;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using System.Linq;

namespace BlazorApp.Pages.Teacher
{
    /// <summary>
    /// The Authorize attribute lets only authenticated users reach this route, so the
    /// authentication state awaited in OnInitializedAsync has a signed-in user.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Route("/Teacher/Dashboard")]
    public class Dashboard : BlazorApp.Pages.Admin.ListBase
    {
        #region Properties
        
        [Inject]
        private NavigationManager NavManager { get; set; }
        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Starts as an empty string and is replaced from the first claim during initialization.
        /// </summary>
        private string userid = "";
        public Lehrer _lehrer { get; set; } = new Lehrer();
        /// <summary>
        /// These initializers call the controllers when the component instance is constructed,
        /// before OnInitializedAsync runs. _schulhaus also feeds the foreign-key column of the
        /// Klasse grid.
        /// </summary>
        private List<Schulhaus> _schulhaus { get; set; } = SchulhausController.GetAllData();
        private List<Anrede> _anrede { get; set; } = AnredeController.GetAllData();
        /// <summary>
        /// Display names found by ID in OnInitializedAsync. Each stays null when no entry matches
        /// the Lehrer's ID.
        /// </summary>
        private string schulhaus;
        private string anrede;
        public List<Lehrer> Lehrerdaten { get; set; }
        public List<Klasse> GridData { get; set; }
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the grid has
        /// rendered at least once.
        /// </summary>
        private SfGrid<Klasse> Grid { get; set; }
        public List<LehrerKlassenuebersicht> GridDataKlasse { get; set; }
        #endregion

        /// <summary>
        /// Emitted verbatim as markup at the top of the page. It defines the rowred and rowgreen
        /// classes that RowBound assigns to overview rows, and it hides the grids' pager element.
        /// </summary>
        private const string PageStyle = "<style>\r\n    .e-icons {\r\n        font-size: 10px;\r\n    }\r\n\r\n    .e-search:before {\r\n        content: '\\e993';\r\n    }\r\n\r\n    .e-upload:before {\r\n        content: '\\e725';\r\n    }\r\n\r\n    .e-font:before {\r\n        content: '\\e34c';\r\n    }\r\n\r\n    .e-plus-icon::before {\r\n        content: '\\e78f';\r\n    }\r\n\r\n    .e-pager {\r\n        display: none;\r\n    }\r\n\r\n    .btn {\r\n        border-radius: 0;\r\n        height: 24px;\r\n        width: 24px;\r\n    }\r\n\r\n    .e-copy::before {\r\n        content: '\\e77b';\r\n    }\r\n\r\n    .e-btn.e-icon-btn {\r\n        padding: initial;\r\n    }\r\n\r\n      .rowred { \r\n        background-color: #ffcccc;    /* for changing the row background color */ \r\n    } \r\n          .rowgreen { \r\n        background-color: #80ffbf;    /* for changing the row background color */ \r\n    } \r\n    .e-grid .e-rowcell {                              /* changed using CSS */ \r\n        color: green !important;     /* for changing the font-color for row content */ \r\n    } \r\n</style>\r\n\r\n";

        protected override async Task OnInitializedAsync()
        {

            // The task is awaited from a member inherited from ListBase, since this class does not
            // declare it.
            AuthenticationState authState = await authenticationStateTask;
            // The user ID is the value of the first claim, whatever its type. Only a signed-in user
            // reaches the page, so there is always a first claim.
            userid = authState.User.Claims.FirstOrDefault().Value;
            var user = authState.User;
            // Stored under the key "UserID" before any data is loaded. "LehrerID" follows only
            // once the Lehrer record has been resolved.
            await sessionStorage.SetItemAsync("UserID", userid);

            Lehrerdaten = LehrerController.GetByUserID(userid);

            // GetByUserID creates the teacher when none is found for the user ID, so First finds
            // one. If several are found, only the first one is shown.
            _lehrer = Lehrerdaten.First();
            await sessionStorage.SetItemAsync("LehrerID", _lehrer.ID.ToString());
            // Pauses 200 ms between storing the Lehrer ID and loading the grid data.
            await Task.Delay(200);

            // Both grid sources are filtered by the same Lehrer ID, so they stay consistent with
            // the contact card shown above them.
            GridData = KlasseController.GetByLehrerID(_lehrer.ID);
            GridDataKlasse = LehrerKlassenuebersichtController.GetByLehrerID(_lehrer.ID);
            // A linear lookup by ID. If several entries share the ID, the last match wins. For
            // example, a schulhausID of 3 picks the bezeichnung of the Schulhaus whose ID is 3.
            foreach (Schulhaus sh in _schulhaus)
            {
                if (sh.ID == _lehrer.schulhausID)
                {
                    schulhaus = sh.bezeichnung;
                }
            }

            // The same lookup for the salutation text, matched on anredeID.
            foreach (Anrede an in _anrede)
            {
                if (an.ID == _lehrer.anredeID)
                {
                    anrede = an.bezeichnung;
                }
            }
        }
        private void NavigateToKontaktdaten()
        {
            // The two false arguments mean client-side navigation without a full reload, and the
            // visited page is pushed onto the history rather than replacing the current entry.
            NavManager.NavigateTo("/Teacher/TeacherContact", false, false);
        }

        private void NavigateToBerufswunsch()
        {
            NavManager.NavigateTo("/Teacher/TeacherStudent", false, false);
        }

        /// <summary>
        /// Called by the overview grid once for each row as it is bound. It assigns exactly one of
        /// the two CSS classes defined in PageStyle.
        /// </summary>
        public void RowBound(RowDataBoundEventArgs<LehrerKlassenuebersicht> args)
        {
            // A row is red when the recorded student count differs from the class size. For
            // example, Klassengroesse 20 with Anzahl_Schuler 18 turns red.
            if(args.Data.Klassengroesse != args.Data.Anzahl_Schuler)
            {
                args.Row.AddClass(new string[] { "rowred" });
            }
            else if (args.Data.Schueler_nicht_komplett != 0)
            {
                args.Row.AddClass(new string[] { "rowred" });
            }
            else
                args.Row.AddClass(new string[] { "rowgreen" });
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diff can match frames between renders.
        /// Each nested RenderFragment lambda starts its own numbering at 0.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3><b>Übersicht</b></h3>\r\n<p></p>\r\n");
            builder.AddMarkupContent(1, PageStyle);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "control-section e-tab-section");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "row");

            // contact card
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "col-md-6");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "card");
            // The button in this header navigates to the contact page; the tooltip text is shown
            // on hover.
            RenderCardHeader(builder, 10, "card-header card-header1", "Kontakt-Daten", "btn0", NavigateToKontaktdaten, "Stammdaten bearbeiten");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "card-body");
            builder.AddContent(13, anrede);
            builder.AddMarkupContent(14, "<br>\r\n");
            builder.AddContent(15, _lehrer.name);
            builder.AddContent(16, " ");
            builder.AddContent(17, _lehrer.vorname);
            builder.AddMarkupContent(18, "<br><br>\r\n");
            builder.AddContent(19, _lehrer.handy);
            builder.AddMarkupContent(20, "<br>\r\n");
            builder.AddContent(21, _lehrer.tel);
            builder.AddMarkupContent(22, "<br>\r\n");
            builder.AddContent(23, _lehrer.email);
            builder.AddMarkupContent(24, "<br><br>\r\n");
            builder.AddContent(25, schulhaus);
            builder.CloseElement();
            builder.CloseElement();
            // Closes the card body, the card and its column, leaving the row open for the second
            // card.
            builder.CloseElement();

            // classes card
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "col-md-6");
            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "card");
            RenderCardHeader(builder, 30, "card-header card-header1", "Klassen", "btn1", NavigateToKontaktdaten, "Stammdaten bearbeiten");
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "card-body");
            // Paged and sortable grid of this Lehrer's Klasse records, with the ID column hidden
            // and marked as primary key.
            builder.OpenComponent<SfGrid<Klasse>>(33);
            builder.AddAttribute(34, "DataSource", GridData);
            builder.AddAttribute(35, "AllowPaging", true);
            builder.AddAttribute(36, "AllowSorting", true);
            builder.AddAttribute(37, "RowHeight", 20d);
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(grid =>
            {
                // PageCount sets how many page numbers the pager shows. Selecting the page size is
                // turned off here but on in the second grid.
                grid.OpenComponent<GridPageSettings>(0);
                grid.AddAttribute(1, "PageCount", 5);
                grid.AddAttribute(2, "PageSizes", false);
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(3);
                grid.AddAttribute(4, "ChildContent", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 0, "ID", "Id", "60", false, isPrimaryKey: true);
                    // Shows the Schulhaus bezeichnung instead of the raw schulhausID by matching
                    // it against Schulhaus.ID in _schulhaus.
                    columns.OpenComponent<GridForeignColumn<Schulhaus>>(1);
                    columns.AddAttribute(2, "Field", "schulhausID");
                    columns.AddAttribute(3, "HeaderText", "Schulhaus");
                    columns.AddAttribute(4, "ForeignKeyValue", "bezeichnung");
                    columns.AddAttribute(5, "ForeignKeyField", "ID");
                    columns.AddAttribute(6, "ForeignDataSource", _schulhaus);
                    columns.AddAttribute(7, "Width", "100");
                    columns.CloseComponent();
                    AddColumn(columns, 8, "bezeichnung", "Klassen-Bezeichnung", "100", true);
                    AddColumn(columns, 9, "klassengroesse", "Klassengrösse", "100", true);
                    AddColumn(columns, 10, "aktiv", "Aktiv", "100", false, displayAsCheckBox: true);
                    AddColumn(columns, 11, "erstellt_am", "Erstellt_am", "100", false, isDate: true);
                    AddColumn(columns, 12, "mutiert_am", "Mutiert_am", "100", false, isDate: true);
                    AddColumn(columns, 13, "mutierer", "Mutierer", "100", false);
                    AddColumn(columns, 14, "lehrerID", "Lehrerid", "100", false);
                    AddColumn(columns, 15, "mandantnr", "Mandantnr", "100", false);
                }));
                grid.CloseComponent();
            }));
            // The reference capture must follow all attributes of the component and precede its
            // CloseComponent.
            builder.AddComponentReferenceCapture(39, component => Grid = (SfGrid<Klasse>)component);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Closes the card body, the card, the column and the row. The outer control-section
            // div stays open, so the third card sits below the row at full width.
            builder.CloseElement();

            // classes and students card
            builder.AddMarkupContent(40, "\r\n<p></p>\r\n");
            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "card");
            RenderCardHeader(builder, 43, "card-header card-header2", "Klassen und Schüler", "btn2", NavigateToBerufswunsch, "Schüler-Daten bearbeiten");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "card-body");
            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "row");
            // Paged and sortable overview grid. Unlike the first grid, it lets the user choose the
            // page size.
            builder.OpenComponent<SfGrid<LehrerKlassenuebersicht>>(48);
            builder.AddAttribute(49, "DataSource", GridDataKlasse);
            builder.AddAttribute(50, "AllowPaging", true);
            builder.AddAttribute(51, "AllowSorting", true);
            builder.AddAttribute(52, "RowHeight", 20d);
            builder.AddAttribute(53, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<GridPageSettings>(0);
                grid.AddAttribute(1, "PageCount", 5);
                grid.AddAttribute(2, "PageSizes", true);
                grid.CloseComponent();
                grid.OpenComponent<GridEvents<LehrerKlassenuebersicht>>(3);
                // Wiring RowBound through an EventCallback bound to this component lets the grid
                // invoke it per row and re-render this component afterwards.
                grid.AddAttribute(4, "RowDataBound", EventCallback.Factory.Create<RowDataBoundEventArgs<LehrerKlassenuebersicht>>(this, RowBound));
                grid.CloseComponent();
                grid.OpenComponent<GridColumns>(5);
                grid.AddAttribute(6, "ChildContent", (RenderFragment)(columns =>
                {
                    AddColumn(columns, 0, "ID", "Id", "60", false, isPrimaryKey: true);
                    AddColumn(columns, 1, "Schulhaus", "Schulhaus", "100", true);
                    AddColumn(columns, 2, "Klasse", "Klasse", "100", true);
                    AddColumn(columns, 3, "Klassengroesse", "Klassengrösse", "100", true);
                    // Together with Klassengroesse and Schueler_nicht_komplett, this is one of the
                    // three values RowBound uses to colour a row.
                    AddColumn(columns, 4, "Anzahl_Schuler", "Erfsste Schüler", "100", true);
                    AddColumn(columns, 5, "Schuler_Komplett", "Schuler komplett", "100", true);
                    AddColumn(columns, 6, "Schueler_nicht_komplett", "Schueler nicht_komplett", "100", false);
                    AddColumn(columns, 7, "LehrerID", "Lehrerid", "100", false);
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // The final close matches the control-section div opened at the start of the method.
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n\r\n    ¨\r\n\r\n\r\n\r\n");
        }

        /// <summary>
        /// Emits a card header with a title, an icon button and a tooltip. The title is
        /// concatenated into raw markup, so it is inserted as HTML and not encoded text.
        /// </summary>
        private void RenderCardHeader(RenderTreeBuilder builder, int sequence, string headerClass, string title, string buttonId, System.Action onClick, string tooltip)
        {
            // The region gives this helper its own sequence space, so the sequence numbers inside
            // can be reused on each of the three calls.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "h6");
            builder.AddAttribute(1, "class", headerClass);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "row");
            builder.AddMarkupContent(4, "<div class=\"col-sm\">\r\n" + title + "\r\n</div>\r\n");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col-sm");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "float-right");
            builder.OpenComponent<SfButton>(9);
            builder.AddAttribute(10, "id", buttonId);
            builder.AddAttribute(11, "CssClass", "btn");
            builder.AddAttribute(12, "IconCss", "e-icons e-plus-icon");
            builder.AddAttribute(13, "IsPrimary", false);
            // Adapts the parameterless action to the button's mouse event and discards the event
            // arguments. Binding to this component makes it re-render after the click.
            builder.AddAttribute(14, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, args => onClick()));
            builder.CloseComponent();
            builder.OpenComponent<SfTooltip>(15);
            builder.AddAttribute(16, "ID", "Tooltip");
            // The tooltip finds its button through an id selector, so each header needs a distinct
            // buttonId, as btn0, btn1 and btn2 are.
            builder.AddAttribute(17, "Target", "#" + buttonId);
            builder.AddAttribute(18, "Content", tooltip);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Adds one grid column inside its own region, with optional primary-key, checkbox and date
        /// settings.
        /// </summary>
        private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, string width, bool visible, bool isPrimaryKey = false, bool displayAsCheckBox = false, bool isDate = false)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Field", field);
            builder.AddAttribute(2, "HeaderText", headerText);
            // The conditional attributes keep their fixed sequence numbers even when skipped, so
            // frames still line up when an option is off.
            if (isPrimaryKey)
            {
                builder.AddAttribute(3, "IsPrimaryKey", true);
                builder.AddAttribute(4, "AllowAdding", false);
            }
            builder.AddAttribute(5, "Width", width);
            builder.AddAttribute(6, "Visible", visible);
            if (displayAsCheckBox)
            {
                builder.AddAttribute(7, "DisplayAsCheckBox", true);
            }
            if (isDate)
            {
                // "d" is the short date format; together with the Date column type, the timestamp
                // displays as a date only.
                builder.AddAttribute(8, "Format", "d");
                builder.AddAttribute(9, "Type", ColumnType.Date);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
