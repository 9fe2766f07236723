/*
 * Provides a Blazor button that lets an administrator assign users either to a service or to a
 * function within a service, depending on `IsFonction`. A click opens a user-picker dialog fed
 * from `TousLesUtilisateurs`, then asks for confirmation for users who already hold an assignment.
 * It sends the add requests through the API clients built in `OnInitialized` and reports each
 * outcome in a snackbar. Afterwards it runs the `ChargerUtilisateurs` callback, reloads each
 * affected user's details through `Tableau`, and refreshes its grid.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers.Modeles;
using System.ComponentModel.DataAnnotations;
using System.Timers;
using Module.Core.Modeles;
using Partage.Helpers;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs;

[Authorize]
public class BoutonAffecterUtilisateur : ComponentBase
{
    #region Injections

    [Inject] public HttpClient HttpClient { get; set; }

    [Inject] public IDialogService DialogService { get; set; }

    [Inject] public ISnackbar Snackbar { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    #endregion

    #region Parameters

    /// <summary>
    /// Organisation identifier sent with every add and remove request.
    /// </summary>
    [Parameter] public long IdOrganisation { get; set; }

    [Parameter] public int IdService { get; set; }

    /// <summary>
    /// Used only by the function path, together with `IdService`, to target the function.
    /// </summary>
    [Parameter] public int IdFonction { get; set; }

    /// <summary>
    /// Shown in the dialog titles and formatted into every confirmation and snackbar message.
    /// </summary>
    [Parameter] public string Libelle { get; set; }

    /// <summary>
    /// Source list for the picker. Selected identifiers are resolved back to `Utilisateur` objects
    /// against this list, so a selected id missing from it is silently ignored.
    /// </summary>
    [Parameter] public List<Utilisateur> TousLesUtilisateurs { get; set; }

    /// <summary>
    /// Its identifiers are passed to the picker. After assignment it also selects which rows
    /// `Tableau` reloads.
    /// </summary>
    [Parameter] public List<Utilisateur> Utilisateurs { get; set; }

    [Parameter] public TableauUtilisateurs Tableau { get; set; }

    [Parameter] public EventCallback ChargerUtilisateurs { get; set; }

    /// <summary>
    /// When true, a click assigns users to the function `IdFonction`; otherwise to the service
    /// `IdService`.
    /// </summary>
    [Parameter] public bool IsFonction { get; set; } = false;

    [Parameter] public EventCallback OnClick { get; set; }

    #endregion

    #region Variables

    private ClientApi.Services clientServices;
    private ClientApi.Fonctions clientFonctions;
    private ClientApi.Utilisateurs clientUtilisateurs;

    #endregion

    #region Lifecycle components

    /// <summary>
    /// The three clients share the injected `HttpClient`. They must exist before the first click,
    /// since every assignment method uses them.
    /// </summary>
    protected override void OnInitialized()
    {
        clientFonctions = new ClientApi.Fonctions(HttpClient);
        clientServices = new ClientApi.Services(HttpClient);
        clientUtilisateurs = new ClientApi.Utilisateurs(HttpClient);

        base.OnInitialized();
    }

    #endregion

    #region Méthodes

    /// <summary>
    /// `OnClick` is raised after the chosen path completes, including when the picker was dismissed
    /// and the path returned early.
    /// </summary>
    private async Task AffecterUtilisateur()
    {
        if (IsFonction) await AffecterUtilisateurFonction();
        else await AffecterUtilisateurService();

        if (OnClick.HasDelegate) await OnClick.InvokeAsync();
    }

    private async Task AffecterUtilisateurFonction()
    {
        // A null result means the picker was closed without a selection, so nothing is changed.
        List<int>? utilisateursSelectionnes = await DialogListeUtilisateurs.Show(DialogService,
            "Ajout d'utilisateurs à la fonction \"" + Libelle + "\"", true, ObtenirTousLesUtilisateurs(),
            Utilisateurs.Select(u => u.Identifiant).ToList());
        if (utilisateursSelectionnes == null) return;

        var utilisateursValides = new List<Utilisateur>();
        foreach (var utilisateurSelectionne in TousLesUtilisateurs
                     .Where(u => utilisateursSelectionnes.Contains(u.Identifiant)).ToList())
        {
            // Looks up this user's functions in the current service, keeping only identifiers
            // above zero. When no key matches `IdService`, the default pair has a null value, so
            // `?.` yields null.
            var fonctions = ServicesFonctionsHelper.FonctionsParServiceDictionary(utilisateurSelectionne)
                .FirstOrDefault(v => v.Key.Identifiant == IdService).Value?
                .Where(f => f.Identifiant > 0)
                .ToList();
            if (fonctions == null) fonctions = [];

            // Users who already hold a positive-id function in this service must confirm before
            // being added; cancelling skips only that user.
            if (fonctions.Count > 0)
            {
                var confirmationResult = await ConfirmationDialog.Show(
                    DialogService,
                    "Confirmation",
                    string.Format(PartageResources.ConfirmationDeplacementFonction, utilisateurSelectionne, Libelle),
                    null,
                    null);

                if (confirmationResult.Canceled) continue;
            }

            utilisateursValides.Add(utilisateurSelectionne);
        }

        // All add requests run concurrently, and each reports its own result in a snackbar.
        var taskList = new List<Task>();
        utilisateursValides.ForEach(u => taskList.Add(AffecterUtilisateurFonction(u)));
        await Task.WhenAll(taskList);

        await ChargerUtilisateurs.InvokeAsync();

        taskList = new List<Task>();
        // Reloads rows for every selected identifier found in `Utilisateurs`, including users
        // skipped at confirmation.
        foreach (var utilisateur in Utilisateurs.Where(u => utilisateursSelectionnes.Contains(u.Identifiant)))
        {
            taskList.Add(Tableau.ChargerServiceFonctionUtilisateur(IdOrganisation, utilisateur));
        }

        await Task.WhenAll(taskList);
        // `StateHasChanged` is called before the grid refresh so the reloaded details are
        // rendered.
        StateHasChanged();
        await Tableau.DefaultGrid.Refresh();
    }

    private async Task AffecterUtilisateurFonction(Utilisateur utilisateur)
    {
        var affectation = await clientFonctions.AjouterUtilisateur(utilisateur.Identifiant, IdOrganisation,
            IdFonction, IdService);

        // A false result from the API produces the error message and `Severity.Error` instead of
        // success.
        string message = affectation
            ? string.Format(PartageResources.AffectationUtilisateurFonction, utilisateur, Libelle)
            : string.Format(PartageResources.AffectationUtilisateurFonctionErreur, utilisateur, Libelle);

        Snackbar.Add(message, affectation ? Severity.Success : Severity.Error);
    }

    private async Task AffecterUtilisateurService()
    {
        var utilisateursSelectionnes =
            await DialogListeUtilisateurs.Show(DialogService,
                "Ajout d'utilisateurs au service \"" + Libelle + "\"", true,
                ObtenirTousLesUtilisateurs(),
                Utilisateurs.Select(u => u.Identifiant).ToList());
        if (utilisateursSelectionnes == null) return;

        var utilisateursValides = new List<Utilisateur>();
        foreach (var utilisateurSelectionne in TousLesUtilisateurs
                     .Where(u => utilisateursSelectionnes.Contains(u.Identifiant)))
        {
            // Every service the user already belongs to, taken from the dictionary keys; a null
            // dictionary is treated as no services.
            var servicesId = ServicesFonctionsHelper.FonctionsParServiceDictionary(utilisateurSelectionne)?.Keys.ToList();
            if (servicesId == null) servicesId = [];

            if (servicesId.Count > 0)
            {
                var libelleServices = string.Join(", ", servicesId.Select(s => s.Libelle));
                // The wording follows the count. For example, one service gives "au service
                // suivant", while two services give "aux services suivants" with both labels
                // joined by ", ".
                string articleLibelle = servicesId.Count == 1 ? "au service suivant" : "aux services suivants";

                var confirmationResult = await MultipleConfirmationDialog.Show(
                    DialogService,
                    "Confirmation",
                    $"L'utilisateur \"{utilisateurSelectionne}\" est déjà affecté {articleLibelle} : {libelleServices}. " +
                    $"\r\nSouhaitez-vous le déplacer vers le service \"{Libelle}\" ou effectuer une affectation supplémentaire ?",
                    "Déplacer",
                    "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,11c0,2.45,1.76,4.47,4.08,4.91l-1.49-1.49L7,13l4,4.01L7,21l-1.41-1.41l1.58-1.58l0-0.06C3.7,17.54,1,14.58,1,11 c0-3.87,3.13-7,7-7h3v2H8C5.24,6,3,8.24,3,11z\"/><path d=\"M22,11V4h-9v7H22z M20,9h-5V6h5V9z\"/><rect height=\"7\" width=\"9\" x=\"13\" y=\"13\"/></g></g>",
                    "Affecter",
                    "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");

                if (confirmationResult.Canceled) continue;

                // The user is kept whichever button was pressed; only cancelling excludes them.
                utilisateursValides.Add(utilisateurSelectionne);
                // A returned value of 1 removes the user from every service listed above. These
                // removals are awaited before the later add request, so they finish first. Any
                // other non-cancel result keeps the existing assignments and adds one more.
                if (confirmationResult.Data is int { } choix && choix == 1)
                {
                    var taches = new List<Task>();
                    servicesId.ForEach(s =>
                        taches.Add(
                            clientUtilisateurs.SupprimerUtilisateur(IdOrganisation, utilisateurSelectionne.Identifiant,
                                s.Identifiant)));
                    await Task.WhenAll(taches);
                }
            }
            else utilisateursValides.Add(utilisateurSelectionne);
        }

        // Stops before the reload steps when every selected user was cancelled or none resolved.
        if (utilisateursValides.Count == 0) return;

        var taskList = new List<Task>();
        utilisateursValides.ForEach(u => taskList.Add(AffecterUtilisateurService(u)));
        await Task.WhenAll(taskList);

        await ChargerUtilisateurs.InvokeAsync();

        taskList = new List<Task>();
        // Only users that actually received an add request are reloaded here.
        foreach (var utilisateur in Utilisateurs.Where(u =>
                     utilisateursValides.Select(uv => uv.Identifiant).Contains(u.Identifiant)))
        {
            taskList.Add(Tableau.ChargerServiceFonctionUtilisateur(IdOrganisation, utilisateur));
        }

        await Task.WhenAll(taskList);
        StateHasChanged();
        await Tableau.DefaultGrid.Refresh();
    }

    private async Task AffecterUtilisateurService(Utilisateur utilisateur)
    {
        var affectation = await clientServices.AjouterUtilisateur(utilisateur.Identifiant, IdOrganisation, IdService);

        string message = affectation
            ? string.Format(PartageResources.AffectationUtilisateurService, utilisateur, Libelle)
            : string.Format(PartageResources.AffectationUtilisateurServiceErreur, utilisateur, Libelle);

        Snackbar.Add(message, affectation ? Severity.Success : Severity.Error);
    }

    /// <summary>
    /// Wraps the parameter list in a task to fit the dialog's argument. It returns the same list
    /// instance, not a copy.
    /// </summary>
    private async Task<List<Utilisateur>> ObtenirTousLesUtilisateurs()
    {
        await Task.CompletedTask;
        return TousLesUtilisateurs;
    }

    #endregion

    #region Rendu

    /// <summary>
    /// The sequence numbers are constants so the renderer can match this button across renders. The
    /// click is bound to `AffecterUtilisateur`, which drives the whole assignment flow.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IconBouton>(0);
        builder.AddComponentParameter(1, "Icon",
            "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
        builder.AddComponentParameter(2, "Class", "flex-grow-0");
        builder.AddComponentParameter(3, "Type", default(IconBouton.TypeBouton));
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "Libelle", "Affecter un utilisateur");
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, AffecterUtilisateur));
        builder.CloseComponent();
    }

    #endregion
}
