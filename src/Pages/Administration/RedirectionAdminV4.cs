/*
 * Page open to three administrator roles that renders only a redirection heading, while its
 * initialization passes the current user from the Fluxor authentication state to
 * CompatibiliteV4.OuvrirAdministration.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants.Helpers;
using Partage.Helpers;
using static Partage.Composants.Messages.Messages;

namespace CoreUiBlazor.Pages.Administration;

[Authorize]
[Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
[Route("/administration/redirectionV4")]
public class RedirectionAdminV4 : ComponentBase
{
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = default!;
    [Inject]
    private Compatibilite.V4 CompatibiliteV4 { get; set; } = default!;
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<h3>Redirection...</h3>");
    }

    protected override Task OnInitializedAsync()
    {
        // The user is read from the store's current value at initialization, and the call runs
        // before the base initialization.
        CompatibiliteV4.OuvrirAdministration(this.AuthentificationState.Value.Authentification.Utilisateur);
        return base.OnInitializedAsync();
    }
}
