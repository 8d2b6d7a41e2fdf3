// Stands in for Syncfusion's Blazor accordion and tab child components: own code written from the app's pages.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Navigations
{
    public class AccordionItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>The tab's header text.</summary>
    public class TabHeader : ComponentBase
    {
        [Parameter] public string Text { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, Text);
    }

    public class TabEvents : ComponentBase
    {
        [CascadingParameter] internal SfTab Tab { get; set; }

        /// <summary>Raised once after the tab first rendered.</summary>
        [Parameter] public EventCallback<object> Created { get; set; }

        protected override void OnInitialized()
        {
            if (Tab != null)
                Tab.Events = this;
        }
    }
}
