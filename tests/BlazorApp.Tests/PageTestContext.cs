/*
 * Builds the bUnit context that the page tests render into, with the UI services the pages inject
 * and an authorization state that is either signed in with one role and user ID or anonymous. The
 * session storage lives in a dictionary that the same instance exposes, so tests can inspect or
 * prefill it. PageTo pages a grid forward until a row with some text shows.
 */
using Blazored.SessionStorage;
using BlazorApp.Shared;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Radzen;

namespace BlazorApp.Tests
{
    /// <summary>
    /// A bUnit context with the services Program registers, a signed-in user in the given role
    /// and a session storage kept in memory.
    /// </summary>
    public class PageTestContext : BunitContext
    {
        /// <summary>
        /// One instance per context, registered as a singleton below, so what the pages store is
        /// visible through Items.
        /// </summary>
        public MemorySessionStorage SessionStorage { get; } = new();

        public PageTestContext(string role = null, string userId = "user-1")
        {
            // In loose mode, JavaScript calls the test has not set up return default values
            // instead of failing the render.
            JSInterop.Mode = JSRuntimeMode.Loose;
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            var auth = AddAuthorization();
            // With no role the authorization state stays anonymous.
            if (role != null)
            {
                // The NameIdentifier claim carries userId, so pages that read the current user's
                // ID get "user-1" by default, or whatever the test passes.
                auth.SetAuthorized(userId).SetRoles(role).SetClaims(new System.Security.Claims.Claim(System.Security.Claims.ClaimTypes.NameIdentifier, userId));
            }
            Services.AddSingleton<ISessionStorageService>(SessionStorage);
            Services.AddHttpContextAccessor();
            Services.AddScoped<DialogService>();
            Services.AddScoped<NotificationService>();
            Services.AddScoped<TooltipService>();
            Services.AddScoped<ContextMenuService>();
            Services.AddScoped<MenuService>();
            Services.AddScoped<ThemeState>();
            Services.AddScoped<ExampleService>();
        }

        // Pages a grid forward until a row with the text shows.
        public static void PageTo<T>(IRenderedComponent<T> cut, string text, TimeSpan? timeout = null) where T : Microsoft.AspNetCore.Components.IComponent
        {
            // Waits for the first data rows, so the loop below does not start clicking before the
            // grid has loaded.
            cut.WaitForState(() => cut.FindAll("tr.rz-data-row").Count > 0, timeout);
            while (!cut.FindAll("tr.rz-data-row").Any(r => r.TextContent.Contains(text)))
                cut.Find(".rz-pager-next").Click();
        }
    }

    public class MemorySessionStorage : ISessionStorageService
    {
        public Dictionary<string, object> Items { get; } = new();

        /// <summary>
        /// A missing key returns default(T). A stored value is cast to T, so reading it as a
        /// different type throws InvalidCastException.
        /// </summary>
        public ValueTask<T> GetItemAsync<T>(string key) => ValueTask.FromResult(Items.TryGetValue(key, out var value) ? (T)value : default);

        public ValueTask SetItemAsync<T>(string key, T data)
        {
            // Setting an existing key overwrites its value.
            Items[key] = data;
            return ValueTask.CompletedTask;
        }
    }
}
