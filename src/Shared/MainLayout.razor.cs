/*
 * Main layout component that sets up theme, content and viewport data, then keeps the theme in
 * step with authentication. Initialization waits briefly for a valid authentication state and
 * applies the theme. It then loads host images and texts when none are cached, reads viewport
 * dimensions and shows the latest notification, with all of these loads running concurrently.
 * After the first render it subscribes to viewport changes and refreshes a CSS height variable on
 * every render. Theme and colour choices are written into the user's options and saved, and
 * DisposeAsync removes the theme handler and the viewport subscription.
 */
using BlazorAnimate;
using Blazor.Extensions.Logging;
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;
using CoreUiBlazor.Themes;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Authentification.Modeles;
using Authentification.Store;
using Blazored.SessionStorage;
using CoreUiBlazor.Shared;
using PSC.Blazor.Components.BrowserDetect;
using IAnimation = BlazorAnimate.IAnimation;

namespace CoreUiBlazor.Shared;

[Authorize]
public partial class MainLayout : LayoutComponentBase, IBrowserViewportObserver, IAsyncDisposable
{
    private NavMenu navMenu = null!;
    private ErrorBoundary errorBoundary = null!;
    private ErrorBoundary errorBoundaryDialog = null!;
    private DrawerVariant drawerVariant = DrawerVariant.Mini;
    private string prefersColorScheme = null!;
    private string heightMainContent;
    private bool chargement = true;
    private bool isDetect;
    /// <summary>
    /// Kept in a field so DisposeAsync can detach the exact delegate attached in
    /// OnInitializedAsync; it stays null if initialization never got that far, and removing null is
    /// a no-op.
    /// </summary>
    private EventHandler rechargerTheme;
    public  BrowserInfo Info { get; set; }

    public void OSArchitectureString(string cpu)
    {
        BrowserDetectService.SetCPUInfo(cpu);
    }

    public void OSUpdateString(string version)
    {
        BrowserDetectService.SetOSInfo(version);
    }

    [Inject]
    public BrowserDetectService BrowserDetectService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private Images ServiceImages { get; set; }

    [Inject]
    private Textes ServiceTextes { get; set; }

