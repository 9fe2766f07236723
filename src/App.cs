/*
 * Defines the root component, which builds its render tree by hand. It starts the Fluxor store,
 * cascades the authentication state, and routes URLs to pages in the application assembly and in
 * the assemblies from AssemblyScanning. Matched routes render through AuthorizeRouteView with
 * MainLayout. Refused visitors go either to the login redirect or to the profile page, and unknown
 * URLs show Erreur404 inside EmptyLayout.
 */
#pragma warning disable CA1050 // Déclarer des types dans des espaces de noms
namespace CoreUiBlazor
{
    #region Using

    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Fluxor.Blazor.Web;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Authorization;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Authorization;
    using Shared;
    using Partage.Composants.Helpers;
    using Extensibilite;

    #endregion

    /// <summary>
    /// Le composant Blazor principal des gestions des routes.
    /// <br>uniquement accessible pour les utilisateurs authentifiés</br>
    /// </summary>
    [Authorize]
    public class App : ComponentBase
    {
        /// <summary>
        /// Navigateur Blazor.
        /// </summary>
        [Inject] private NavigationManager Navigation { get; set; } = null!;

        /// <summary>
        /// Helper des ressources.
        /// </summary>
        [Inject] private ResourcesHelper ResourcesHelper{ get; set; } = null!;

        /// <summary>
        /// Construit l'arbre de rendu : initialisation du store, état d'authentification et routage.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // StoreInitializer is rendered first, ahead of all routed content, so the Fluxor store
            // is initialized before any page reads from it or dispatches to it.
            builder.OpenComponent<StoreInitializer>(0);
            builder.CloseComponent();
            builder.AddMarkupContent(1, "\r\n");
            // The sequence numbers 0 to 18 are fixed literals so Blazor's diffing can match frames
            // between renders; any new frame needs its own unique literal rather than a computed
            // value.
            builder.OpenComponent<CascadingAuthenticationState>(2);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(routeurBuilder =>
            {
                routeurBuilder.OpenComponent<Router>(4);
                routeurBuilder.AddAttribute(5, "AppAssembly", typeof(Program).Assembly);
                routeurBuilder.AddAttribute(6, "PreferExactMatches", true);
                // Pages in the assemblies listed here become routable alongside those in the
                // Program assembly; the list is rebuilt each time this fragment renders.
                routeurBuilder.AddAttribute(7, "AdditionalAssemblies",
                    (IEnumerable<Assembly>)AssemblyScanning.GetAssemblies().ToArray());
                routeurBuilder.AddAttribute(8, "Found", (RenderFragment<RouteData>)(routeData => vueBuilder =>
                {
                    vueBuilder.OpenComponent<AuthorizeRouteView>(9);
                    vueBuilder.AddAttribute(10, "RouteData", routeData);
                    vueBuilder.AddAttribute(11, "DefaultLayout", typeof(MainLayout));
                    // Reached when the matched page's authorization fails: a user whose identity
                    // exists but is not authenticated sees RedirectToLogin, while an authenticated
                    // user, or one with no identity at all, renders nothing and is sent to the
                    // relative path "profil".
                    vueBuilder.AddAttribute(12, "NotAuthorized",
                        (RenderFragment<AuthenticationState>)(context => refusBuilder =>
                        {
                            var identite = context.User.Identity;
                            if (identite != null && !identite.IsAuthenticated)
                            {
                                refusBuilder.OpenComponent<RedirectToLogin>(13);
                                refusBuilder.CloseComponent();
                                return;
                            }

                            Navigation.NavigateTo("profil");
                        }));
                    vueBuilder.CloseComponent();
                }));
                // An unmatched URL renders Erreur404 inside EmptyLayout, so MainLayout is not
                // applied to the error page.
                routeurBuilder.AddAttribute(14, "NotFound", (RenderFragment)(introuvableBuilder =>
                {
                    introuvableBuilder.OpenComponent<LayoutView>(15);
                    introuvableBuilder.AddAttribute(16, "Layout", typeof(EmptyLayout));
                    introuvableBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(pageBuilder =>
                    {
                        pageBuilder.OpenComponent<Erreur404>(18);
                        pageBuilder.CloseComponent();
                    }));
                    introuvableBuilder.CloseComponent();
                }));
                routeurBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
#pragma warning restore CA1050 // Déclarer des types dans des espaces de noms
