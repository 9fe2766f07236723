/*
 * Lets the user switch their session to another service of their organisation. On initialisation,
 * ChargerService fills the list from a session cache or from the API, and the dialog closes at
 * once with an info message if the list is empty. A search field filters the grid, and selecting a
 * row runs ChangerService and then Valider. Valider asks the API to change service, clears the
 * session cache, logs in again with the stored API key and navigates to /profil. Chargement is
 * shared between loading and switching: while it is true, the content shows a loading component
 * and the actions are hidden.
 */
using System.Text;
using Authentification.Modeles;
using Authentification.Service;
using Authentification.Store;
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Module.Core;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Grids;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using SpanJson;

namespace CoreUiBlazor.Composants.Dialog;

[Authorize]
public class ServiceDialog : FluxorComponent
{
    [Inject] private CacheSession CacheSession { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private NavigationManager Navigation { get; set; }
    [Inject] private IAuthService AuthService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    /// <summary>
    /// Chargement is true while the list loads and while a service change is in progress. The
    /// render then replaces the grid with the loading component and shows no cancel button.
    /// </summary>
    public bool Chargement { get; set; }
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;
    /// <summary>
    /// The grid reference is captured during render. It is null until the grid has rendered once.
    /// </summary>
    public SfGrid<Authentification.Modeles.Service> DefaultGrid;
    /// <summary>
    /// This list is the grid's DataSource. ChargerService replaces it as a whole, with the cached
    /// list, a freshly fetched list, or an empty list after an error.
    /// </summary>
    List<Authentification.Modeles.Service> services = new();
    /// <summary>
    /// Holds the last row picked. Valider only acts when it is set and differs from the current
    /// service.
    /// </summary>
    private Authentification.Modeles.Service selectedService;
    /// <summary>
    /// Bound to the search field's value and passed to every row as the text to highlight.
    /// </summary>
    public string ValeurRecherche { get; set; } = "";

    /// <summary>
    /// Waits 500 ms, then lowercases the text and runs the grid's search. Earlier calls are not
    /// cancelled: typing "a" and then "ab" quickly starts two delayed searches, which run in turn,
    /// the last one with "ab".
    /// </summary>
    public static async Task SearchKeyUp<T>(string text, SfGrid<T> grid)
    {
        if (grid == null) return;
        await Task.Delay(500);
        text = text.ToLower();
        await grid.SearchAsync(text);
    }

    /// <summary>
    /// Uses the first selected record. If nothing is selected, ChangerService receives null and
    /// returns without doing anything.
    /// </summary>
    public async Task SelectionChanged()
    {
        await ChangerService(DefaultGrid.SelectedRecords.FirstOrDefault());
    }

    /// <summary>
    /// Setting Chargement before the first await makes the initial render show the loading
    /// component. It is cleared only after the list is loaded.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Chargement = true;
        await ChargerService();
        await base.OnInitializedAsync();
        Chargement = false;
        if (!services.Any())
        {
            Snackbar.Add("Aucun autre service disponible", Severity.Info);
            // Close reports Ok(true) here too, although no service was changed.
            Close();
        }
    }

    private async Task ChangerService(Authentification.Modeles.Service service)
    {
        if(service == null) return;
        selectedService = service;
        await Valider();
    }


    private async Task ChargerService()
    {
        // The key is a constant. Every opening of this dialog in the session reuses the cached
        // list until Valider calls CacheSession.Vider.
        var cleCache = $"servicesMembre";
        // A null result is treated as a cache miss and leads to the API call below.
        services = CacheSession.Obtenir<List<Authentification.Modeles.Service>>(cleCache);
        if (services != null)
        {
            return;
        }
        var authentification = AuthentificationState.Value.Authentification;
        var reponse = await HttpClient.GetAsync($"api/services/{authentification.Organisation.Identifiant}/utilisateur/{authentification.Utilisateur.Identifiant}");
        // An error answer leaves the list empty, and uncached, so the dialog closes with its info
        // message.
        if (!reponse.IsSuccessStatusCode)
        {
            services = new List<Authentification.Modeles.Service>();
            return;
        }
        // The response body is read as raw bytes and deserialized with SpanJson's UTF-8
        // serializer.
        var lstServices =
            JsonSerializer.Generic.Utf8.Deserialize<List<Authentification.Modeles.Service>>(await reponse.Content
                .ReadAsByteArrayAsync());
        // Null entries and the current service are removed. For example, services A, B and C with
        // current service B leave A and C, and that filtered list is what gets cached.
        services = lstServices.Where(d => d != null && d.Identifiant != AuthentificationState.Value.Authentification
            .Service.Identifiant).ToList();
        CacheSession.Ajouter(cleCache, services);
    }

