// Stand-in du module Parapheur de l'éditeur : module avec compteur, onglet de profil, dépendances et client d'API.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Module.Core;
using Module.Parapheur.Pages;

namespace Module.Parapheur
{
    /// <summary>
    /// Module Parapheur (stand-in).
    /// </summary>
    public class Parapheur : IModule, ICompteur, IProfil, IWebAssemblyHostBuilder
    {
        /// <inheritdoc />
        public int Identifiant => 1;

        /// <inheritdoc />
        public string Libelle => "Parapheur";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Parapheur/icone.svg";

        /// <inheritdoc />
        public string CompteurUrl => "api/navigation/1/compteur";

        /// <inheritdoc />
        public Core.Modeles.Profil Profil => new("Parapheur", MudBlazor.Icons.Material.Filled.Draw, builder =>
        {
            builder.OpenComponent<ProfilParapheur>(0);
            builder.CloseComponent();
        });

        /// <inheritdoc />
        public void InjecterDependances(WebAssemblyHostBuilder builder)
        {
            builder.Services.AddScoped<ParametresParapheur>();
        }
    }

    /// <summary>
    /// Paramètres du module, enregistrés par <see cref="Parapheur.InjecterDependances"/>.
    /// </summary>
    public class ParametresParapheur
    {
        /// <summary>
        /// Libellé du compteur.
        /// </summary>
        public string LibelleCompteur => "Documents à signer";
    }

    /// <summary>
    /// Client d'API du module, enregistré par l'analyse des modules.
    /// </summary>
    public class ClientApiParapheur : ClientApiBase
    {
        /// <summary>
        /// Constructeur.
        /// </summary>
        public ClientApiParapheur(HttpClient httpClient) : base(httpClient)
        {
        }

        /// <summary>
        /// Valeur du compteur du module.
        /// </summary>
        public async Task<string> ObtenirCompteur() => await HttpClient.GetStringAsync(new Parapheur().CompteurUrl);
    }
}
