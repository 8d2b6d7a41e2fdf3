// Stands in for Blazored.SessionStorage, which no registry here serves: the members the project
// calls, handing on to ASP.NET Core's ProtectedSessionStorage (the browser's session storage).
using Microsoft.AspNetCore.Components.Server.ProtectedBrowserStorage;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.SessionStorage
{
    public interface ISessionStorageService
    {
        ValueTask<T> GetItemAsync<T>(string key);
        ValueTask SetItemAsync<T>(string key, T data);
    }

    public class SessionStorageService : ISessionStorageService
    {
        private readonly ProtectedSessionStorage storage;

        public SessionStorageService(ProtectedSessionStorage storage)
        {
            this.storage = storage;
        }

        public async ValueTask<T> GetItemAsync<T>(string key)
        {
            var result = await storage.GetAsync<T>(key);
            return result.Success ? result.Value : default;
        }

        /// <summary>
        /// Encrypts data with ASP.NET Core data protection before it reaches session storage,
        /// unlike Blazored, which writes plain JSON.
        /// </summary>
        public ValueTask SetItemAsync<T>(string key, T data)
        {
            return storage.SetAsync(key, data);
        }
    }

    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
        {
            return services.AddScoped<ISessionStorageService, SessionStorageService>();
        }
    }
}
