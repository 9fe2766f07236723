/*
 * Lets the signed-in user switch to another organisation they belong to. On initialization the
 * list comes from the session cache or the API, minus the current organisation, and the dialog
 * closes at once with an info message if nothing is left. A grid selection goes through
 * ChangerOrganisation to Valider, which logs in again with the API key for the chosen organisation
 * and clears the session cache. It then redirects to a V4 home URL or opens the profile page.
 * Chargement is raised during loading and during the switch.
 */
using Authentification.Modeles;
using Authentification.Service;
using Authentification.Store;
using CoreUiBlazor.Shared;
using Syncfusion.Blazor.Grids;
using Compatibilite;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Core;
using MudBlazor;
using SpanJson;
using System.Net.Http.Json;
using Microsoft.Extensions.Configuration;

namespace CoreUiBlazor.Composants.Dialog;

[Authorize]
public partial class OrganisationDialog : FluxorComponent
{
    [Inject] private CacheSession CacheSession { get; set; }

    [Inject] private IConfiguration Configuration { get; set; }

    [Inject] private V4 V4 { get; set; }

    /// <summary>
    /// Same V4 type as the field above; this one only looks up the home URL and the other performs
    /// the redirect.
    /// </summary>
    [Inject] private V4 CompatibiliteV4 { get; set; }

    [Inject] private ISnackbar Snackbar { get; set; }

    [Inject] private NavigationManager Navigation { get; set; }

    [Inject] private IAuthService AuthService { get; set; }

    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject] private HttpClient HttpClient { get; set; }

    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    public bool Chargement { get; set; }

    public SfGrid<Organisation> DefaultGrid;

    public string ValeurRecherche { get; set; } = "";

    private List<Organisation> organisations = new();

    private Organisation selectedOrganisation;

    public async Task SelectionChanged()
    {
        // FirstOrDefault yields null when the selection is cleared, and ChangerOrganisation
        // ignores null.
        await ChangerOrganisation(DefaultGrid.SelectedRecords.FirstOrDefault());
    }

    protected override async Task OnInitializedAsync()
    {
        Chargement = true;

        await ChargerOrganisations();
        await base.OnInitializedAsync();

        Chargement = false;

        // An empty list closes the dialog whether it came from the cache, an error answer or
        // filtering.
        if (!organisations.Any())
        {
            Snackbar.Add("Aucune autre organisation disponible", Severity.Info);
            Close();
        }
    }

    private async Task ChangerOrganisation(Organisation organisation)
    {
        if (organisation == null)
            return;

        selectedOrganisation = organisation;
        await Valider();
    }

    private async Task ChargerOrganisations()
    {
        var cleCache = "organisationsMembre";

        // The cached list was filtered against the organisation current at load time, which is why
        // Valider clears the cache after a switch.
        organisations = CacheSession.Obtenir<List<Organisation>>(cleCache);
        if (organisations != null)
            return;

        var httpResponseMessage = await HttpClient.GetAsync($"api/organisations/{AuthentificationState.Value.Authentification.Utilisateur.Identifiant}");
        // An error answer leaves the list empty, and uncached, so the dialog closes with its info
        // message.
        if (!httpResponseMessage.IsSuccessStatusCode)
        {
            organisations = new List<Organisation>();
            return;
        }

        var reponse = JsonSerializer.Generic.Utf8.Deserialize<List<Organisation>>(await httpResponseMessage.Content.ReadAsByteArrayAsync());

        // Drops null entries and the current organisation by Identifiant, so a member of three
        // organisations sees two.
        organisations = reponse
            .Where(d => d != null && d.Identifiant != AuthentificationState.Value.Authentification.Organisation.Identifiant)
            .ToList();

        CacheSession.Ajouter(cleCache, organisations);
    }

    private void Close()
    {
        MudDialog.Close(DialogResult.Ok(true));
    }

    private Task SearchKeyUp(string text)
    {
        return ServiceDialog.SearchKeyUp(text, DefaultGrid);
    }

    private async Task Valider()
    {
        if (selectedOrganisation == null)
            return;

        // Choosing the organisation already active does nothing, and Chargement is not touched.
        if (selectedOrganisation.IdentifiantSpecifique == AuthentificationState.Value.Authentification.Organisation.IdentifiantSpecifique)
            return;

        try
        {
            Chargement = true;
            var changementOrganisation = await AuthService.LoginAvecApiKey(AuthentificationState.Value.Authentification.ApiKey, selectedOrganisation.IdentifiantSpecifique);
            if (!changementOrganisation)
            {
                Snackbar.Add("Une erreur est survenue lors du changement d'organisation", Severity.Error);
                return;
            }

            // Runs only after a successful login, so a failed switch keeps the cached list.
            CacheSession.Vider();

            // Users without the SuperAdministrateur role go to the V4 home page when an URL exists
            // for the organisation in the state. Everyone else, or anyone with an empty URL, lands
            // on the profile page.
            if (!AuthentificationState.Value.Authentification.Roles.Contains("SuperAdministrateur"))
            {
                var urlBeltaRiaV4 = await CompatibiliteV4.ObtenirUrlAccueil(AuthentificationState.Value.Authentification.Organisation.Identifiant);

                if (!string.IsNullOrEmpty(urlBeltaRiaV4))
                {
                    await V4.Redirection(AuthentificationState.Value.Authentification.Utilisateur.NomUtilisateur, urlBeltaRiaV4);
                    return;
                }
            }

            // The dialog closes only on this path; on a failed login or a V4 redirect it stays
            // open, and the finally block still resets Chargement.
            Navigation.NavigateTo("profil", forceLoad: false);
            Close();
        }
        finally
        {
            Chargement = false;
        }
    }
}
