/*
 * Handles the route carrying a request identifier. On initialization it asks the authentication
 * service to set connection information for the current user from that identifier, and then it
 * renders, inside a fade-in animation, a loading indicator, a failure message or a confirmation
 * message. The flags Chargement and Erreur are the only state linking initialization to rendering.
 * The boolean result of the authentication call decides which message replaces the loader.
 */
using Blazored.LocalStorage;
using BlazorAnimate;
using CoreUiBlazor.Services;
using CoreUiBlazor.Shared;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;
using System;
using System.Threading.Tasks;

namespace CoreUiBlazor.Pages
{
    [Authorize]
    [Route("/configuration-imprimante-virtuelle/{idDemande}")]
    public partial class InformationsPourImprimanteVirtuelle : ComponentBase
    {
        /// <summary>
        /// Bound from the {idDemande} segment of the route and passed unchanged to the
        /// authentication call.
        /// </summary>
        [Parameter]
        public string IdDemande { get; set; }

        [Inject]
        private CoreUiBlazor.Services.Authentification Auth { get; set; } = default!;


        [Inject]
        private IJSRuntime JsRuntime { get; set; } = default!;

        [Inject]
        private BrowserService BrowserService { get; set; } = default!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = default!;

        /// <summary>
        /// Starts true so that any render before the awaited authentication call returns shows the
        /// loading component.
        /// </summary>
        public bool Chargement { get; set; } = true;

        /// <summary>
        /// Only read once Chargement is false, and set only when the authentication call returns
        /// false.
        /// </summary>
        public bool Erreur { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Animate>(0);
            builder.AddComponentParameter(1, "Animation", Animations.FadeIn);
            builder.AddComponentParameter(2, "style", "height:100%");
            builder.AddComponentParameter(3, "Duration", TimeSpan.FromSeconds(1.2));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudContainer>(5);
                contenu.AddComponentParameter(6, "Class", "h-100");
                contenu.AddComponentParameter(7, "MaxWidth", MaxWidth.False);
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(conteneur =>
                {
                    // Loading takes priority over error, and error over success, so a stale Erreur
                    // is never shown while loading.
                    if (Chargement)
                    {
                        conteneur.OpenComponent<MudItem>(9);
                        conteneur.AddAttribute(10, "ChildContent", (RenderFragment)(element =>
                        {
                            element.OpenComponent<Partage.Composants.Chargement>(11);
                            element.CloseComponent();
                        }));
                        conteneur.CloseComponent();
                    }
                    else if (Erreur)
                    {
                        // The two messages use distinct sequence numbers (12 and 13) so the diff
                        // treats them as different content when the state changes.
                        conteneur.AddMarkupContent(12, "<p>Echec dans la configuration automatique de l'imprimante. Veuillez réessayer ou remplir les informations manuellement.</p>");
                    }
                    else
                    {
                        conteneur.AddMarkupContent(13, "<p>Votre imprimante virtuelle a été configurée. Vous pouvez fermer cette fenêtre et poursuivre votre impression.</p>");
                    }
                }));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            // Connexion en mode virtuel afin d'imprimer avec l'imprimante virtuelle
            var informationsDefinies = await Auth.SetterInformationsConnexionPourUtilisateurCourant(IdDemande);

            // Cleared once the call has returned, whatever its result, so the next render leaves
            // the loading state.
            Chargement = false;

            // A false result shows the failure message; true leaves Erreur false, which shows the
            // confirmation.
            if (!informationsDefinies)
            {
                Erreur = true;
            }

            await base.OnInitializedAsync();
        }
    }
}
