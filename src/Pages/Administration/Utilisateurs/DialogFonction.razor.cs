/*
 * Shows a MudBlazor dialog for creating or editing a function attached to a service within an
 * organisation. Callers open it through ShowCreation or ShowEdition, which both go through Show.
 * An IdFonction of 0 means creation and a positive value means edition. In edition, the dialog
 * loads the function's users at initialisation and shows them in a TableauUtilisateurs with a
 * delete action and a child button for assigning users, which reloads the list through
 * ChargerUtilisateurs. Saving builds a Fonction from the parameters, sends it through the
 * Fonctions client and closes the dialog with it when the save succeeds.
 */
using System.Threading.Tasks;
using CoreUiBlazor.Pages.Administration.ClientApi;
using CoreUiBlazor.Pages.Administration.Modeles;
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Dialog;
using Partage.Composants.Tableau;
using Partage.Helpers.Modeles;
using Microsoft.JSInterop;
using System.Collections.Generic;
using System.Net.Http;
using Partage.Composants.Helpers;
using Partage.Composants;
using Utilisateur = Partage.Helpers.Modeles.Utilisateur;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs
{
    [Authorize]
    public class DialogFonction : DialogBase
    {
        /// <summary>
        /// Must match the id literal given to the text field in ConstruireCorps, otherwise the
        /// focus call in OnAfterRenderAsync looks up a different element.
        /// </summary>
        private string idComposantLibelle = "fonction-input-libelle";
        private bool chargement;
        private Administration.ClientApi.Utilisateurs clientUtilisateurs;
        private Administration.ClientApi.Fonctions clientFonctions;
        private List<Utilisateur> utilisateurs;
        /// <summary>
        /// Set by the component reference capture in ConstruireCorps, so it stays null unless the
        /// users table has rendered, which happens only when IdFonction is positive.
        /// </summary>
        private TableauUtilisateurs tableau;

        [Inject]
        public HttpClient HttpClient { get; set; }
        [Inject]
        public IDialogService DialogService { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        [Parameter] public string LibelleFonction { get; set; }

        [Parameter] public int IdFonction { get; set; }

        [Parameter] public int IdServiceParent { get; set; }

        [Parameter] public string LibelleServiceParent { get; set; }

        [Parameter] public int IdFonctionParent { get; set; }
        [Parameter] public long IdOrganisation { get; set; }
        [Parameter] public List<Utilisateur> TousLesUtilisateurs { get; set; }

        /// <summary>
        /// The users client is created first because ChargerUtilisateurs and SupprimerUtilisateur
        /// both use it. Only an existing function enables the full-screen button and loads its
        /// users, and both happen before the base initialisation runs.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            clientUtilisateurs = new Administration.ClientApi.Utilisateurs(HttpClient);

            if (IdFonction > 0)
            {
              AfficherBoutonPleinEcran = true;
              await ChargerUtilisateurs();
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetches the users of this function for the organisation and parent service, then
        /// converts them into table models. The chargement flag brackets the awaited call so the
        /// table can show its loading state meanwhile.
        /// </summary>
        private async Task ChargerUtilisateurs()
        {
            chargement = true;
            utilisateurs = UtilisateurHelper.ObtenirModelesPourTableau(await clientUtilisateurs.ObtenirUtilisateurs(IdOrganisation, IdServiceParent, IdFonction));
            chargement = false;
        }

        /// <summary>
        /// Sends the CreerFonction call in both modes, and the mode only changes the success
        /// message. Non-positive ids are normalised to -1. For example, creating under a service
        /// node with IdFonction 0 and IdFonctionParent -1 sends Identifiant -1 and
        /// IdentifiantParent -1.
        /// </summary>
        protected override async Task Sauvegarder()
        {
            bool isCreation = IdFonction <= 0;
            Administration.ClientApi.Fonctions clientFonctions = new(HttpClient);

            Fonction fonction = new()
            {
                Identifiant = IdFonction > 0 ? IdFonction : -1,
                Libelle = LibelleFonction,
                IdentifiantService = IdServiceParent,
                IdentifiantParent = IdFonctionParent > 0 ? IdFonctionParent : -1,
                IdentifiantOrganisation = IdOrganisation,
            };

            await clientFonctions.CreerFonction(fonction);

            // Success is read from the object's Identifiant after the call. A positive value shows
            // the message and closes the dialog with the Fonction as its result; otherwise the
            // dialog stays open and shows an error.
            if (fonction.Identifiant > 0)
            {
                string message = isCreation ? "Fonction créée avec succès" : "Fonction modifiée avec succès";
                Snackbar.Add(message, Severity.Success);
                MudDialog.Close(fonction);
            }
            else
            {
                Snackbar.Add($"Une erreur est survenue lors de la création de la fonction", Severity.Error);
            }
        }

        /// <summary>
        /// Creation mode; when the selected tree node is itself a function, the new function is
        /// created as its child.
        /// </summary>
        public static async Task<DialogResult> ShowCreation(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem)
        {
            return await Show(dialogService, idOrganisation, treeviewItem, true);
        }

        /// <summary>
        /// Edition mode for the selected node; the full user list is passed on to the assignment
        /// button.
        /// </summary>
        public static async Task<DialogResult> ShowEdition(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem, List<Utilisateur>? tousLesUtilisateurs)
        {
            return await Show(dialogService, idOrganisation, treeviewItem, false, tousLesUtilisateurs);
        }

        /// <summary>
        /// Completes only when the dialog closes and returns its result, which carries the saved
        /// Fonction after a successful save.
        /// </summary>
        private static async Task<DialogResult> Show(IDialogService dialogService, long idOrganisation, ServiceFonctionTree treeviewItem, bool isCreation, List<Utilisateur>? tousLesUtilisateurs = null)
        {
            // Backdrop clicks are disabled, so clicking outside the dialog does not close it.
            DialogOptions options = new()
            {
                MaxWidth = MaxWidth.Medium,
                FullWidth = true,
                BackdropClick = false
            };

            // For example, creating from a function node with identifier 7 gives IdFonctionParent
            // 7, IdFonction 0 and an empty label. Creating from a service node gives
            // IdFonctionParent -1. Editing node 7 gives IdFonction 7, the node's label, FullHeight
            // true and IdFonctionParent -1.
            DialogParameters<DialogFonction> parameters = new()
            {
                { x => x.IdOrganisation, idOrganisation },
                { x => x.IdServiceParent, treeviewItem.IdentifiantService },
                { x => x.LibelleServiceParent, treeviewItem.ObtenirServiceParent().Libelle },
                { x => x.IdFonctionParent, isCreation && treeviewItem.TypeTreeItem == TypeTreeItem.Fonction ? treeviewItem.IdentifiantFonction : -1 },
                { x => x.IdFonction, isCreation ? 0 : treeviewItem.IdentifiantFonction },
                { x => x.LibelleFonction, isCreation ? "" : treeviewItem.Libelle },
                { x => x.FullHeight, !isCreation },
                { x => x.TousLesUtilisateurs, tousLesUtilisateurs }
            };
            var titre = isCreation ? "Création d'une nouvelle fonction" : $"Édition fonction : {treeviewItem.Libelle}";
            var dialog = dialogService.Show<DialogFonction>(titre, parameters, options);
            return await dialog.Result;
        }

        /// <summary>
        /// Asks for confirmation, then removes the user through the API using the parent service
        /// id. On success the user is dropped from the local list, the grid is refreshed and the
        /// table reloads that user's service and function data. This is only reached from the
        /// table's delete button, so tableau is already set.
        /// </summary>
        private async Task SupprimerUtilisateur(Utilisateur utilisateur)
        {
            string message = ResourcesHelper.AdapterEtesVousSur(string.Format(PartageResources.ConfirmationSuppressionUtilisateurService, utilisateur.ToString(), LibelleServiceParent));
            DialogResult result = await ConfirmationDialog.Show(DialogService, PartageResources.Services, message);

            // A cancelled confirmation leaves both the server and the local list untouched.
            if (result.Canceled)
            {
                return;
            }

            bool resultat = await clientUtilisateurs.SupprimerUtilisateur(IdOrganisation, utilisateur.Identifiant, IdServiceParent);

            if (resultat)
            {
                Snackbar.Add(string.Format(PartageResources.SuppressionUtilisateurServiceEffectuee, utilisateur.ToString(), LibelleServiceParent), Severity.Success);
                utilisateurs.Remove(utilisateur);
                await tableau!.DefaultGrid.Refresh();
                tableau.ChargerServiceFonctionUtilisateur(IdOrganisation, utilisateur);
            }
            else
            {
                Snackbar.Add(string.Format(PartageResources.ErreurSuppressionUtilisateurService, utilisateur.ToString(), LibelleServiceParent), Severity.Error);
            }
        }

        /// <summary>
        /// Keeps the label field from being refocused on every later render.
        /// </summary>
        private bool autoFocusSetted = false;
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            // IdFonction is 0 only in creation mode, so edition dialogs never move the focus; once
            // the call succeeds the flag stops further attempts.
            if (!autoFocusSetted && IdFonction == 0)
            {
                await JsRuntime.InvokeVoidAsync("focusElement", idComposantLibelle);
                autoFocusSetted = true;
            }
        }

        /// <summary>
        /// ChildContent is assigned before base.BuildRenderTree runs, so the base render sees the
        /// current fragment; the body is wrapped in a flex column item.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            ChildContent = contenu =>
            {
                contenu.OpenComponent<MudItem>(0);
                contenu.AddComponentParameter(1, "Class", "d-flex flex-column h-100 gap-4");
                contenu.AddAttribute(2, "ChildContent", (RenderFragment)ConstruireCorps);
                contenu.CloseComponent();
            };
            base.BuildRenderTree(builder);
        }

        /// <summary>
        /// The sequence numbers 3 to 19 and 33 here, with 0 to 2 and 20 to 32 in the other
        /// fragments, are fixed and distinct so Blazor's diffing can match frames between renders.
        /// Any new frame needs an unused number.
        /// </summary>
        private void ConstruireCorps(RenderTreeBuilder corps)
        {
            corps.OpenComponent<MudTextField<string>>(3);
            corps.AddAttribute(4, "id", "fonction-input-libelle");
            corps.AddComponentParameter(5, "Class", "flex-grow-0");
            corps.AddComponentParameter(6, "Label", "Nom de la fonction");
            corps.AddComponentParameter(7, "Variant", Variant.Text);
            corps.AddComponentParameter(8, "Required", true);
            corps.AddComponentParameter(9, "RequiredError", Resources.SaisieObligatoire);
            corps.AddComponentParameter(10, "Value", LibelleFonction);
            // Two-way binding: typing updates LibelleFonction, which Sauvegarder saves and the
            // assign button receives as Libelle.
            corps.AddComponentParameter(11, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => LibelleFonction = valeur));
            corps.CloseComponent();

            // The table exists only for an existing function; in creation mode it is not rendered
            // and tableau stays null.
            if (IdFonction > 0)
            {
                corps.OpenComponent<TableauUtilisateurs>(12);
                corps.AddComponentParameter(13, "Utilisateurs", utilisateurs);
                corps.AddComponentParameter(14, "SelectionMultiple", false);
                corps.AddComponentParameter(15, "AfficherBoutonSuppression", true);
                corps.AddComponentParameter(16, "OnClickDelete", EventCallback.Factory.Create<Utilisateur>(this, utilisateur => SupprimerUtilisateur(utilisateur)));
                corps.AddComponentParameter(17, "Chargement", chargement);
                // Lets the table change the loading flag it was given.
                corps.AddComponentParameter(18, "ChargementChanged", EventCallback.Factory.Create<bool>(this, valeur => chargement = valeur));
                corps.AddAttribute(19, "ChildContent", (RenderFragment)ConstruireBoutons);
                // Captures the rendered table so SupprimerUtilisateur can refresh its grid and
                // ConstruireBoutons can pass it to the assign button.
                corps.AddComponentReferenceCapture(33, valeur => tableau = (TableauUtilisateurs)valeur);
                corps.CloseComponent();
            }
        }

        /// <summary>
        /// Rendered as the table's child content. It gives the assign button the current ids, the
        /// loaded list, the full user list and the table reference, plus ChargerUtilisateurs as a
        /// callback to reload the list after an assignment.
        /// </summary>
        private void ConstruireBoutons(RenderTreeBuilder boutons)
        {
            boutons.OpenComponent<MudItem>(20);
            boutons.AddComponentParameter(21, "Class", "d-flex");
            boutons.AddAttribute(22, "ChildContent", (RenderFragment)(bouton =>
            {
                bouton.OpenComponent<BoutonAffecterUtilisateur>(23);
                bouton.AddComponentParameter(24, "IdOrganisation", IdOrganisation);
                bouton.AddComponentParameter(25, "IdService", IdServiceParent);
                bouton.AddComponentParameter(26, "IdFonction", IdFonction);
                bouton.AddComponentParameter(27, "ChargerUtilisateurs", EventCallback.Factory.Create(this, ChargerUtilisateurs));
                bouton.AddComponentParameter(28, "Tableau", tableau);
                bouton.AddComponentParameter(29, "IsFonction", true);
                bouton.AddComponentParameter(30, "Utilisateurs", utilisateurs);
                bouton.AddComponentParameter(31, "TousLesUtilisateurs", TousLesUtilisateurs);
                bouton.AddComponentParameter(32, "Libelle", LibelleFonction);
                bouton.CloseComponent();
            }));
            boutons.CloseComponent();
        }
    }
}
