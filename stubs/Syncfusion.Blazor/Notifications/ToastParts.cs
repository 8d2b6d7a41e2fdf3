// Stands in for Syncfusion's Blazor toast settings: own code written from the app's pages.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Notifications
{
    /// <summary>Corner of the toast: X "Left" or "Right", Y "Top" or "Bottom".</summary>
    public class ToastPosition : ComponentBase
    {
        [CascadingParameter] internal SfToast Toast { get; set; }

        [Parameter] public string X { get; set; }
        [Parameter] public string Y { get; set; }

        protected override void OnInitialized()
        {
            if (Toast != null)
                Toast.Position = this;
        }
    }

    public class ToastAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>Accepted; the toast shows without animation.</summary>
    public class ToastShowAnimationSettings : ComponentBase
    {
        [Parameter] public ToastEffect Effect { get; set; }
    }

    /// <summary>Accepted; the toast hides without animation.</summary>
    public class ToastHideAnimationSettings : ComponentBase
    {
        [Parameter] public ToastEffect Effect { get; set; }
    }

    public enum ToastEffect { FadeIn, FadeOut }
}
