// Stands in for Syncfusion's Blazor grid child components (columns, settings, events): own code written
// from the app's pages. Each part registers with the grid it sits in and renders nothing of its own.
using System.Collections;
using System.Globalization;
using System.Reflection;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor.Navigations;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>What a grid offers its child parts.</summary>
    internal interface IGridHost
    {
        void Register(object part);
    }

    public class GridColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridColumn : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public string Field { get; set; }
        [Parameter] public string HeaderText { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool IsPrimaryKey { get; set; }
        [Parameter] public bool IsIdentity { get; set; }
        [Parameter] public bool AllowAdding { get; set; } = true;
        [Parameter] public bool AllowEditing { get; set; } = true;
        [Parameter] public bool AllowFiltering { get; set; } = true;
        [Parameter] public bool AllowSorting { get; set; } = true;
        [Parameter] public bool DisplayAsCheckBox { get; set; }
        [Parameter] public string Format { get; set; }
        [Parameter] public ColumnType Type { get; set; }
        [Parameter] public object DefaultValue { get; set; }
        /// <summary>Command buttons or a nested column; a nested column is a column of the grid.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<GridCommandColumn> Commands { get; } = new List<GridCommandColumn>();

        /// <summary>Key (as text) and display text of each foreign item; null for a plain column.</summary>
        internal virtual List<KeyValuePair<string, string>> ForeignItems() => null;

        protected override void OnInitialized() => Grid?.Register(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingValue<GridColumn>>(0);
            builder.AddAttribute(1, "Value", this);
            builder.AddAttribute(2, "IsFixed", true);
            builder.AddAttribute(3, "ChildContent", ChildContent);
            builder.CloseComponent();
        }
    }

    /// <summary>A column whose value is the key of an item of ForeignDataSource; it shows that item's ForeignKeyValue.</summary>
    public class GridForeignColumn<TValue> : GridColumn
    {
        [Parameter] public IEnumerable<TValue> ForeignDataSource { get; set; }
        /// <summary>Key property of the foreign items; Field when not set.</summary>
        [Parameter] public string ForeignKeyField { get; set; }
        [Parameter] public string ForeignKeyValue { get; set; }

        internal override List<KeyValuePair<string, string>> ForeignItems() =>
            StandInReflection.Options<string>(ForeignDataSource, ForeignKeyField ?? Field, ForeignKeyValue);
    }

    public class GridCommandColumns : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class GridCommandColumn : ComponentBase
    {
        [CascadingParameter] internal GridColumn Column { get; set; }

        [Parameter] public string Title { get; set; }
        [Parameter] public CommandButtonType Type { get; set; }
        [Parameter] public CommandButtonOptions ButtonOption { get; set; }

        protected override void OnInitialized()
        {
            Column?.Commands.Add(this);
            Column?.Grid?.Register(this);
        }
    }

    public class GridEditSettings : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public bool AllowAdding { get; set; }
        [Parameter] public bool AllowEditing { get; set; }
        [Parameter] public bool AllowDeleting { get; set; }
        [Parameter] public EditMode Mode { get; set; }
        [Parameter] public DialogSettings Dialog { get; set; }
        [Parameter] public bool ShowDeleteConfirmDialog { get; set; }

        protected override void OnInitialized() => Grid?.Register(this);
    }

    public class GridPageSettings : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        /// <summary>Number of page buttons in the pager.</summary>
        [Parameter] public int PageCount { get; set; }
        /// <summary>true shows a choice of page sizes.</summary>
        [Parameter] public object PageSizes { get; set; }

        /// <summary>Rows per page; follows the page-size choice.</summary>
        public int PageSize { get; set; } = 12;

        protected override void OnInitialized() => Grid?.Register(this);
    }

    public class GridSelectionSettings : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public SelectionType Type { get; set; }
        /// <summary>A second click on the selected row clears the selection.</summary>
        [Parameter] public bool EnableToggle { get; set; }
        /// <summary>Rows are selected only through the check-box column.</summary>
        [Parameter] public bool CheckboxOnly { get; set; }
        [Parameter] public bool PersistSelection { get; set; }

        protected override void OnInitialized() => Grid?.Register(this);
    }

    public class GridFilterSettings : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public FilterType Type { get; set; }

        protected override void OnInitialized() => Grid?.Register(this);
    }

    /// <summary>Names the grid that rows may be dropped into; a drop within the own grid reorders it.</summary>
    public class GridRowDropSettings : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public string TargetID { get; set; }

        protected override void OnInitialized() => Grid?.Register(this);
    }

    /// <summary>The grid's event callbacks; several GridEvents in one grid all receive the events.</summary>
    public class GridEvents<TValue> : ComponentBase
    {
        [CascadingParameter] internal IGridHost Grid { get; set; }

        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionBegin { get; set; }
        [Parameter] public EventCallback<ActionEventArgs<TValue>> OnActionComplete { get; set; }
        [Parameter] public EventCallback<BeforeDataBoundArgs<TValue>> OnDataBound { get; set; }
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> OnToolbarClick { get; set; }
        [Parameter] public EventCallback<CommandClickEventArgs<TValue>> CommandClicked { get; set; }
        [Parameter] public EventCallback<ContextMenuClickEventArgs<TValue>> ContextMenuItemClicked { get; set; }
        [Parameter] public EventCallback<RecordClickEventArgs<TValue>> OnRecordClick { get; set; }
        [Parameter] public EventCallback<RowDragEventArgs<TValue>> RowDropped { get; set; }
        [Parameter] public EventCallback<RowDataBoundEventArgs<TValue>> RowDataBound { get; set; }

        protected override void OnInitialized() => Grid?.Register(this);
    }
}

namespace Syncfusion.Blazor
{
    /// <summary>Reads the properties that fields name: the name as written, else the same name in other case.</summary>
    internal static class StandInReflection
    {
        public static PropertyInfo Find(Type type, string name) =>
            string.IsNullOrEmpty(name) ? null
            : type.GetProperty(name) ?? type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

        public static object Get(object item, string name) =>
            item == null ? null : Find(item.GetType(), name)?.GetValue(item);

        public static string Text(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

        /// <summary>Each item's valueField (as TKey) and textField (as text); none while valueField is not known yet.</summary>
        public static List<KeyValuePair<TKey, string>> Options<TKey>(IEnumerable items, string valueField, string textField) =>
            (valueField == null ? Array.Empty<object>() : items ?? Array.Empty<object>()).Cast<object>()
                .Select(item => new KeyValuePair<TKey, string>(As<TKey>(Get(item, valueField)), Text(Get(item, textField))))
                .ToList();

        private static TKey As<TKey>(object value) =>
            value is TKey key ? key : value == null ? default : (TKey)Convert.ChangeType(value, typeof(TKey), CultureInfo.InvariantCulture);
    }
}
