// Stand-in de la bibliothèque partagée de l'éditeur Compatibilite : passage vers l'ancienne application V4.
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Partage.Helpers.Extensions;

namespace Compatibilite
{
    /// <summary>Compatibilité avec l'application V4 servie par l'API web.</summary>
    public class V4(HttpClient httpClient, NavigationManager navigation, IConfiguration configuration)
    {
        /// <summary>Navigation complète vers une URL absolue telle quelle, ou vers le chemin relatif de la V4 avec l'utilisateur dans la requête.</summary>
        public Task Redirection(string nomUtilisateur, string cheminOuUrl)
        {
            var url = cheminOuUrl;
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                url = configuration.ObtenirUrlAbsolue("v4/" + url?.TrimStart('/'));
                if (!string.IsNullOrEmpty(nomUtilisateur)) url += (url.Contains('?') ? "&" : "?") + "utilisateur=" + Uri.EscapeDataString(nomUtilisateur);
            }
            navigation.NavigateTo(url, forceLoad: true);
            return Task.CompletedTask;
        }

        /// <summary>URL d'accueil V4 de l'organisation ("" si elle n'est pas en V4).</summary>
        public async Task<string> ObtenirUrlAccueil(long idOrganisation)
            => await httpClient.GetJsonAsync<string>($"api/v4/accueil/{idOrganisation}") ?? "";

        /// <summary>Termine la session V4 (erreurs ignorées).</summary>
        public async Task Deconnexion(string authentification, bool b)
        {
            try { await httpClient.PostAsync("api/v4/deconnexion", null); }
            catch (HttpRequestException) { }
        }

        /// <summary>Ouvre l'administration V4 pour l'utilisateur.</summary>
        public void OuvrirAdministration(Authentification.Modeles.Utilisateur utilisateur)
            => navigation.NavigateTo(configuration.ObtenirUrlAbsolue("v4/administration?utilisateur=" + Uri.EscapeDataString(utilisateur?.NomUtilisateur ?? "")), forceLoad: true);
    }
}