    [Inject]
    private Hotes ServiceHotes { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private BrowserService BrowserService { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    public IBrowserViewportService BrowserViewportService { get; set; } = null!;

    [Inject]
    private IDispatcher Dispatcher { get; set; } = null!;

    [Inject]
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; } = null!;

    [Inject]
    private ISessionStorageService SessionStorage { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    public bool DrawerOpen { get; set; }

    /// <summary>
    /// Starts from the factory's default for a null name until ChargerTheme replaces it.
    /// </summary>
    public Themes.ThemeBase Theme { get; set; } = Factory.CreerInstance(null);

    private DrawerVariant DrawerVariant
    {
        // On mobile or tablet the getter always returns Temporary, whatever was stored; the setter
        // only changes the variant used on desktop.
        get { return Ui.EstMobileOuTablette() ? DrawerVariant.Temporary : drawerVariant; }
        set { drawerVariant = value; }
    }

    public void ChangerTheme(string theme)
    {
        // Re-selecting the current theme, in any letter case, does nothing, so no option is saved.
        if (string.Equals(Theme.Nom, theme, StringComparison.CurrentCultureIgnoreCase))
            return;

        Theme = Factory.CreerInstance(theme);

        AuthentificationState.Value.Authentification.ModifierOption("theme", theme);
        Authentification.Modeles.Authentification.EnregistrerOptionsAsync(AuthentificationState.Value, HttpClient, Dispatcher, SessionStorage);

        StateHasChanged();
    }

    /// <summary>
    /// The saved "theme" option wins when it is non-empty; otherwise the "Parametres:Theme"
    /// configuration value is used.
    /// </summary>
    public async Task ChargerTheme()
    {
        string theme = string.Empty;

        var option = AuthentificationState.Value.Authentification.Options.FirstOrDefault(o => o.Cle == "theme");
        if (option is not null)
            theme = option.Valeur;

        if (string.IsNullOrEmpty(theme))
            theme = Configuration["Parametres:Theme"];

        Theme = Factory.CreerInstance(theme);

        // Only the exact value "sombre" selects dark styles: "sombre" gives "material-dark",
        // Bootstrap "dark" and scheme "dark", while any other value, null included, gives
        // "material", "light" and "light".
        var styleSyncFusion = theme == "sombre" ? "material-dark" : "material";
        prefersColorScheme = theme == "sombre" ? "dark" : "light";

        await JSRuntime.InvokeVoidAsync("setSyncfusionTheme", styleSyncFusion);

        var styleBootstrap = theme == "sombre" ? "dark" : "light";

        await JSRuntime.InvokeVoidAsync("setBootstrapTheme", styleBootstrap);

        await Task.CompletedTask;
    }

    /// <summary>
    /// Saves the colour as the "couleurPrincipale" option and re-renders.
    /// </summary>
    public void OptionTheme(string couleur)
    {
        ChangerCouleur(couleur);

        AuthentificationState.Value.Authentification.ModifierOption("couleurPrincipale", couleur);
        Authentification.Modeles.Authentification.EnregistrerOptionsAsync(AuthentificationState.Value, HttpClient, Dispatcher, SessionStorage);

        StateHasChanged();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // fireImmediately makes the service call NotifyBrowserViewportChangeAsync straight
            // away, so dimensions are refreshed as soon as the subscription is made.
            BrowserViewportService.SubscribeAsync(this, fireImmediately: true);
            DrawerOpen = false;
            StateHasChanged();
        }

        // Runs after every render, not just the first, so the height variable follows layout
        // changes; the app bar is the element class passed for the calculation.
        var classesCss = new List<string> { "mud-appbar" };
        await BrowserService.SetCssHeightVariable(heightMainContent, classesCss);

        await base.OnAfterRenderAsync(firstRender);
    }

    public async ValueTask DisposeAsync()
    {
        AuthentificationState.StateChanged -= rechargerTheme;
        await BrowserViewportService.UnsubscribeAsync(this);
    }

    /// <summary>
    /// Identifies this component as an observer to the viewport service.
    /// </summary>
    public Guid Id { get; } = Guid.NewGuid();

    public async Task NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
    {
        Ui.Dimensions = await BrowserService.GetDimensions();
        Ui.EstTablette = await BrowserService.IsTablet();
        // Renders through InvokeAsync because the notification comes from the viewport service
        // rather than from a UI event.
        await InvokeAsync(StateHasChanged);
    }

    ResizeOptions IBrowserViewportObserver.ResizeOptions { get; }

    protected override async Task OnInitializedAsync()
    {
        // Checks validity before each wait, so a state that is already valid causes no delay;
        // otherwise it waits at most twice 300 ms and then continues whether or not the state
        // became valid.
        for (int i = 0; !AuthentificationState.Value.Authentification.EstValide() && i < 2; i++)
        {
            await Task.Delay(300);
        }

        await ChargerTheme();

        var textes = ServiceTextes.ObtenirTextes();

        List<Task> taskList = new List<Task>();

        // Host lookup and the image and text initialization happen only when no texts are loaded
        // yet (null or empty).
        if (textes is null || (textes is not null && !textes.Any()))
        {
            var hote = await ServiceHotes.ObtenirHoteParUrl();
            taskList.Add(ServiceImages.Initialiser(hote.Identifiant));
            taskList.Add(ServiceTextes.Initialiser(hote.Identifiant));
        }

        var taskDimensions = BrowserService.GetDimensions();
        var taskEstTablette = BrowserService.IsTablet();

        taskList.Add(taskDimensions);
        taskList.Add(taskEstTablette);
        // La dernière notification de l'organisation s'affiche au chargement, pour un utilisateur connecté seulement (la
        // mise en page s'affiche aussi pendant la vérification de l'authentification, même sur la page de connexion).
        if (AuthentificationState.Value.Authentification.EstValide())
            taskList.Add(ChargerNotification());

        // Every queued load runs concurrently; if any of them throws, the exception propagates
        // from here and chargement stays true.
        await Task.WhenAll(taskList);

        // Both tasks have completed at this point, so Result returns without blocking.
        Ui.Dimensions = taskDimensions.Result;
        Ui.EstTablette = taskEstTablette.Result;

        chargement = false;

        // Reloads the theme whenever the authentication state changes to a valid one, until the
        // layout is disposed. An invalid state, or a sender that is not a State, is ignored.
        AuthentificationState.StateChanged += rechargerTheme = async (sender, _) =>
        {
            var state = sender as State<AuthentificationState>;
            if (state is null || (state is not null && !state.Value.Authentification.EstValide()))
            {
                return;
            }

            await ChargerTheme();
        };

        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        // Resets both error boundaries each time parameters are set, so a previously caught error
        // stops showing; the null checks cover the time before the references are assigned by
        // rendering.
        Recover();
    }

    private static void ChangerCouleur(string couleur)
    {
    }

    private async Task ChargerNotification()
    {
        var authentification = AuthentificationState.Value.Authentification;
        // Requests the notification history for the current organisation and user, for example
        // "api/notificationsHistorique/{org}/utilisateur/{user}".
        var reponse = await HttpClient.GetAsync($"api/notificationsHistorique/{authentification.Organisation.Identifiant}/utilisateur/{authentification.Utilisateur.Identifiant}");

        if (!reponse.IsSuccessStatusCode)
            return;

        var notifications = JsonConvert.DeserializeObject<JArray>(await reponse.Content.ReadAsStringAsync());

        // A failed request or an empty array shows no dialog.
        if (notifications is null || (notifications is not null && !notifications.Any()))
        {
            return;
        }

        // Only the first element's "Contenu" field is displayed.
        var contenu = notifications[0].Value<string>("Contenu");

        var parameters = new DialogParameters
        {
            { "Contenu", contenu }
        };

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
        };

        DialogService.Show<AvertissementAccueilDialog>("Informations", parameters, options);
    }

