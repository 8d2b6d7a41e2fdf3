using Blazored.SessionStorage;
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

        [Inject]
        protected ISessionStorageService SessionStorage { get; set; }

        /// <summary>
        /// The user ID that the "Übersicht" keeps in the tab's session storage, else the signed-in user's (the first claim).
        /// </summary>
        protected async Task<string> GetUserID() =>
            await SessionStorage.GetItemAsync<string>("UserID") ?? (await authenticationStateTask).User.Claims.FirstOrDefault()?.Value;
    }
}
