using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using ModelResources = CoreUiBlazor.Shared;
using Partage.Helpers.Extensions;
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;
using Partage.Composants.Helpers;
using Partage.Composants;

namespace CoreUiBlazor.Pages.Administration.Options
{
    /// <summary>
    /// Classe représentant la page des options générales de l'application
    /// </summary>
    [Authorize(Roles = "SuperAdministrateur")]
    [Authorize]
    [Route("/application/options")]
    public class OptionsApplication : ComponentBase
    {
        /// <summary>
        /// Le service permettant d'afficher des messages
        /// </summary>
        [Inject]
        private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Le service permettant de gérer la navigation.
        /// </summary>
        [Inject]
        private NavigationManager Navigation { get; set; }

        /// <summary>
        /// L'objet représentant la configuration permettant d'accéder aux options de l'application.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Le service d'envoi de requête http.
        /// </summary>
        [Inject]
        private HttpClient HttpClient { get; set; }

        /// <summary>
        /// Classe permettant d'accéder aux libellés.
        /// </summary>
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Construit le rendu du composant.
        /// </summary>
        /// <param name="builder">Le constructeur de rendu.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // This page only hosts the OptionsGenerale component; the page itself adds no markup.
            builder.OpenComponent<OptionsGenerale>(0);
            builder.CloseComponent();
        }

        /// <summary>
        /// Méthode invoquée à l'apparition du composant.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // When EstLocal returns false, the user is sent to the relative "profil" route, adding
            // a history entry rather than replacing it. Initialisation still continues to the base
            // call.
            if (!Navigation.EstLocal())
                Navigation.NavigateTo("profil", false, false);
            await base.OnInitializedAsync();
        }
    }
}
