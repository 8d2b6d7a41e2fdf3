using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace BlazorApp.Pages.Admin
{
    /// <summary>
    /// Base of the list pages: the signed-in user's state and the navigation.
    /// </summary>
    public class ListBase : ComponentBase
    {
        [CascadingParameter]
        protected Task<AuthenticationState> authenticationStateTask { get; set; }

        [Inject]
        protected NavigationManager NavigationManager { get; set; }
    }
}
