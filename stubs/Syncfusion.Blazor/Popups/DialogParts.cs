// Stands in for Syncfusion's Blazor dialog parts and tooltip: own code written from the app's pages.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Popups
{
    /// <summary>The dialog's header and content.</summary>
    public class DialogTemplates : ComponentBase
    {
        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }

        /// <summary>
        /// Renders header and content itself, in place, whereas Syncfusion's DialogTemplates
        /// renders no markup and hands them to the enclosing SfDialog.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-dlg-header");
            builder.AddContent(2, Header);
            builder.CloseElement();
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "e-dlg-content");
            builder.AddContent(5, Content);
            builder.CloseElement();
        }
    }

    public class DialogButtons : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-footer-content");
            builder.AddContent(2, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>A button of the dialog, showing Content.</summary>
    public class DialogButton : ComponentBase
    {
        [Parameter] public string Content { get; set; }
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "type", "button");
            builder.AddAttribute(2, "class", IsPrimary ? "e-btn e-primary" : "e-btn");
            builder.AddAttribute(3, "onclick", OnClick);
            builder.AddContent(4, Content);
            builder.CloseElement();
        }
    }

    public class DialogEvents : ComponentBase
    {
        [CascadingParameter] internal SfDialog Dialog { get; set; }

        /// <summary>Raised when the modal overlay around the dialog is clicked.</summary>
        [Parameter] public EventCallback<MouseEventArgs> OnOverlayClick { get; set; }

        protected override void OnInitialized()
        {
            if (Dialog != null)
                Dialog.Events = this;
        }
    }

    /// <summary>Shows Content when the element that Target (a CSS selector) names is hovered: it becomes that element's title.</summary>
    public class SfTooltip : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }

        [Parameter] public string ID { get; set; }
        [Parameter] public string Target { get; set; }
        [Parameter] public string Content { get; set; }

        private string applied;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (applied == Target + "\n" + Content)
                return;
            applied = Target + "\n" + Content;
            try
            {
                // Only the first element matching Target gets Content, as the browser's native
                // title, whereas Syncfusion's SfTooltip shows its own popup for every matching
                // element.
                var element = await JS.InvokeAsync<IJSObjectReference>("document.querySelector", Target);
                if (element != null)
                {
                    await element.InvokeVoidAsync("setAttribute", "title", Content);
                    await element.DisposeAsync();
                }
            }
            catch (JSException)
            {
                // No element matches Target.
            }
        }
    }
}
