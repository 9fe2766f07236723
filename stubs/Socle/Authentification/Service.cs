// Stand-in de la bibliothèque partagée de l'éditeur Authentification.Service : connexion et état d'authentification Blazor.
using System.Security.Claims;
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Microsoft.AspNetCore.Components.Authorization;
using Module.Core.Services;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Authentification.Service
{
    /// <summary>Connexion de l'utilisateur.</summary>
    public interface IAuthService
    {
        /// <summary>Connexion par nom et mot de passe (ou ticket).</summary>
        Task<bool> Login(string nomUtilisateur, string motDePasse);

        /// <summary>Connexion par clé d'API, éventuellement vers une autre organisation ("." = même organisation, service courant).</summary>
        Task<bool> LoginAvecApiKey(string apiKey, string identifiantSpecifique = null);
    }

    /// <summary>Connexion par l'API web.</summary>
    public class AuthService(HttpClient httpClient, IDispatcher dispatcher, ISessionStorageService sessionStorage,
        InitHttpClientService initHttpClient, AuthenticationStateProvider fournisseur) : IAuthService
    {
        /// <inheritdoc />
        public Task<bool> Login(string nomUtilisateur, string motDePasse)
            => Connecter("api/authentification/connexion", new { NomUtilisateur = nomUtilisateur, MotDePasse = motDePasse });

        /// <inheritdoc />
        public Task<bool> LoginAvecApiKey(string apiKey, string identifiantSpecifique = null)
            => Connecter("api/authentification/apikey", new { ApiKey = apiKey, IdentifiantSpecifique = identifiantSpecifique });

        private async Task<bool> Connecter(string url, object corps)
        {
            var reponse = await httpClient.PostAsync(url, ExtensionsHelpers.ContenuJson(corps));
            if (!reponse.IsSuccessStatusCode) return false;
            var authentification = JsonConvert.DeserializeObject<Modeles.Authentification>(await reponse.Content.ReadAsStringAsync());
            if (authentification?.EstValide() != true) return false;
            dispatcher.Dispatch(new AuthentificationAction(authentification));
            await sessionStorage.SetItemAsync("authentification", JsonConvert.SerializeObject(authentification));
            initHttpClient.Initialiser(authentification);
            (fournisseur as ApiAuthenticationStateProvider)?.Notifier(authentification);
            return true;
        }
    }

    /// <summary>État d'authentification Blazor tiré de l'authentification courante (restaurée du stockage de session au rechargement).</summary>
    public class ApiAuthenticationStateProvider(ISessionStorageService sessionStorage, IDispatcher dispatcher, InitHttpClientService initHttpClient)
        : AuthenticationStateProvider
    {
        private Modeles.Authentification courante;
        private Task restauration;

        /// <inheritdoc />
        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            await (restauration ??= Restaurer());
            if (courante?.EstValide() != true) return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity()));
            var revendications = courante.Roles.Select(r => new Claim(ClaimTypes.Role, r)).Prepend(new Claim(ClaimTypes.Name, courante.Utilisateur.NomUtilisateur ?? ""));
            return new AuthenticationState(new ClaimsPrincipal(new ClaimsIdentity(revendications, "ApiKey")));
        }

        /// <summary>Signale une nouvelle authentification.</summary>
        public void Notifier(Modeles.Authentification authentification)
        {
            restauration ??= Task.CompletedTask;
            courante = authentification;
            NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
        }

        private async Task Restaurer()
        {
            var json = await sessionStorage.GetItemAsync<string>("authentification");
            var authentification = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Modeles.Authentification>(json);
            if (authentification?.EstValide() != true || courante != null) return;
            courante = authentification;
            dispatcher.Dispatch(new AuthentificationAction(authentification));
            initHttpClient.Initialiser(authentification);
        }
    }
}
