/*
 * Lets the user pick a TypeMessage value in a profile select, where 1 is labelled Production and 2
 * is labelled Test. The choice is saved on the server first; after that the Fluxor authentication
 * state and its copy in session storage are updated. The starting value comes from the
 * authentication state at initialization. A change shows at once, goes to the server as a query
 * parameter, and is rolled back to the stored value when the server answers with an error status.
 */
using System.Net.Http.Json;
using Authentification.Store;
using Blazored.SessionStorage;
using CoreUiBlazor.Services;
using CoreUiBlazor.Shared;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Partage.Composants.Helpers;
using MudBlazor;
using System.Dynamic;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Composants.Profil;

[Authorize]
public class Options : FluxorComponent
{
    public int TypeMessage { get; set; }
    public string? NombreMessagePage { get; set; }
    public string? SelectPageAccueil { get; set; }

    [Inject]
    private ISessionStorageService SessionStorage { get; set; }
    [Inject]
    private ISnackbar Snackbar { get; set; }
    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = default!;

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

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
                titre.AddContent(6, Resources.TitreOptions);
            }));
            formulaire.CloseComponent();
            formulaire.OpenComponent<MudGrid>(7);
            formulaire.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(9);
                grille.AddAttribute(10, "xs", 12);
                grille.AddAttribute(11, "sm", 6);
                grille.AddAttribute(12, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudSelect<int>>(13);
                    item.AddAttribute(14, "AnchorOrigin", Origin.BottomCenter);
                    item.AddAttribute(15, "Label", Resources.TypeMessage);
                    item.AddAttribute(16, "Value", TypeMessage);
                    item.AddAttribute(17, "ValueChanged", EventCallback.Factory.Create<int>(this, ModifierNavigation));
                    item.AddAttribute(18, "ChildContent", (RenderFragment)(liste =>
                    {
                        liste.OpenComponent<MudSelectItem<int>>(19);
                        liste.AddAttribute(20, "Value", 1);
                        liste.AddAttribute(21, "ChildContent", (RenderFragment)(libelle =>
                        {
                            libelle.AddContent(22, "Production");
                        }));
                        liste.CloseComponent();
                        liste.OpenComponent<MudSelectItem<int>>(23);
                        liste.AddAttribute(24, "Value", 2);
                        liste.AddAttribute(25, "ChildContent", (RenderFragment)(libelle =>
                        {
                            libelle.AddContent(26, "Test");
                        }));
                        liste.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            formulaire.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        // Authentification and its Navigation must already be present in the state when the
        // component initializes.
        TypeMessage = AuthentificationState.Value.Authentification.Navigation.TypeMessage;
        base.OnInitialized();
    }

    private async Task ModifierNavigation(int typeMessage)
    {
        // The new value is set before the request, so the select keeps showing the new choice
        // while the call is in flight.
        TypeMessage = typeMessage;

        // An error answer puts the saved mode back and shows an error, changing nothing else.
        if (!(await HttpClient.GetAsync($"MonProfil/ModifierNavigation?typeMsg={typeMessage}")).IsSuccessStatusCode)
        {
            // The stored value has not been touched yet, so reading it back restores the previous
            // choice: switching from 1 to 2 with a failing call shows 1 again.
            TypeMessage = AuthentificationState.Value.Authentification.Navigation.TypeMessage;
            Snackbar.Add(Resources.ErreurSauvegarde, Severity.Error);
            return;
        }

        // Only after a successful call is the state object changed in place and then dispatched,
        // so the action carries the already updated Authentification.
        AuthentificationState.Value.Authentification.Navigation.TypeMessage = typeMessage;
        Dispatcher.Dispatch(new AuthentificationAction(AuthentificationState.Value.Authentification));
        // The whole Authentification object, now holding the new value, is written as JSON under
        // the authentification key, so the session copy matches the store.
        await SessionStorage.SetItemAsync("authentification", JsonConvert.SerializeObject(AuthentificationState.Value.Authentification));

        Snackbar.Add("Le mode de navigation a bien été modifié", Severity.Success);
    }
}
