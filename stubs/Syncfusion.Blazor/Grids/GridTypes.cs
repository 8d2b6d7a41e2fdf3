// Stands in for Syncfusion's Blazor grid types (enums, event arguments, item models): own code written
// from the app's pages, with only the members they use.
namespace Syncfusion.Blazor.Grids
{
    /// <summary>What a grid action does; only the kinds the pages test for.</summary>
    public enum Action { Save, Delete, Refresh }

    public enum EditMode { Normal, Dialog }

    /// <summary>Column kinds; 0 (no member) is a plain column.</summary>
    public enum ColumnType { CheckBox = 1, Date, DateTime }

    public enum SelectionType { Single, Multiple }

    /// <summary>Filter UI; 0 (no member) is the filter row.</summary>
    public enum FilterType { Menu = 1 }

    public enum CommandButtonType { None }

    public class ActionEventArgs<T>
    {
        public Action RequestType { get; set; }
        /// <summary>"Add" or "Edit" for a save.</summary>
        public string Action { get; set; }
        public T Data { get; set; }
        public bool Cancel { get; set; }
    }

    public class BeforeDataBoundArgs<T> { }

    public class RowSelectEventArgs<T> { }

    public class CommandClickEventArgs<T>
    {
        public GridCommandColumn CommandColumn { get; set; }
        public T RowData { get; set; }
    }

    public class ContextMenuClickEventArgs<T>
    {
        public ContextMenuItemModel Item { get; set; }
        public RowDetails RowInfo { get; set; }

        public class RowDetails
        {
            public T RowData { get; set; }
        }
    }

    public class RecordClickEventArgs<T>
    {
        public T RowData { get; set; }
    }

    public class RowDataBoundEventArgs<T>
    {
        public T Data { get; set; }
        public RowElement Row { get; } = new RowElement();

        public class RowElement
        {
            internal List<string> Classes { get; } = new List<string>();

            /// <summary>Puts the CSS classes on the row's element.</summary>
            public void AddClass(string[] classes) => Classes.AddRange(classes);
        }
    }

    public class RowDragEventArgs<T>
    {
        public List<T> Data { get; set; }
        /// <summary>0-based index the dragged row moved to.</summary>
        public int DropIndex { get; set; }
    }

    public class ContextMenuItemModel
    {
        public string Text { get; set; }
        public string Target { get; set; }
        public string Id { get; set; }
    }

    public class CommandButtonOptions
    {
        public string IconCss { get; set; }
        public string CssClass { get; set; }
    }

    public class DialogSettings
    {
        public string Width { get; set; }
        public string Height { get; set; }
    }
}