    private void DrawerToggle()
    {
        DrawerOpen = !DrawerOpen;
    }

    private void FermerMenu(bool byMouse = false)
    {
        // On mobile or tablet, a close triggered by the mouse is ignored; a close triggered any
        // other way still closes the drawer.
        if (Ui.EstMobileOuTablette() & byMouse)
            return;

        DrawerOpen = false;

        // Desktop also falls back to the Mini variant. For example, a mouse close on desktop gives
        // DrawerOpen false and Mini.
        if (Ui.EstMobileOuTablette())
            return;

        DrawerVariant = DrawerVariant.Mini;
    }

    private void OnResized(object sender, BrowserWindowSize size)
    {
        // Flips DrawerOpen and then flips it back, so it ends where it started, with two
        // re-renders queued.
        DrawerOpen = !DrawerOpen;
        InvokeAsync(StateHasChanged);
        DrawerOpen = !DrawerOpen;
        InvokeAsync(StateHasChanged);
    }

    private void OuvrirMenu()
    {
        // Only applies on desktop. It switches to Persistent and opens the drawer, and FermerMenu
        // undoes this by returning to Mini.
        if (Ui.EstMobileOuTablette())
            return;

        DrawerVariant = DrawerVariant.Persistent;
        DrawerOpen = true;
    }

    private void Recover()
    {
        errorBoundary?.Recover();
        errorBoundaryDialog?.Recover();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        // Hands Info to the detection service once, as soon as it is set. isDetect stops the extra
        // render triggered here from repeating the handoff and causing a render loop.
        if (Info is not null && !isDetect)
        {
            BrowserDetectService.SetBrowserInfo(Info);
            isDetect =  true;
            StateHasChanged();
        }

        base.OnAfterRender(firstRender);
    }
}
