/*
 * Renders a profile switch for receiving notifications, loads its value from the user
 * notifications endpoint and posts the profile back when the switch is clicked. Loading happens
 * once at start and again on every authentication state change, through a handler kept in a field.
 * Dispose removes that handler, so the store stops calling into a component that is gone. Saving
 * builds the profile from the signed-in user held in the authentication state and adds the
 * notification setting to it.
 */
using Authentification.Store;
using CoreUiBlazor.Shared;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants.Helpers;
using System.Net.Http.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Dynamic;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Composants.Profil;

[Authorize]
public class Notifications : ComponentBase, IDisposable
{
    public bool RecevoirNotifications { get; set; } = default!;
    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = default!;

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

    /// <summary>
    /// The handler is kept so Dispose can unsubscribe the very same delegate, because a lambda
    /// written inline could not be removed later.
    /// </summary>
    private EventHandler rechargerNotification;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(formulaire =>
        {
            formulaire.OpenComponent<MudText>(2);
            formulaire.AddAttribute(3, "Typo", Typo.h6);
            formulaire.AddAttribute(4, "Class", "titreProfil");
            formulaire.AddAttribute(5, "ChildContent", (RenderFragment)(titre =>
            {
                titre.AddContent(6, Resources.TitreNotifications);
            }));
            formulaire.CloseComponent();
            formulaire.OpenComponent<MudGrid>(7);
            formulaire.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(9);
                grille.AddAttribute(10, "Class", "mt-5");
                grille.AddAttribute(11, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSwitch<bool>>(12);
                    item.AddAttribute(13, "Color", Color.Primary);
                    item.AddAttribute(14, "Label", Resources.RecevoirNotificationsLabel);
                    item.AddAttribute(15, "title", Resources.RecevoirNotificationsLabel);
                    // The switch sends its click to Enregistrer, while ValueChanged below
                    // updates the bound flag.
                    item.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Enregistrer));
                    item.AddAttribute(17, "Value", RecevoirNotifications);
                    item.AddAttribute(18, "ValueChanged", EventCallback.Factory.Create<bool>(this, valeur => RecevoirNotifications = valeur));
                    item.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            formulaire.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private async Task Enregistrer()
    {
        // The user fields are copied from the authentication state, so Authentification and its
        // Utilisateur must be set when the click arrives.
        var objet = new
        {
            Nom = AuthentificationState.Value.Authentification.Utilisateur.Nom,
            Prenom = AuthentificationState.Value.Authentification.Utilisateur.Prenom,
            Email = AuthentificationState.Value.Authentification.Utilisateur.Email,
            TelephoneMobile = AuthentificationState.Value.Authentification.Utilisateur.TelephoneMobile,
            TelephoneFixe = AuthentificationState.Value.Authentification.Utilisateur.TelephoneFixe,
            ImageUrl = AuthentificationState.Value.Authentification.Utilisateur.ImageUrl,
            Notification = !RecevoirNotifications,
        };
        // The posted Notification is the inverse of the flag as read when this handler runs: with
        // RecevoirNotifications true, Notification is sent as false.
        await HttpClient.PostAsJsonAsync("MonProfil", objet);
    }

    /// <summary>
    /// The value is loaded once at start, then again whenever the authentication state changes, so
    /// the switch follows the signed-in user, until the component is disposed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await ObtenirNotification();
        // Subscribing and storing the delegate in the field happen in one expression, and each
        // state change awaits a full reload from the server.
        AuthentificationState.StateChanged += rechargerNotification = async (sender, _) =>
        {
            await ObtenirNotification();
        };

        await base.OnInitializedAsync();
    }

    private async Task ObtenirNotification()
    {
        // The body is read as text whatever the status code and parsed by Newtonsoft into an
        // ExpandoObject, whose Notification value is then cast to bool.
        var result = await HttpClient.GetAsync("api/utilisateur/notifications");
        var content = await result.Content.ReadAsStringAsync();

        ExpandoObject? notification = JsonConvert.DeserializeObject<ExpandoObject>(content, new ExpandoObjectConverter());
        // A null parse result leaves the flag as it was.
        if (notification != null)
        {
            RecevoirNotifications = (bool)notification.GetPropertyValueIgnoreCase("Notification");
        }
        // The component still re-renders here because this method also runs from the store's
        // event, outside Blazor's own event handling, where no render would follow by itself.
        StateHasChanged();
    }

    public void Dispose()
    {
        // Removing the stored delegate stops later state changes from reloading into a disposed
        // component.
        AuthentificationState.StateChanged -= rechargerNotification;
    }
}