    private void Close()
    {
        MudDialog.Close(DialogResult.Ok(true));
    }

    /// <summary>
    /// Adapter for the text field's TextChanged callback. The static overload returns early while
    /// DefaultGrid has not been captured yet.
    /// </summary>
    private Task SearchKeyUp(string text)
        => SearchKeyUp(text, DefaultGrid!);


    /// <summary>
    /// Returns without closing when nothing is selected or the selected service is already the
    /// current one. Once the PUT has been attempted, the finally block closes the dialog on every
    /// path, whether it succeeded, returned early or threw.
    /// </summary>
    private async Task Valider()
    {
        if(selectedService == null) return;
        if (selectedService.Identifiant == AuthentificationState.Value.Authentification.Service.Identifiant) return;
        Chargement = true;
        try
        {
            // The change is requested with an empty form-encoded body. The target service is
            // identified only by the URL.
            var reponse = await HttpClient.PutAsync($"api/authentification/service/{selectedService.Identifiant}",
                new StringContent("", Encoding.UTF8, "application/x-www-form-urlencoded"));
            if (!reponse.IsSuccessStatusCode)
            {
                Snackbar.Add("Une erreur est survenue lors du changement de service", Severity.Error);
                return;
            }

            // The cache is cleared only after the server accepts the change. The cached services
            // list and other session entries therefore get reloaded for the new service.
            CacheSession.Vider();

            // Logging in again with the stored API key refreshes the authentication state so that
            // it reflects the new service. If this fails, the user gets the same error message as
            // for a failed PUT.
            if (!await AuthService.LoginAvecApiKey(AuthentificationState.Value.Authentification.ApiKey, "."))
            {
                Snackbar.Add("Une erreur est survenue lors du changement de service", Severity.Error);
                return;
            }

            // Navigates within the app, without a full page reload, and adds a history entry
            // rather than replacing the current one.
            Navigation.NavigateTo("/profil", false, false);
        }
        finally
        {
            // Because the close happens in finally, an error snackbar appears after the dialog has
            // already closed.
            Close();
            Chargement = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "service");
        builder.AddAttribute(2, "style", "cursor: context-menu");
        builder.OpenComponent<MudBlazor.MudDialog>(3);
        builder.AddAttribute(4, "Style", "min-width: 320px;");
        builder.AddAttribute(5, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(6);
            titre.AddAttribute(7, "MudDialog", MudDialog);
            titre.AddAttribute(8, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        builder.AddAttribute(9, "DialogContent", (RenderFragment)(contenu =>
        {
            // While loading, nothing but the loading component is rendered. The grid is not
            // rendered, so DefaultGrid keeps its previous value.
            if (Chargement)
            {
                contenu.OpenComponent<Partage.Composants.Chargement>(10);
                contenu.CloseComponent();
                return;
            }

            contenu.OpenComponent<MudTextField<string>>(11);
            contenu.AddAttribute(12, "Class", "mb-2 pl-1 pr-1");
            contenu.AddAttribute(13, "AdornmentIcon",
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>");
            contenu.AddAttribute(14, "Adornment", Adornment.Start);
            contenu.AddAttribute(15, "Placeholder", "Rechercher");
            contenu.AddAttribute(16, "Immediate", true);
            contenu.AddAttribute(17, "Clearable", true);
            // With Immediate set, TextChanged fires on each keystroke and starts a delayed search.
            // ValueChanged separately keeps ValeurRecherche up to date for highlighting.
            contenu.AddAttribute(18, "TextChanged", EventCallback.Factory.Create<string>(this, e => SearchKeyUp(e)));
            contenu.AddAttribute(19, "Value", ValeurRecherche);
            contenu.AddAttribute(20, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => ValeurRecherche = valeur));
            contenu.CloseComponent();

            contenu.OpenComponent<SfGrid<Authentification.Modeles.Service>>(22);
            contenu.AddAttribute(23, "CssClass", "liste-service-grid");
            contenu.AddAttribute(24, "ID", "services");
            contenu.AddAttribute(25, "Height", "100%");
            contenu.AddAttribute(26, "DataSource", services);
            contenu.AddAttribute(27, "AllowPaging", true);
            contenu.AddAttribute(28, "AllowSorting", true);
            contenu.AddAttribute(29, "AllowFiltering", true);
            contenu.AddAttribute(30, "AllowSelection", true);
            contenu.AddAttribute(31, "AllowTextWrap", false);
            contenu.AddAttribute(32, "EnableHover", true);
            contenu.AddAttribute(33, "RowHeight", 55d);
            contenu.AddAttribute(34, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<GridEvents<Authentification.Modeles.Service>>(35);
                // Selecting a row immediately performs the service switch, with no confirmation
                // step.
                grille.AddAttribute(36, "RowSelected",
                    EventCallback.Factory.Create<RowSelectEventArgs<Authentification.Modeles.Service>>(this, SelectionChanged));
                grille.CloseComponent();

                grille.OpenComponent<GridFilterSettings>(38);
                grille.AddAttribute(39, "Type", FilterType.Excel);
                grille.CloseComponent();

                grille.OpenComponent<GridPageSettings>(41);
                // Ten rows per page, with at most five page numbers shown in the pager.
                grille.AddAttribute(42, "PageCount", 5);
                grille.AddAttribute(43, "PageSize", 10);
                grille.CloseComponent();

                grille.OpenComponent<GridSearchSettings>(45);
                grille.AddAttribute(46, "IgnoreCase", true);
                grille.AddAttribute(47, "IgnoreAccent", true);
                // The search is case- and accent-insensitive and matches a term anywhere in a
                // cell. This works together with the lowercasing in SearchKeyUp.
                grille.AddAttribute(48, "Operator", Operator.Contains);
                grille.CloseComponent();

                grille.OpenComponent<GridColumns>(50);
                grille.AddAttribute(51, "ChildContent", (RenderFragment)(colonnes =>
                {
                    colonnes.OpenComponent<GridColumn>(52);
                    colonnes.AddAttribute(53, "Field", "Libelle");
                    colonnes.AddAttribute(54, "AllowFiltering", false);
                    colonnes.AddAttribute(55, "AllowSorting", false);
                    colonnes.AddAttribute(56, "IsPrimaryKey", false);
                    // The grid passes each row as object, so the template pattern-matches it to a
                    // Service. Anything else renders an empty cell.
                    colonnes.AddAttribute(57, "Template", (RenderFragment<object>)(context => ligne =>
                    {
                        if (context is Authentification.Modeles.Service service)
                        {
                            ligne.OpenComponent<HighlightedAndTooltip>(58);
                            ligne.AddAttribute(59, "Texte", service.Libelle);
                            ligne.AddAttribute(60, "HighlightedText", ValeurRecherche);
                            ligne.CloseComponent();
                        }
                    }));
                    colonnes.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            // The captured reference is what SearchKeyUp and SelectionChanged use. It is updated
            // on every render of the grid.
            contenu.AddComponentReferenceCapture(61, grille => DefaultGrid = (SfGrid<Authentification.Modeles.Service>)grille);
            contenu.CloseComponent();
        }));
        builder.AddAttribute(62, "DialogActions", (RenderFragment)(actions =>
        {
            if (Chargement) return;
            actions.OpenComponent<IconBouton>(63);
            actions.AddAttribute(64, "Libelle", Resources.Annuler);
            actions.AddAttribute(65, "Icon",
                "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddAttribute(66, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddAttribute(67, "OnClick", EventCallback.Factory.Create(this, Close));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
        // The style block is added after the wrapper div and gives rows of the liste-service-grid
        // class a pointer cursor.
        builder.AddMarkupContent(69, "<style>\r\n    .liste-service-grid .e-row {\r\n        cursor: pointer;\r\n    }\r\n</style>");
    }
}
