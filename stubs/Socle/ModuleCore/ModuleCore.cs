// Stand-in de la bibliothèque partagée de l'éditeur Module.Core : modules, menus, caches et client d'API de base.
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Partage.Helpers.Extensions;

namespace Module.Core
{
    /// <summary>Module chargé par l'hôte.</summary>
    public interface IModule
    {
        /// <summary>Identifiant du module.</summary>
        int Identifiant { get; }
        /// <summary>Libellé du module.</summary>
        string Libelle { get; }
        /// <summary>Icône du module.</summary>
        string ImageUrl { get; }
    }

    /// <summary>Module doté d'un compteur.</summary>
    public interface ICompteur
    {
        /// <summary>URL du compteur.</summary>
        string CompteurUrl { get; }
    }

    /// <summary>Module ajoutant un onglet au profil.</summary>
    public interface IProfil
    {
        /// <summary>Onglet de profil du module.</summary>
        Modeles.Profil Profil { get; }
    }

    /// <summary>Module enregistrant ses propres dépendances.</summary>
    public interface IWebAssemblyHostBuilder
    {
        /// <summary>Ajoute les services du module.</summary>
        void InjecterDependances(WebAssemblyHostBuilder builder);
    }

    /// <summary>Menu où figure un élément.</summary>
    public enum Menu { Haut, Gauche }

    /// <summary>Élément de menu d'un module.</summary>
    public class ElementMenu
    {
        /// <summary>Menu de l'élément.</summary>
        public Menu Menu { get; set; }
        /// <summary>Libellé.</summary>
        public string Libelle { get; set; }
        /// <summary>URL relative.</summary>
        public string Url { get; set; }
        /// <summary>Icône.</summary>
        public string Icone { get; set; }
    }

    /// <summary>Cache applicatif des modules et de leur navigation.</summary>
    public static class Cache
    {
        private static readonly List<IModule> modules = [];
        private static readonly Dictionary<string, IEnumerable<ElementMenu>> navigations = [];

        /// <summary>Ajoute un module (une fois par type).</summary>
        public static void Ajouter(IModule module)
        {
            if (!modules.Any(m => m.GetType() == module.GetType())) modules.Add(module);
        }

        /// <summary>Vide les menus mémorisés.</summary>
        public static void InitialiserElementsMenu() => navigations.Clear();

        /// <summary>Modules chargés.</summary>
        public static IEnumerable<IModule> ObtenirModules() => modules;

        /// <summary>Éléments de menu du module pour l'utilisateur connecté (GET api/navigation/{idModule}).</summary>
        public static async Task<IEnumerable<ElementMenu>> ObtenirNavigation(IModule module, HttpClient httpClient, Authentification.Modeles.Authentification authentification)
        {
            if (authentification?.EstValide() != true) return [];
            var cle = $"{module.Identifiant}|{authentification.ApiKey}|{authentification.Organisation?.Identifiant}|{authentification.Service?.Identifiant}";
            if (navigations.TryGetValue(cle, out var elements)) return elements;
            try { elements = await httpClient.GetJsonAsync<List<ElementMenu>>($"api/navigation/{module.Identifiant}") ?? []; }
            catch (HttpRequestException) { return []; }
            return navigations[cle] = elements;
        }
    }

    /// <summary>Cache de la session en mémoire.</summary>
    public class CacheSession
    {
        private readonly Dictionary<string, object> valeurs = [];

        /// <summary>Valeur d'une clé (défaut si absente).</summary>
        public T Obtenir<T>(string cle) => valeurs.TryGetValue(cle, out var v) && v is T t ? t : default;

        /// <summary>Ajoute ou remplace une valeur.</summary>
        public void Ajouter(string cle, object valeur) => valeurs[cle] = valeur;

        /// <summary>Vide le cache.</summary>
        public void Vider() => valeurs.Clear();
    }

    /// <summary>Base des clients d'API.</summary>
    public abstract class ClientApiBase
    {
        /// <summary>Constructeur.</summary>
        protected ClientApiBase(HttpClient httpClient) => HttpClient = httpClient;

        /// <summary>Client HTTP de l'API.</summary>
        protected HttpClient HttpClient { get; }
    }
}

namespace Module.Core.Outils
{
    /// <summary>Fichier (nommé seulement par un alias).</summary>
    public class FileData
    {
    }
}
