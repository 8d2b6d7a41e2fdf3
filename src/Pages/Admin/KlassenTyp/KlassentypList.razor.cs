/*
 * Renders an administrators-only page with a Syncfusion grid that lists Klassentyp records, lets
 * users add and edit them in a dialog, and writes each save through KlassentypController. The grid
 * is built by hand in BuildRenderTree and filled once from KlassentypController.GetAllData in
 * OnInitialized. The event handlers all work through the grid reference captured during rendering.
 * After each render, the user id from the first claim is kept in a field and, once per session, in
 * session storage. OnBeginHandler stamps that id and the timestamps on the row before POST or PUT,
 * and OnCompletedHandler then pages through the grid with DataHandler to find the saved row by ID
 * and select it.
 */
using BlazorApp.Controller;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Identity.UI;
using Microsoft.AspNetCore.Mvc.TagHelpers;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Spreadsheet;
using Microsoft.JSInterop;
using Blazored.SessionStorage;
using Microsoft.AspNetCore.Components.Authorization;
using System.Security.Claims;

namespace BlazorApp.Pages.Admin.KlassenTyp
{
    /// <summary>
    /// Only users in the Administrators role reach this page; the authenticationStateTask awaited
    /// after render comes from ListBase.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
    [Route("/Admin/Klassentyp/KlassentypList")]
    public class KlassentypList : ListBase
    {
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the first render;
        /// OnCompletedHandler and DataHandler call through it.
        /// </summary>
        private SfGrid<Klassentyp> Grid { get; set; }
        /// <summary>
        /// Bound as the grid's DataSource; DataHandler also uses its Count to estimate how many
        /// pages to walk.
        /// </summary>
        public List<Klassentyp> GridData { get; set; }
        public List<Klassentyp> Klassentyps { get; set; }
        public static int? pkey { get; set; }

        public bool InitialRender { get; set; }

        [Inject]
        private ISessionStorageService sessionStorage { get; set; }
        /// <summary>
        /// Holds the value read from the first claim in OnAfterRenderAsync; OnBeginHandler copies
        /// it into mutierer on every save.
        /// </summary>
        private string userid = "";

        /// <summary>
        /// The numeric arguments are Blazor sequence numbers, which the renderer uses for diffing,
        /// so they stay fixed literals and unique; a new attribute or column takes a fresh number
        /// instead of shifting the existing ones.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h1>Klassentyp</h1>\r\n\r\n");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "col-lg-12 control-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "content-wrapper");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row");

            builder.OpenComponent<SfGrid<Klassentyp>>(7);
            builder.AddAttribute(8, "DataSource", GridData);
            builder.AddAttribute(9, "AllowPaging", true);
            builder.AddAttribute(10, "AllowSorting", true);
            // There is no Delete button, which matches AllowDeleting false in the edit settings
            // below.
            builder.AddAttribute(11, "Toolbar", new List<string>() { "Add", "Edit", "Update", "Cancel" });
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<GridPageSettings>(13);
                gridBuilder.AddAttribute(14, "PageCount", 5);
                // true shows the page-size dropdown, while PageCount 5 limits how many page
                // numbers the pager lists at once.
                gridBuilder.AddAttribute(15, "PageSizes", (object)true);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(16, "\r\n                ");

                gridBuilder.OpenComponent<GridEditSettings>(17);
                gridBuilder.AddAttribute(18, "AllowAdding", true);
                gridBuilder.AddAttribute(19, "AllowDeleting", false);
                gridBuilder.AddAttribute(20, "AllowEditing", true);
                gridBuilder.AddAttribute(21, "Mode", EditMode.Dialog);
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(22, "\r\n                ");

                gridBuilder.OpenComponent<GridEvents<Klassentyp>>(23);
                // OnActionBegin persists a row before the grid commits it; OnActionComplete then
                // locates and selects that row.
                gridBuilder.AddAttribute(24, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<Klassentyp>>(this, OnBeginHandler));
                gridBuilder.AddAttribute(25, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<Klassentyp>>(this, OnCompletedHandler));
                gridBuilder.AddAttribute(26, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<Klassentyp>>(this, RowDataBoundHandler));
                gridBuilder.CloseComponent();
                gridBuilder.AddMarkupContent(27, "\r\n                ");

