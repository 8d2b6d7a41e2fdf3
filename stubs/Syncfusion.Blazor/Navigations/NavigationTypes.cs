// Stands in for Syncfusion's Blazor navigation types: own code written from the app's pages.
namespace Syncfusion.Blazor.Navigations
{
    /// <summary>A toolbar click: Item.Text is the clicked item's text.</summary>
    public class ClickEventArgs
    {
        public ClickedItem Item { get; set; }

        public class ClickedItem
        {
            public string Text { get; set; }
        }
    }

    public enum ExpandMode { Multiple }
}
