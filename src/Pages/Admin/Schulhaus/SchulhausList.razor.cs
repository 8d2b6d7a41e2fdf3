/*
 * Renders an admin page with a paged, sortable grid of Schulhaus records, edited in a dialog, with
 * the render tree built by hand instead of from markup. BuildRenderTree places the grid,
 * BuildGridContent adds paging, edit settings, event hooks and the columns, and AddColumn emits
 * each data column. A dialog save first passes OnBeginHandler, which stamps audit fields with the
 * session's user id and posts or puts the record through SchulhausController. OnCompletedHandler
 * then writes the row back and calls DataHandler, which pages through the grid to find the saved
 * ID so that row can be selected. Value and foundrow carry that ID and the match between the
 * handlers and DataHandler.
 */
using Blazored.SessionStorage;
using BlazorApp.Controller;
using BWPMModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Grids;
using static Syncfusion.Blazor.Grids.Action;

namespace BlazorApp.Pages.Admin.Schulhaus;
[Microsoft.AspNetCore.Authorization.Authorize(Roles = "Administrators")]
[Route("/Admin/Schulhaus/SchulhausList")]
public class SchulhausList : ListBase
{
    SfGrid<BWPMModels.Schulhaus> Grid { get; set; }
    public static int? pkey { get; set; }
    public List<BWPMModels.Schulhaus> GridData { get; set; }
    public List<BWPMModels.Schulhaus> Schulhauss { get; set; }
    [Inject]
    private ISessionStorageService sessionStorage { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h1>Schulhaus</h1>\r\n\r\n");
        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "col-lg-12 control-section");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "content-wrapper");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row");
        // Each render method numbers its own frames from 0 because every RenderFragment gets its
        // own builder. The numbers must stay fixed per call site so Blazor's diff can match frames
        // between renders.
        builder.OpenComponent<SfGrid<BWPMModels.Schulhaus>>(7);
        builder.AddAttribute(8, "DataSource", GridData);
        builder.AddAttribute(9, "AllowPaging", true);
        builder.AddAttribute(10, "AllowSorting", true);
        builder.AddAttribute(11, "Toolbar", new List<string> { "Add", "Edit", "Update", "Cancel" });
        builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildGridContent);
        // Grid stays null until this capture runs on the first render, and the save handlers rely
        // on it for SetRowData, SelectRow and paging.
        builder.AddComponentReferenceCapture(13, component => Grid = (SfGrid<BWPMModels.Schulhaus>)component);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildGridContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridPageSettings>(0);
        builder.AddAttribute(1, "PageCount", 5);
        builder.AddAttribute(2, "PageSizes", (object)true);
        builder.CloseComponent();

        builder.OpenComponent<GridEditSettings>(3);
        builder.AddAttribute(4, "AllowAdding", true);
        builder.AddAttribute(5, "AllowDeleting", false);
        builder.AddAttribute(6, "AllowEditing", true);
        // Deleting is off and the toolbar has no delete item, so Save requests from adding and
        // editing are the only writes the handlers deal with.
        builder.AddAttribute(7, "Mode", EditMode.Dialog);
        builder.CloseComponent();

        builder.OpenComponent<GridEvents<BWPMModels.Schulhaus>>(8);
        builder.AddAttribute(9, "OnActionBegin", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Schulhaus>>(this, OnBeginHandler));
        builder.AddAttribute(10, "OnActionComplete", EventCallback.Factory.Create<ActionEventArgs<BWPMModels.Schulhaus>>(this, OnCompletedHandler));
        builder.AddAttribute(11, "OnDataBound", EventCallback.Factory.Create<BeforeDataBoundArgs<BWPMModels.Schulhaus>>(this, RowDataBoundHandler));
        builder.CloseComponent();

        builder.OpenComponent<GridColumns>(12);
        builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildColumns);
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<GridColumn>(0);
        builder.AddAttribute(1, "Type", ColumnType.CheckBox);
        builder.AddAttribute(2, "AllowFiltering", false);
        builder.AddAttribute(3, "AllowSorting", false);
        builder.AddAttribute(4, "Width", "60");
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "ID");
        builder.AddAttribute(7, "HeaderText", "Id");
        // SetRowData finds rows by this key. Because AllowAdding is false the dialog does not take
        // an ID, and the value comes from POST instead.
        builder.AddAttribute(8, "IsPrimaryKey", true);
        builder.AddAttribute(9, "AllowAdding", false);
        builder.AddAttribute(10, "Width", "60");
        builder.CloseComponent();

        // Base sequences are spaced ten apart because AddColumn uses offsets up to base+7. For
        // example, 20 covers 20 to 27 and leaves room before 30. Columns with visible set to false
        // stay bound but are not shown.
        AddColumn(builder, 20, "bezeichnung", "Bezeichnung", true);
        AddColumn(builder, 30, "strasse", "Strasse", true);
        AddColumn(builder, 40, "plz", "Plz", true);
        AddColumn(builder, 50, "ort", "Ort", true);
        AddColumn(builder, 60, "telefon", "Telefon", true);
        AddColumn(builder, 70, "sort", "Sort", false);
        AddColumn(builder, 80, "aktiv", "Aktiv", true, displayAsCheckBox: true);
        AddColumn(builder, 90, "erstellt_am", "Erstellt_am", false, format: "d");
        AddColumn(builder, 100, "mutiert_am", "Mutiert_am", false, format: "d");
        AddColumn(builder, 110, "mutierer", "Mutierer", false);
        AddColumn(builder, 120, "mandantnr", "Mandantnr", false);
    }

    /// <summary>
    /// Each optional attribute keeps a fixed offset even when an earlier one is skipped, so the
    /// same attribute always gets the same sequence number.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, string field, string headerText, bool visible, bool displayAsCheckBox = false, string format = null)
    {
        builder.OpenComponent<GridColumn>(sequence);
        builder.AddAttribute(sequence + 1, "Field", field);
        builder.AddAttribute(sequence + 2, "HeaderText", headerText);
        builder.AddAttribute(sequence + 3, "Width", "100");
        builder.AddAttribute(sequence + 4, "Visible", visible);
        if (displayAsCheckBox)
        {
            builder.AddAttribute(sequence + 5, "DisplayAsCheckBox", true);
        }
        // A format also marks the column as a date column, and "d" shows the short date pattern.
        if (format != null)
        {
            builder.AddAttribute(sequence + 6, "Format", format);
            builder.AddAttribute(sequence + 7, "Type", ColumnType.Date);
        }
        builder.CloseComponent();
    }


    protected override void OnInitialized()
    {
        // The list is loaded once. DataHandler later takes its page count from GridData.Count().
        GridData = SchulhausController.GetAllData();
    }

    private string userid = "";
    public bool InitialRender { get; set; }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This runs after every render, not only the first, because firstRender is not checked. If
        // the session has no UserID, it falls back to the first claim's value, which is null when
        // there are no claims, and both branches store that same value.
        userid = await sessionStorage.GetItemAsync<string>("UserID");
        if (userid is null)
        {
      
            var authState = await authenticationStateTask;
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
    private async Task OnBeginHandler(ActionEventArgs<BWPMModels.Schulhaus> Args)
    {
        // Only Save requests matter here, and Action tells a new record ("Add") apart from an
        // edit.
        if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
        {
            if (Args.Action == "Add")
            {
                // New records get creation and change stamps, the current user and aktiv set to
                // true before POST returns the stored ID.
                Args.Data.erstellt_am = DateTime.Now;
                Args.Data.mutierer = userid;
                Args.Data.mutiert_am = DateTime.Now;
                Args.Data.aktiv = true;


                // The returned ID goes into the row data and into Value so the grid key and the
                // later page search use the stored key.
                Args.Data.ID = SchulhausController.POST(Args.Data);
                Value = Args.Data.ID;
            }
            else
            {
                // Edits only refresh the change stamp and user, and erstellt_am is left as it was.
                Args.Data.mutierer = userid;
                Args.Data.mutiert_am = DateTime.Now;
                SchulhausController.PUT(Args.Data);
            }
        }
    }
    public bool Initial { get; set; } = true;
    public async Task OnCompletedHandler(ActionEventArgs<BWPMModels.Schulhaus> Args)
    {
        if (Args.RequestType == Syncfusion.Blazor.Grids.Action.Save)
        {

            // The saved data replaces the grid row whose primary key matches.
            await Grid.SetRowData(Args.Data.ID, Args.Data);

            double rowIndex = 0;
            Value = Args.Data.ID;
      
            // DataHandler returns an index within the page it leaves showing, which is the index
            // SelectRow expects.
            rowIndex = await DataHandler();
            await Grid.SelectRow(rowIndex);

        }
    }

    public async void RowDataBoundHandler(Syncfusion.Blazor.Grids.BeforeDataBoundArgs<BWPMModels.Schulhaus> args)
    {
        Initial = false;

    }
    public bool ContinuePaging = true;
    public int Value = 0;
    public int foundrow = 0;
    public async Task<double> DataHandler()
    {
        // Integer division plus one. For example, 23 records with page size 12 give 23/12 + 1 = 2
        // pages.
        int PageCount = (GridData.Count() / Grid.PageSettings.PageSize) + 1;
        ContinuePaging = true;

        // The search starts from the first page after a refresh, so every page is read in order.
        Grid.Refresh();
        await Grid.GoToPage(1);
        // On reaching the last page without a match, the search leaves the loop.
        for (int i = 1; i <= PageCount; i++)
        {

            List<BWPMModels.Schulhaus> Rows = await Grid.GetCurrentViewRecords();
            // The loop bound is the page size, and the Rows.Count guard covers a shorter last
            // page.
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
            // With no match on this page, the search moves to the next page unless this was the
            // last counted one.
            if (ContinuePaging)
            {
                if (i == PageCount)
                {
                    break;
                }
                await Grid.GoToPage(i + 1);
            }
            else
            {
     
                return foundrow;
            }
        }
     
        // When no page holds Value, foundrow is not reset and returns its earlier value, which is
        // 0 until a match has been found.
        return foundrow;
    }
}
