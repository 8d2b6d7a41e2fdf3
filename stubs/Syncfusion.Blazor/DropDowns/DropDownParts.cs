// Stands in for Syncfusion's Blazor drop-down settings and types: own code written from the app's pages.
using Microsoft.AspNetCore.Components;

namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>A list that is told which item properties give each item's text and value.</summary>
    internal interface IFieldsHost
    {
        void SetFields(string text, string value);
    }

    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldsHost Host { get; set; }

        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }

        protected override void OnInitialized() => Host?.SetFields(Text, Value);
    }

    public class ListBoxFieldSettings : ComponentBase
    {
        [CascadingParameter] internal IFieldsHost Host { get; set; }

        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }

        protected override void OnInitialized() => Host?.SetFields(Text, Value);
    }

    /// <summary>Accepted; the list box always selects a single item.</summary>
    public class ListBoxSelectionSettings : ComponentBase
    {
        [Parameter] public SelectionMode Mode { get; set; }
        [Parameter] public bool ShowCheckbox { get; set; }
    }

    public enum SelectionMode { Single }

    public class ChangeEventArgs<TValue, TItem> { }
}
