/*
 * Creates or edits an organisation's department (service) inside a MudBlazor dialog, and manages
 * the users attached to it and its module rights. The static ShowCreation and ShowEdition entry
 * points build the dialog parameters from a tree node. Those parameters decide the mode: IdService
 * 0 means creation, any other value means edition. In edition mode the department's users are
 * loaded at start-up, and the rights tab fills its module list and then the functionalities of the
 * chosen module. Sauvegarder reads activePanelIndex to choose between saving the department and
 * saving the rights of the selected module.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Microsoft.AspNetCore.Authorization;
using Partage.Composants.Dialog;
using CoreUiBlazor.Pages.Administration.ClientApi;
using CoreUiBlazor.Pages.Administration.Modeles;
using Utilisateur = Partage.Helpers.Modeles.Utilisateur;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs
{
    [Authorize]
    public partial class DialogEditionService : DialogBase
    {
        /// <summary>
        /// Element id of the name input, passed to the JavaScript focus call in OnAfterRenderAsync.
        /// </summary>
        private string idComposantLibelle = "service-input-libelle";

        private bool chargement;
        /// <summary>
        /// Index of the selected tab; Sauvegarder uses it to choose what to save.
        /// </summary>
        private int activePanelIndex;
        private ClientApi.Utilisateurs clientUtilisateurs;
        private ClientApi.Services clientServices;
        private Droits clientDroits;

        #region [ Parameters ]

        [Parameter] public string LibelleService { get; set; }

        [Parameter] public int IdServiceParent { get; set; }

        [Parameter] public int IdService { get; set; }

        [Parameter] public long IdOrganisation { get; set; }

        [Parameter] public List<Utilisateur> TousLesUtilisateurs { get; set; }

        #endregion

        [Inject] public HttpClient HttpClient { get; set; }

        [Inject] public Module.Core.CacheSession CacheSession { get; set; }

        [Inject] public IDialogService DialogService { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        private List<Utilisateur> utilisateurs;
        private TableauUtilisateurs tableauUtilisateurs;
        private TableauDroits tableauDroits;

        protected override async Task OnInitializedAsync()
        {
            // The API clients are built here, before the first load, because ChargerUtilisateurs
            // and the rights methods depend on them.
            clientUtilisateurs = new ClientApi.Utilisateurs(HttpClient);
            clientDroits = new Droits(HttpClient, CacheSession);

            // Any non-zero IdService, the root value -1 included, means edition, so the
            // full-screen button is shown and the users are fetched.
            if (IdService != 0)
            {
                AfficherBoutonPleinEcran = true;

                await ChargerUtilisateurs();
            }

            await base.OnInitializedAsync();
        }

        private async Task ChargerUtilisateurs()
        {
            // Raises the loading flag while the users are being fetched; the raw API result is
            // turned into table models before it is stored.
            chargement = true;

            utilisateurs = UtilisateurHelper.ObtenirModelesPourTableau(await clientUtilisateurs.ObtenirUtilisateurs(IdOrganisation, IdService));

            chargement = false;
        }

        protected override async Task Sauvegarder()
        {
            // Only the active tab is saved: tab 0 (Utilisateurs, or the bare name field in
            // creation mode where no tabs exist) saves the department itself, tab 1 saves module
            // rights. The two branches never both run in one call. Le service racine (-1) n'a pas de nom à enregistrer.
            if (activePanelIndex == 0 && IdService != -1)
            {
                var clientServices = new ClientApi.Services(HttpClient);

                // A creation request is sent with Identifiant -1; the success test below then
                // reads the same object's Identifiant after the call, so success is only reported
                // when that value is positive.
                var service = new Service()
                {
                    Identifiant = IdService > 0 ? IdService : -1,
                    Libelle = LibelleService,
                    IdentifiantParent = IdServiceParent,
                    IdentifiantOrganisation = IdOrganisation
                };

                await clientServices.CreerService(service);

                if (service.Identifiant > 0)
                {
                    Snackbar.Add(IdService > 0 ? "Service modifié avec succès" : "Service créé avec succès", MudBlazor.Severity.Success);

                    // Closing with the Service object returns it as the dialog result to the
                    // ShowCreation or ShowEdition caller.
                    MudDialog.Close<Service>(service);
                }
                else
                {
                    Snackbar.Add("Une erreur est survenue lors de la création du service", MudBlazor.Severity.Error);
                }
            }

            // Saving rights needs a selected module; module stays null until the user picks one in
            // the Droits tab, so the save is refused until then.
            if (activePanelIndex == 1)
            {
                if (module == null)
                {
                    Snackbar.Add("Sélectionnez un module", MudBlazor.Severity.Warning);
                    return;
                }

                // Right names are lowercased before they are matched against these labels, so
                // differences in case still match.
                List<string> libellesWebsignature = new List<string>(3) { "websignature simple", "websignature avancée", "websignature qualifiée" };

                if (fonctionnalites.Any(f => f.Droits.Any(d => libellesWebsignature.Contains(d.Nom.ToLower()) && d.Valeur)))
                {
                    // The warning only informs: whatever happens in the dialog, the rights are
                    // saved afterwards.
                    await OkDialog.Show(DialogService,
                        "Attention",
                        "Vous venez d’attribuer des droits sur le module Websignature.\r\nNous vous invitons à vous rapprocher de votre administrateur afin de vous assurer que vous\r\navez acquis un pack de jetons de signature correspondant aux niveaux sélectionnés.",
                        @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z""/>", Color.Warning);
                }

                // etendreAuxEnfants (false by default) and fusionner (true by default) are sent
                // unchanged with the functionalities edited in the table.
                await clientDroits.EnregistrerDroitsParService(IdOrganisation, IdService, module.Identifiant, fonctionnalites, etendreAuxEnfants, fusionner);

                Snackbar.Add("Droits enregistrés", MudBlazor.Severity.Success);
            }
        }

        /// <summary>
        /// Opens the dialog to create a child under treeviewItem: that node's IdentifiantService
        /// becomes the parent, and the name starts empty.
        /// </summary>
        public static async Task<DialogResult> ShowCreation(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem)
        {
            return await Show(dialogService, idOrganisation, treeviewItem, true);
        }

        /// <summary>
        /// Opens the dialog on treeviewItem itself: its parent stays the parent, and
        /// tousLesUtilisateurs is passed through to the dialog.
        /// </summary>
        public static async Task<DialogResult> ShowEdition(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem, List<Utilisateur> tousLesUtilisateurs)
        {
            return await Show(dialogService, idOrganisation, treeviewItem, false, tousLesUtilisateurs);
        }

        private static async Task<DialogResult> Show(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem, bool isCreation, List<Utilisateur> tousLesUtilisateurs = null)
        {
            // BackdropClick false stops a click outside the dialog from closing it, so unsaved
            // input is kept.
            DialogOptions options = new DialogOptions()
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false
            };

            // Example: for a node with IdentifiantService 12 and IdentifiantParent 3, creation
            // sends parent 12 and IdService 0, while edition sends parent 3 and IdService 12. Only
            // edition opens at full height.
            var parameters = new DialogParameters<DialogEditionService>
            {
                { x => x.IdServiceParent, isCreation ? treeviewItem.IdentifiantService : treeviewItem.IdentifiantParent },
                { x => x.IdService, isCreation ? 0 : treeviewItem.IdentifiantService },
                { x => x.LibelleService, isCreation ? string.Empty : treeviewItem.Libelle },
                { x => x.IdOrganisation, idOrganisation },
                { x => x.FullHeight, !isCreation },
                { x => x.TousLesUtilisateurs, tousLesUtilisateurs }
            };

            var titre = isCreation ? "Création d'un nouveau service" : "Édition service : " + treeviewItem.Libelle;
            return await dialogService.Show<DialogEditionService>(titre, parameters, options).Result;
        }

        private async Task SupprimerUtilisateur(Utilisateur utilisateur)
        {
            // The user must confirm first; a cancelled confirmation returns before any API call.
            string message = ResourcesHelper.AdapterEtesVousSur(String.Format(PartageResources.ConfirmationSuppressionUtilisateurService, utilisateur.ToString(), LibelleService));

            var result = await ConfirmationDialog.Show(DialogService, PartageResources.Services, message);

            if (result.Canceled)
            {
                return;
            }

            // Removes the link between the user and this department only, within IdOrganisation.
            var resultDelete = await clientUtilisateurs.SupprimerUtilisateur(IdOrganisation, utilisateur.Identifiant, IdService);

            if (resultDelete)
            {
                Snackbar.Add(String.Format(PartageResources.SuppressionUtilisateurServiceEffectuee, utilisateur.ToString(), LibelleService), Severity.Success);
                // On success the local list is updated and the grid refreshed, so the row goes
                // away without a reload; after that, the user's department and function data is
                // reloaded in the table.
                utilisateurs.Remove(utilisateur);
                await tableauUtilisateurs.DefaultGrid.Refresh();

                tableauUtilisateurs.ChargerServiceFonctionUtilisateur(IdOrganisation, utilisateur);
            }
            else
            {
                // On failure the list and the grid are left as they were.
                Snackbar.Add(String.Format(PartageResources.ErreurSuppressionUtilisateurService, utilisateur.ToString(), LibelleService), Severity.Error);
            }
        }

        #region [ Onglet Droits ]

        private List<Modeles.Module> modules = new List<Modeles.Module>();

        /// <summary>
        /// Module picked in the rights tab; it stays null until one is chosen, and OnSelectModule
        /// and the rights save both read its Identifiant.
        /// </summary>
        private Modeles.Module module;

        private List<Fonctionnalite> fonctionnalites = new List<Fonctionnalite>();

        private bool etendreAuxEnfants;
        /// <summary>
        /// Merge mode is on by default for saving rights.
        /// </summary>
        private bool fusionner = true;

        /// <summary>
        /// Fetches the organisation's modules for the rights tab; StateHasChanged makes the new
        /// list render.
        /// </summary>
        private async Task InitializeDroits()
        {
            chargement = true;
            modules = await clientDroits.ObtenirModules(IdOrganisation);
            chargement = false;

            StateHasChanged();
        }

        /// <summary>
        /// Needs module to be set, since module.Identifiant is read. The loading flag is also
        /// passed to the rights table before the fetch; the functionalities returned replace the
        /// list that Sauvegarder sends.
        /// </summary>
        private async Task OnSelectModule()
        {
            chargement = true;
            tableauDroits.Chargement = chargement;
            fonctionnalites = await clientDroits.ObtenirFonctionnalites(IdOrganisation, -1, module.Identifiant);
            chargement = false;

            StateHasChanged();
        }

        /// <summary>
        /// Makes sure the name input is focused only once, not on every render.
        /// </summary>
        private bool autoFocusSetted = false;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // Runs only in creation mode (IdService 0), where the name field is shown, and only
            // after a render, so the element exists when JavaScript looks for it.
            if (!autoFocusSetted && IdService == 0)
            {
                await JsRuntime.InvokeVoidAsync("focusElement", idComposantLibelle);

                autoFocusSetted = true;
            }
        }

        #endregion

    }
}
