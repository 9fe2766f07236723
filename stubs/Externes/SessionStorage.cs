// Stand-in de Blazored.SessionStorage : le sessionStorage du navigateur via IJSRuntime, valeurs JSON (System.Text.Json).
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage
{
    /// <summary>Accès au sessionStorage du navigateur.</summary>
    public interface ISessionStorageService
    {
        /// <summary>Écrit une valeur (JSON).</summary>
        ValueTask SetItemAsync<T>(string key, T data);
        /// <summary>Lit une valeur (JSON) ; défaut si absente.</summary>
        ValueTask<T> GetItemAsync<T>(string key);
        /// <summary>Lit la chaîne brute stockée.</summary>
        ValueTask<string> GetItemAsStringAsync(string key);
        /// <summary>Supprime une clé.</summary>
        ValueTask RemoveItemAsync(string key);
    }

    internal class SessionStorageService(IJSRuntime js) : ISessionStorageService
    {
        public ValueTask SetItemAsync<T>(string key, T data) => js.InvokeVoidAsync("sessionStorage.setItem", key, JsonSerializer.Serialize(data));

        public async ValueTask<T> GetItemAsync<T>(string key)
        {
            var texte = await GetItemAsStringAsync(key);
            if (string.IsNullOrEmpty(texte)) return default;
            try { return JsonSerializer.Deserialize<T>(texte); }
            catch (JsonException) when (typeof(T) == typeof(string)) { return (T)(object)texte; }
        }

        public ValueTask<string> GetItemAsStringAsync(string key) => js.InvokeAsync<string>("sessionStorage.getItem", key);

        public ValueTask RemoveItemAsync(string key) => js.InvokeVoidAsync("sessionStorage.removeItem", key);
    }

    /// <summary>Enregistrement du service.</summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>Ajoute ISessionStorageService (scoped).</summary>
        public static IServiceCollection AddBlazoredSessionStorage(this IServiceCollection services)
            => services.AddScoped<ISessionStorageService, SessionStorageService>();
    }
}
