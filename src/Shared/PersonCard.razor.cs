/*
 * Shows the signed-in user's card from the Fluxor authentication state. Initialisation polls that
 * state every 100 ms until it is valid. ObtenirAvatar then uses the user's image URL, or a
 * generated avatar when that URL is empty or is the stock image.
 */
using Authentification.Store;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace CoreUiBlazor.Shared;

[Authorize]
public partial class PersonCard : FluxorComponent
{
    [Inject]
    private Avatar Avatar { get; set; }

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // The polling has no timeout, so initialisation waits for as long as the state stays
        // invalid.
        while (!AuthentificationState.Value.Authentification.EstValide())
        {
            await Task.Delay(100);
        }

        await base.OnInitializedAsync();
    }

    private string ObtenirAvatar()
    {
        var avatar = AuthentificationState.Value.Authentification.Utilisateur.ImageUrl;

        // ToLower makes the comparison case-insensitive, so ".../Images/Avatar.png" also counts as
        // the stock image.
        if ((string.IsNullOrEmpty(avatar) || avatar.ToLower().EndsWith("images/avatar.png")))
        {
            return Avatar.ObtenirUrl(AuthentificationState.Value.Authentification.Utilisateur.Identifiant, true);
        }

        return avatar;
    }
}