                gridBuilder.OpenComponent<GridColumns>(28);
                gridBuilder.AddAttribute(29, "ChildContent", (RenderFragment)(columnBuilder =>
                {
                    columnBuilder.OpenComponent<GridColumn>(30);
                    columnBuilder.AddAttribute(31, "Type", ColumnType.CheckBox);
                    columnBuilder.AddAttribute(32, "AllowFiltering", false);
                    columnBuilder.AddAttribute(33, "AllowSorting", false);
                    columnBuilder.AddAttribute(34, "Width", "60");
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(35, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(36);
                    columnBuilder.AddAttribute(37, "Field", "ID");
                    columnBuilder.AddAttribute(38, "HeaderText", "Id");
                    // IsPrimaryKey makes ID the key that SetRowData and editing match rows by;
                    // AllowAdding false keeps it out of the add dialog because POST supplies the
                    // value.
                    columnBuilder.AddAttribute(39, "IsPrimaryKey", true);
                    columnBuilder.AddAttribute(40, "AllowAdding", false);
                    columnBuilder.AddAttribute(41, "Width", "60");
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(42, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(43);
                    columnBuilder.AddAttribute(44, "Field", "bezeichnung");
                    columnBuilder.AddAttribute(45, "HeaderText", "Bezeichnung");
                    columnBuilder.AddAttribute(46, "Width", "100");
                    columnBuilder.AddAttribute(47, "Visible", true);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(48, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(49);
                    columnBuilder.AddAttribute(50, "Field", "aktiv");
                    columnBuilder.AddAttribute(51, "HeaderText", "Aktiv");
                    columnBuilder.AddAttribute(52, "Width", "100");
                    columnBuilder.AddAttribute(53, "Visible", true);
                    columnBuilder.AddAttribute(54, "DisplayAsCheckBox", true);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(55, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(56);
                    columnBuilder.AddAttribute(57, "Field", "erstellt_am");
                    columnBuilder.AddAttribute(58, "HeaderText", "Erstellt_am");
                    columnBuilder.AddAttribute(59, "Width", "100");
                    columnBuilder.AddAttribute(60, "Visible", true);
                    // "d" is the short date pattern, so the time part of the stamps set on save is
                    // not shown.
                    columnBuilder.AddAttribute(61, "Format", "d");
                    columnBuilder.AddAttribute(62, "Type", ColumnType.Date);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(63, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(64);
                    columnBuilder.AddAttribute(65, "Field", "mutiert_am");
                    columnBuilder.AddAttribute(66, "HeaderText", "Mutiert_am");
                    columnBuilder.AddAttribute(67, "Width", "100");
                    columnBuilder.AddAttribute(68, "Visible", true);
                    columnBuilder.AddAttribute(69, "Format", "d");
                    columnBuilder.AddAttribute(70, "Type", ColumnType.Date);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(71, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(72);
                    columnBuilder.AddAttribute(73, "Field", "mutierer");
                    columnBuilder.AddAttribute(74, "HeaderText", "Mutierer");
                    columnBuilder.AddAttribute(75, "Width", "100");
                    columnBuilder.AddAttribute(76, "Visible", true);
                    columnBuilder.CloseComponent();
                    columnBuilder.AddMarkupContent(77, "\r\n\r\n");

                    columnBuilder.OpenComponent<GridColumn>(78);
                    columnBuilder.AddAttribute(79, "Field", "mandantID");
                    columnBuilder.AddAttribute(80, "HeaderText", "Mandantid");
                    columnBuilder.AddAttribute(81, "Width", "100");
                    columnBuilder.AddAttribute(82, "Visible", true);
                    columnBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            // Stores the rendered grid instance in Grid so the handlers can page, refresh and
            // select rows.
            builder.AddComponentReferenceCapture(83, component => Grid = (SfGrid<Klassentyp>)component);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Loaded once when the component initialises; later saves go through the controller
            // and the grid rather than reloading this list.
            GridData = KlassentypController.GetAllData();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            var authState = await authenticationStateTask;
            // Takes the value of whichever claim comes first, or null if the user has no claims.
            var userId = authState.User.Claims.FirstOrDefault()?.Value;
            userid = userId;
            // Runs after every render, but writes UserID only while session storage has no entry
            // for it; both branches store the same userId.
            if (await sessionStorage.GetItemAsync<string>("UserID") == null)
            {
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

        // dieser Ordner definiert den Grid Verhalten beim Anzeigen und sichern von Zeilen.
        // Eine Erweiterung ist möglich.
        // Die Spalte, die die Tabellen PK beinhalten ist hier auszuf
        // Es können wie bekannt, auch funktionen untergemischt werden.
        public bool Initial { get; set; } = true;
        /// <summary>
        /// Shared search state for DataHandler: ContinuePaging ends the page walk, Value is the ID
        /// being searched for, and foundrow is the hit's index within its page.
        /// </summary>
        public bool ContinuePaging = true;
        public int Value = 0;
        public int foundrow = 0;

        /// <summary>
        /// Only Save requests are handled; Action "Add" marks a new row, and anything else is
        /// treated as an edit of an existing one.
        /// </summary>
        private async Task OnBeginHandler(ActionEventArgs<Klassentyp> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                if (Args.Action == "Add")
                {
                    // For a new row the dates, mutierer and aktiv are filled here so the dialog
                    // need not ask for them; the key returned by POST becomes the row's ID and the
                    // later search target.
                    Args.Data.erstellt_am = DateTime.Now;
                    Args.Data.mutierer = userid;
                    Args.Data.mutiert_am = DateTime.Now;
                    Args.Data.aktiv = true;

                    // hier wird der datensatz mit POST angelegt und der key anschliessend zurück gegeben.
                    // Der Wert der spalte die gelich dem GridPK ist muss nicht erfäss werden.
                    Args.Data.ID = KlassentypController.POST(Args.Data);

                    // datenwert an die Zuweisungsvariable geben. 
                    // Diese wird später für das suche des neu eingefügten Wertes im Grid Datensatz anch der Änderung benötigt.
                    Value = Args.Data.ID;
                }
                else
                {
                    //der Datensatz bleibt natürlich an seiner Stelle.
                    Args.Data.mutierer = userid;
                    // An edit keeps erstellt_am and aktiv as they are and only refreshes the
                    // change stamp before PUT.
                    Args.Data.mutiert_am = DateTime.Now;
                    KlassentypController.PUT(Args.Data);
                }
            }
        }

        //Einige Grid Funktionen können die neue Seite (Zeile) nicht finden. da die Liste neu geladen wird. ID unterscheidung.
        //Hier wird die Seite ermittelt, um diese anschliessend im Grid hinzuzufügen
        public async Task OnCompletedHandler(ActionEventArgs<Klassentyp> Args)
        {
            if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
            {
                // Pushes the saved values into the grid row whose primary key equals the ID.
                await Grid.SetRowData(Args.Data.ID, Args.Data);
                double rowIndex = 0;
                Value = Args.Data.ID;
                // The result is an index within the page DataHandler leaves the grid on, so
                // SelectRow picks the row on that page.
                rowIndex = await DataHandler();

                await Grid.SelectRow(rowIndex);
            }
        }

        public async void RowDataBoundHandler(BeforeDataBoundArgs<Klassentyp> args)
        {
            // Its only effect is clearing Initial once the grid has bound data.
            Initial = false;
        }

        public async Task<double> DataHandler()
        {
            // Example: 12 rows with a page size of 5 give 12 / 5 + 1 = 3 pages to walk.
            int PageCount = (GridData.Count / Grid.PageSettings.PageSize) + 1;
            // Reset so that a previous search which stopped early does not end this one at once.
            ContinuePaging = true;

            //Grid refresh = Seite neu laden. in An- und ausschaltbar, je nach gewünschter anzeige
            Grid.Refresh();
            //Zur ersten Seite springen, damit die Suche einheitlich beginnt.
            await Grid.GoToPage(1);

            // Walks the grid one page at a time from page 1, and leaves after the last page when
            // the row is on none of them.
            for (int i = 1; i <= PageCount; i++)
            {
                List<Klassentyp> Rows = await Grid.GetCurrentViewRecords();
                for (int j = 0; j < Grid.PageSettings.PageSize; j++)
                {
                    
                    // The j < Rows.Count check covers a last page holding fewer rows than
                    // PageSize.
                    if ((j < Rows.Count) && (Rows[j].ID == Value))
                    {
                        foundrow = j;
                        ContinuePaging = false;
                        break;
                    }
                }
                if (ContinuePaging == true)
                {
                    if (i == PageCount)
                    {
                        // Leaves after the last page without moving on; the grid stays there and
                        // foundrow keeps whatever value it held before.
                        break;
                    }
                    await Grid.GoToPage(i + 1);
                }
                else
                {
                    // Returns while the grid still shows the page that holds the row.
                    return foundrow;
                }
            }
            return foundrow;
        }
    }
}
