// Stand-in de la bibliothèque partagée de l'éditeur Partage.Helpers.Extensions : méthodes d'extension communes.
using System.Dynamic;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Module.Core;
using Module.Core.Modeles;
using Newtonsoft.Json;

namespace Partage.Helpers.Extensions
{
    /// <summary>Extensions du HttpClient (JSON Newtonsoft), des chaînes et de la configuration.</summary>
    public static class ExtensionsHelpers
    {
        /// <summary>GET et lecture JSON ; lève HttpRequestException hors 2xx.</summary>
        public static async Task<T> GetJsonAsync<T>(this HttpClient client, string url) => await Lire<T>(await client.GetAsync(url));

        /// <summary>GET et lecture JSON, mémorisé dans le cache de session.</summary>
        public static async Task<T> GetJsonCacheAsync<T>(this HttpClient client, string url, CacheSession cache)
        {
            var valeur = cache.Obtenir<T>(url);
            if (valeur == null) cache.Ajouter(url, valeur = await client.GetJsonAsync<T>(url));
            return valeur;
        }

        /// <summary>POST JSON et lecture JSON.</summary>
        public static async Task<T> PostJsonAsync<T>(this HttpClient client, string url, object contenu) => await Lire<T>(await client.PostAsync(url, ContenuJson(contenu)));

        /// <summary>PUT JSON et lecture JSON.</summary>
        public static async Task<T> PutJsonAsync<T>(this HttpClient client, string url, object contenu) => await Lire<T>(await client.PutAsync(url, ContenuJson(contenu)));

        /// <summary>POST JSON et lecture du contenu d'une enveloppe RetourApi (défaut en cas d'erreur).</summary>
        public static async Task<T> PostRetourApiAsync<T>(this HttpClient client, string url, object contenu)
            => await client.PostJsonAsync<RetourApi<T>>(url, contenu) is { Error: false } retour ? retour.Payload : default;

        /// <summary>Envoi multipart d'un fichier.</summary>
        public static Task<HttpResponseMessage> UploadFile(this HttpClient client, byte[] contenu, string url, string nomFichier, string nomChamp = "fichier")
            => client.PostAsync(url, new MultipartFormDataContent { { new ByteArrayContent(contenu), nomChamp, nomFichier } });

        /// <summary>Envoi multipart d'un flux.</summary>
        public static Task<HttpResponseMessage> UploadFile(this HttpClient client, StreamContent contenu, string url, string nomFichier, string nomChamp)
            => client.PostAsync(url, new MultipartFormDataContent { { contenu, nomChamp, nomFichier } });

        /// <summary>Vrai si le texte se lit comme un T non nul.</summary>
        public static bool EstJson<T>(this string texte)
        {
            if (string.IsNullOrWhiteSpace(texte)) return false;
            try { return JsonConvert.DeserializeObject<T>(texte) != null; }
            catch (JsonException) { return false; }
        }

        /// <summary>Vrai pour "true" ou "false".</summary>
        public static bool EstBool(this string texte) => texte is "true" or "false";

        /// <summary>Tronque le texte à la longueur donnée (avec « … »).</summary>
        public static string CouperChaine(this string texte, int longueur)
            => texte == null || texte.Length <= longueur ? texte : texte[..longueur] + "…";

        /// <summary>Vrai quand l'application tourne sur une adresse de bouclage (usage local).</summary>
        public static bool EstLocal(this NavigationManager navigation) => new Uri(navigation.BaseUri).IsLoopback;

        /// <summary>Valeur d'une propriété sans tenir compte de la casse (null si absente).</summary>
        public static object GetPropertyValueIgnoreCase(this ExpandoObject objet, string nom)
            => objet.FirstOrDefault(p => string.Equals(p.Key, nom, StringComparison.OrdinalIgnoreCase)).Value;

        /// <summary>URL absolue d'un chemin relatif de l'API web.</summary>
        public static string ObtenirUrlAbsolue(this IConfiguration configuration, string urlRelative)
            => configuration.ObtenirUrlSocleWeb() + urlRelative?.TrimStart('/');

        /// <summary>Adresse de l'API web (Parametres:UrlSocleWeb), terminée par « / ».</summary>
        public static string ObtenirUrlSocleWeb(this IConfiguration configuration)
            => (configuration["Parametres:UrlSocleWeb"] ?? "").TrimEnd('/') + "/";

        /// <summary>Thème par défaut (Parametres:Theme).</summary>
        public static string ObtenirTheme(this IConfiguration configuration) => configuration["Parametres:Theme"];

        internal static StringContent ContenuJson(object contenu) => new(JsonConvert.SerializeObject(contenu), Encoding.UTF8, "application/json");

        private static async Task<T> Lire<T>(HttpResponseMessage reponse)
        {
            reponse.EnsureSuccessStatusCode();
            var texte = await reponse.Content.ReadAsStringAsync();
            return string.IsNullOrEmpty(texte) ? default : JsonConvert.DeserializeObject<T>(texte);
        }
    }
}
