using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Shared;

/// <summary>
/// ## Injection ##
/// @inject NavigationManager Navigation
/// [CascadingParameter]
/// private Task<AuthenticationState> AuthenticationStateTask { get; set; }
/// </summary>
[Authorize]
public class RedirectToLogin : ComponentBase
{
    [Inject]
    private NavigationManager Navigation { get; set; }
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    [CascadingParameter]
    private Task<AuthenticationState> AuthenticationStateTask { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The cascading task can resolve to null state or a null identity; both count as
        // anonymous.
        var state = await AuthenticationStateTask;

        if (state is null || state.User.Identity is null || !state.User.Identity.IsAuthenticated)
        {
            var relativePath = Navigation.ToBaseRelativePath(Navigation.Uri);
            // An empty path goes straight to "/" with no returnUrl; otherwise the current relative
            // path is passed encoded, with its own query string, e.g. "dossiers/12?onglet=2" gives
            // "/?returnUrl=dossiers%2F12%3Fonglet%3D2&origin=v5".
            var parameters = string.IsNullOrWhiteSpace(relativePath) ? "/" : $"/?returnUrl={Uri.EscapeDataString(relativePath)}&origin=v5";

            // Forcing a full load leaves the Blazor router so the login page is served by the
            // host.
            Navigation.NavigateTo(parameters, true);
        }
    }
}
