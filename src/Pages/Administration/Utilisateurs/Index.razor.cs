/*
 * Runs the user administration page: a tree of services and functions on one side, and a table of
 * the users of the selected node on the other. On start it builds the three fixed top nodes and
 * loads the whole organisation's users into two lists. The full list feeds the no-service badge,
 * the user dialogs and the row lookup. The table list is rebuilt from whichever node was last
 * clicked. Clicking a node sets currentTreeviewItem, rebuilds the breadcrumb by walking up Parent
 * links, and reloads users through the API clients. Add, edit and delete go through dialogs, then
 * patch the Fonctions lists and reload the affected tree component.
 */
using CoreUiBlazor.Pages.Administration.ClientApi;
using CoreUiBlazor.Pages.Administration.Modeles;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System.Diagnostics;
using Service = CoreUiBlazor.Pages.Administration.Modeles.Service;
using Utilisateur = CoreUiBlazor.Pages.Administration.Modeles.Utilisateur;
using Authentification.Modeles;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs
{
    [Authorize]
    [Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
    [Route("/administration/utilisateurs")]
    public partial class Index : ComponentBase
    {

        /// <summary>
        /// Index of the highlighted item; set only when navigation comes from a breadcrumb, so the
        /// list follows the breadcrumb click.
        /// </summary>
        private int selectedValue = 0;

        //chargement du premier treeview
        private HashSet<ServiceFonctionTree> serviceFonctionTree = new();
        //Une fois le premier treeview chargé on l'utilise pour filtrer dans le tableau
        private TableauUtilisateurs? tableau;
        //on sait quelle service , fonction selectionne pour le filtre et le bouton "Affecter un utilisateur"
        private ServiceFonctionTree? currentTreeviewItem;
        //les utilisateurs chargés en clickant dans le service , fonction
        private List<Utilisateur> utilisateurs = new();
        /// <summary>
        /// The three API clients are created in OnInitializedAsync from the injected HttpClient;
        /// every call below needs them and the organisation identifier set there first.
        /// </summary>
        private ClientApi.Utilisateurs clientUtilisateurs;
        private ClientApi.Services clientServices;
        private ClientApi.Fonctions clientFonctions;


        //le message breadcrumb
        private List<BreadcrumbItem> breadcrumbs = new List<BreadcrumbItem>();
        /// <summary>
        /// Maps the random key stored as each breadcrumb's Text back to its tree node, which the
        /// title and icon lookups use.
        /// </summary>
        private Dictionary<string, ServiceFonctionTree> breadcrumbsDictionary = new();

        //variable de chargement framework standard mudblazor
        private bool chargement = true;

        [Inject]
        public HttpClient? HttpClient { get; set; }

        /// <summary>
        /// The Fluxor store holding the signed-in session; its organisation identifier is passed to
        /// every API call on this page.
        /// </summary>
        [Inject]
        public IState<AuthentificationState>? AuthentificationState { get; set; }

        private Authentification.Modeles.Authentification? authentification;

        [Inject]
        public Avatar Avatar { get; set; }

        [Inject]
        public IDialogService DialogService { get; set; }

        [Inject]
        private ResourcesHelper? ResourcesHelper { get; set; }

        [Inject]
        public ISnackbar Snackbar { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Runs before any node is built on this page; node Index values are what selectedValue
            // is later set from.
            ServiceFonctionTree.ResetIndex();
            //client service / fonction /utilisateur
            clientServices = new ClientApi.Services(HttpClient);
            // All three clients share the single injected HttpClient.
            clientFonctions = new ClientApi.Fonctions(HttpClient);
            clientUtilisateurs = new ClientApi.Utilisateurs(HttpClient);
            //service pour obtenir l'identifiant organisation
            authentification = AuthentificationState.Value.Authentification;
            //on obtient les premiers items du treeview: services + Tous les utilisateurs
            serviceFonctionTree = await ObtenirServicesFonctions();

            //on charge les utilisateurs de pour tout les utilisateurs
            Stopwatch stopwatch = new();

            // The stopwatch keeps running; the log line below reads the time spent on the tree
            // build, the first user load and the table fill.
            stopwatch.Start();
            // Selects the "Tous les utilisateurs" node first, so the page opens on the whole
            // organisation; this call also fills tousLesUtilisateurs, which the badge count and
            // user dialogs read. It is awaited, so the users are loaded before the lines below.
            await OnClickTreeviewItem(serviceFonctionTree.FirstOrDefault(s => s.TypeTreeItem == TypeTreeItem.TousUtilisateurs)!);
            // The table is rebuilt from the users just loaded.
            RemplirTableau();
            // Timing goes only to the console.
            Console.WriteLine($"Chargement des utilisateurs en {stopwatch.ElapsedMilliseconds} ms");

            //fin du chargement, on arrete les barres de progression
            chargement = false;

            // Called last, after the tree and the users are loaded and chargement is cleared.
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetches the functions of a service for the current organisation; with a parent holding a
        /// function, only that function's children are requested.
        /// </summary>
        public async Task<List<Fonction>> ObtenirFonctions(int idService, ServiceFonctionTree? parentNode = null)
        {
            // -1 is the value sent when no function is given. For example, a parent with
            // IdentifiantFonction 7 sends 7, while a null parent or one with 0 sends -1.
            var idFonction = -1;

            //la premiere fois parentNode est null
            if (parentNode != null && parentNode.IdentifiantFonction > 0)
            {
                idFonction = parentNode.IdentifiantFonction;
            }

            // Needs authentification, which OnInitializedAsync sets before any tree loading.
            return await clientFonctions.ObtenirFonctions(authentification.Organisation.Identifiant, idService, idFonction);
        }

        /// <summary>
        /// Gives the children of a tree node, or the top nodes when parentNode is null. Service
        /// nodes come back with their functions already loaded, so a later expansion of their group
        /// node needs no server call.
        /// </summary>
        public async Task<HashSet<ServiceFonctionTree>> ObtenirServicesFonctions(ServiceFonctionTree? parentNode = null)
        {
            var treeviewItemsToReturn = new List<ServiceFonctionTree>();

            List<Fonction> fonctionsRacines;
            //null au premier chargement
            if (parentNode == null)
            {
                // With -1 as the service, this fetches the root-level functions that the root node
                // carries.
                fonctionsRacines = await ObtenirFonctions(-1);

                //premier item du treeview
                treeviewItemsToReturn.Add(new ServiceFonctionTree("Tous les utilisateurs", TypeTreeItem.TousUtilisateurs));
                //deuxieme item du treeview
                treeviewItemsToReturn.Add(new ServiceFonctionTree("Aucun service", TypeTreeItem.AucunService));
                //troisieme il faut obtenir les services racines
                treeviewItemsToReturn.Add(new ServiceFonctionTree(PartageHelpersResources.ServiceRacine, TypeTreeItem.ServiceRacine) { IdentifiantService = -1, Fonctions = fonctionsRacines.OrderBy(f => f.Identifiant).ToList() });
                // The fixed nodes need no further load: the root already holds its sorted functions.
                return treeviewItemsToReturn.ToHashSet();
            }
            else
            {
                // A group node is expanded from the functions it already holds, with no server
                // call.
                if (parentNode?.TypeTreeItem == TypeTreeItem.Fonctions)
                {
                    return ServiceFonctionTree.ConvertirDepuisFonctions(parentNode).ToHashSet();
                }
                // A single function is expanded by fetching its child functions, storing them on
                // the node and converting them to child nodes.
                if (parentNode?.TypeTreeItem == TypeTreeItem.Fonction)
                {
                    parentNode.Fonctions = await ObtenirFonctions(parentNode.IdentifiantService, parentNode);
                    return ServiceFonctionTree.ConvertirDepuisFonctions(parentNode).ToHashSet();
                }
                // Any other parent is a service: it gets a group node for its functions, followed
                // by its child services.
                treeviewItemsToReturn.Add(new ServiceFonctionTree("Fonctions", parentNode));

                // With a null identifier the parent service -1 is requested; the else branch only
                // runs with a non-null parent.
                var services = await clientServices.ObtenirServices(authentification.Organisation.Identifiant, parentNode?.IdentifiantService ?? -1);
                treeviewItemsToReturn.AddRange(ServiceFonctionTree.ConvertirDepuisServices(parentNode, services));
            }

            //pour les items de niveau 1 obtenir les fonctions
            foreach (var treeviewItem in treeviewItemsToReturn.Where(f => f.Libelle != "Fonctions"))
            {
                // parentNode is passed, so the function filter comes from the parent: a service
                // parent with no positive IdentifiantFonction sends -1.
                treeviewItem.Fonctions = await ObtenirFonctions(treeviewItem.IdentifiantService, parentNode);
            }

            return treeviewItemsToReturn.ToHashSet();
        }

        /// <summary>
        /// Handles selection of a node from the tree, from a breadcrumb or at start-up. It loads
        /// that node's users, refreshes the breadcrumb, and refreshes the full list when the node
        /// is the whole-organisation node.
        /// </summary>
        private async Task OnClickTreeviewItem(ServiceFonctionTree treeviewItem, bool isBreadcrumb = false)
        {
            if (isBreadcrumb)
            {
                // Only breadcrumb navigation has to move the highlight; a tree click already set
                // it.
                selectedValue = treeviewItem.Index;
            }
            // Shows the progress bars while the users load.
            chargement = true;
            // Must be set before SetBreadcrumb, which compares its argument with this field to
            // know it is at the start of the walk.
            currentTreeviewItem = treeviewItem;
            SetBreadcrumb(currentTreeviewItem);
            // Also rebuilds utilisateursTableau, which the next lines copy.
            await ChargerUtilisateurs(treeviewItem);
            if (treeviewItem.TypeTreeItem == TypeTreeItem.TousUtilisateurs)
            {
                // A new list, so later rebuilds of utilisateursTableau for other nodes leave the
                // full list unchanged.
                tousLesUtilisateurs = new(utilisateursTableau);
                ObtenirNombreUtilisateursSansService();
            }
            chargement = false;
            StateHasChanged();
        }

        /// <summary>
        /// Builds the breadcrumb by recursion from the clicked node up through Parent links, then
        /// reverses it at the top node so it reads from root to leaf.
        /// </summary>
        private void SetBreadcrumb(ServiceFonctionTree treeviewItem)
        {
            //le premier item du treeview
            if (treeviewItem == currentTreeviewItem)
            {
                breadcrumbs.Clear();
            }
            else if (treeviewItem.TypeTreeItem == TypeTreeItem.Fonctions)
            {
                // A group node met on the way up is skipped, and the walk goes on from its parent.
                // A clicked group node still shows, since it takes the first branch.
                SetBreadcrumb(treeviewItem.Parent);
                return;
            }

            // Every visit adds a fresh key, so the same node reached twice gets two entries; the
            // breadcrumb stores only the key as its text.
            var key = Guid.NewGuid().ToString();
            breadcrumbsDictionary.Add(key, treeviewItem);
            breadcrumbs.Add(new BreadcrumbItem(key, null));

            if (treeviewItem.Parent != null)
            {
                // Example: node B with parent A and no grandparent adds B, then A, and the
                // reversal at A gives A then B.
                SetBreadcrumb(treeviewItem.Parent);
            }
            else
            {
                breadcrumbs.Reverse();
            }
        }

        /// <summary>
        /// Resolves a breadcrumb's key to its node's title; any failure, such as an unknown key,
        /// gives an empty title.
        /// </summary>
        private string ObtenirTitre(BreadcrumbItem breadcrumbItem)
        {
            try
            {
                return ObtenirTitre(breadcrumbsDictionary[breadcrumbItem.Text]);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Group nodes always read "Fonctions"; every other type shows its label.
        /// </summary>
        private string ObtenirTitre(ServiceFonctionTree treeviewItem)
        {
            return treeviewItem.TypeTreeItem switch
            {
                TypeTreeItem.Service => treeviewItem.Libelle,
                TypeTreeItem.Fonction => treeviewItem.Libelle,
                TypeTreeItem.Fonctions => "Fonctions",
                _ => treeviewItem.Libelle,
            };
        }

        /// <summary>
        /// Reloads the users of the currently selected node.
        /// </summary>
        private Task ChargerUtilisateurs()
        {
            return ChargerUtilisateurs(currentTreeviewItem);
        }

        /// <summary>
        /// Picks the user query from the node type. No service sends 0 as the service, the root
        /// service sends -1, and any other node sends its own service and function identifiers.
        /// </summary>
        private async Task ChargerUtilisateurs(ServiceFonctionTree treeviewItem)
        {
            utilisateurs = treeviewItem.TypeTreeItem switch
            {
                TypeTreeItem.TousUtilisateurs => await clientUtilisateurs.ObtenirUtilisateurs(authentification.Organisation.Identifiant),
                TypeTreeItem.AucunService => await clientUtilisateurs.ObtenirUtilisateurs(authentification.Organisation.Identifiant, 0),
                TypeTreeItem.ServiceRacine => await clientUtilisateurs.ObtenirUtilisateurs(authentification.Organisation.Identifiant, -1),
                _ => await clientUtilisateurs.ObtenirUtilisateurs(authentification.Organisation.Identifiant, treeviewItem.IdentifiantService, treeviewItem.IdentifiantFonction),
            };
            //faire du raffichissement
            RemplirTableau();
        }

        /// <summary>
        /// Returns the inner SVG markup used as the icon for each node type; any type not listed
        /// gets an empty string.
        /// </summary>
        public string GetTreeviewIcon(ServiceFonctionTree treeviewItem)
        {
            return treeviewItem.TypeTreeItem switch
            {
                TypeTreeItem.TousUtilisateurs => "<rect fill=\"none\" height=\"24\" width=\"24\"/><g><path d=\"M12,12.75c1.63,0,3.07,0.39,4.24,0.9c1.08,0.48,1.76,1.56,1.76,2.73L18,18H6l0-1.61c0-1.18,0.68-2.26,1.76-2.73 C8.93,13.14,10.37,12.75,12,12.75z M4,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C2,12.1,2.9,13,4,13z M5.13,14.1 C4.76,14.04,4.39,14,4,14c-0.99,0-1.93,0.21-2.78,0.58C0.48,14.9,0,15.62,0,16.43V18l4.5,0v-1.61C4.5,15.56,4.73,14.78,5.13,14.1z M20,13c1.1,0,2-0.9,2-2c0-1.1-0.9-2-2-2s-2,0.9-2,2C18,12.1,18.9,13,20,13z M24,16.43c0-0.81-0.48-1.530-1.22-1.85 C21.93,14.21,20.99,14,20,14c-0.39,0-0.76,0.04-1.13,0.1c0.4,0.68,0.63,1.46,0.63,2.29V18l4.5,0V16.43z M12,6c1.66,0,3,1.34,3,3 c0,1.66-1.34,3-3,3s-3-1.34-3-3C9,7.34,10.34,6,12,6z\"/></g>".Replace("1.530-", "1.53-"),
                TypeTreeItem.Service => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 11c1.66 0 2.99-1.34 2.99-3S17.66 5 16 5c-1.66 0-3 1.34-3 3s1.34 3 3 3zm-8 0c1.66 0 2.99-1.34 2.99-3S9.66 5 8 5C6.34 5 5 6.34 5 8s1.34 3 3 3zm0 2c-2.33 0-7 1.17-7 3.5V19h14v-2.5c0-2.33-4.67-3.5-7-3.5zm8 0c-.29 0-.62.02-.97.05 1.16.84 1.97 1.97 1.97 3.45V19h6v-2.5c0-2.33-4.67-3.5-7-3.5z\"/>",
                TypeTreeItem.Fonctions => "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M6,13c-2.2,0-4,1.8-4,4s1.8,4,4,4s4-1.8,4-4S8.2,13,6,13z M12,3C9.8,3,8,4.8,8,7s1.8,4,4,4s4-1.8,4-4S14.2,3,12,3z M18,13 c-2.2,0-4,1.8-4,4s1.8,4,4,4s4-1.8,4-4S20.2,13,18,13z\"/></g></g>",
                TypeTreeItem.Fonction => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18 4H6v2l6.5 6L6 18v2h12v-3h-7l5-5-5-5h7z\"/>",
                TypeTreeItem.AucunService => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 5H1v16c0 1.1.9 2 2 2h16v-2H3V5zm18-4H7c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V3c0-1.1-.9-2-2-2zm0 16H7V3h14v14z\"/>",
                TypeTreeItem.ServiceRacine => "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>",
                _ => string.Empty,
            };
        }

        /// <summary>
        /// Same lookup by breadcrumb key as ObtenirTitre; any failure gives no icon.
        /// </summary>
        public string GetTreeviewIcon(BreadcrumbItem breadcrumbItem)
        {
            try
            {
                return GetTreeviewIcon(breadcrumbsDictionary[breadcrumbItem.Text]);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Hides the edit icons only on the two fixed nodes that stand for user sets, not services.
        /// </summary>
        private bool AfficherIconesEdition(ServiceFonctionTree treeviewItem)
        {
            switch (treeviewItem.TypeTreeItem)
            {
                case TypeTreeItem.TousUtilisateurs:
                    return false;
                case TypeTreeItem.AucunService:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Like AfficherIconesEdition, but it also hides the menu on function group nodes.
        /// </summary>
        private bool AfficherMenuEdition(ServiceFonctionTree treeviewItem)
        {
            switch (treeviewItem.TypeTreeItem)
            {
                case TypeTreeItem.TousUtilisateurs:
                    return false;
                case TypeTreeItem.Fonctions:
                    return false;
                case TypeTreeItem.AucunService:
                    return false;
                default:
                    return true;
            }

        }

        /// <summary>
        /// Counts the no-service and root nodes as services, so add, edit and delete on them take
        /// the service path.
        /// </summary>
        private bool IsService(ServiceFonctionTree treeviewItem)
        {
            switch (treeviewItem.TypeTreeItem)
            {
                case TypeTreeItem.AucunService:
                    return true;
                case TypeTreeItem.ServiceRacine:
                    return true;
                case TypeTreeItem.Service:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The group node counts as a function, so adding from it opens the function creation
        /// dialog.
        /// </summary>
        private bool IsFonction(ServiceFonctionTree treeviewItem)
        {
            switch (treeviewItem.TypeTreeItem)
            {
                case TypeTreeItem.Fonctions:
                    return true;
                case TypeTreeItem.Fonction:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Label of the add action: services first, then functions, and empty for the
        /// whole-organisation node.
        /// </summary>
        private string LibelleAjout(ServiceFonctionTree treeviewItem)
        {
            if (IsService(treeviewItem))
            {
                return "Ajouter un service";
            }
            if (IsFonction(treeviewItem))
            {
                return "Ajouter une fonction";
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends the add action to the service or function dialog; a node that is neither does
        /// nothing.
        /// </summary>
        private Task OnClickAdd(ServiceFonctionTree treeviewItem)
        {
            if (IsService(treeviewItem))
            {
                return AjouterService(treeviewItem);
            }
            if (IsFonction(treeviewItem))
            {
                return AjouterFonction(treeviewItem);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// At most one of the two edits runs, since a type is never both a service and a function.
        /// The current node is then reselected to reload its users and breadcrumb.
        /// </summary>
        private async Task OnClickEdit(ServiceFonctionTree treeviewItem)
        {
            if (IsService(treeviewItem))
            {
                await EditerService(treeviewItem);
            }
            if (IsFonction(treeviewItem))
            {
                await EditerFonction(treeviewItem);
            }
            await OnClickTreeviewItem(currentTreeviewItem);
            // The edit dialogs receive the full user list, so assignments may change; the badge
            // count is recomputed.
            ObtenirNombreUtilisateursSansService();
        }

        /// <summary>
        /// Opens the creation dialog and, on a created function, adds it to this node's list.
        /// </summary>
        private async Task AjouterFonction(ServiceFonctionTree treeviewItem)
        {
            var dialogueRetour = await DialogFonction.ShowCreation(DialogService, authentification.Organisation.Identifiant, treeviewItem);

            if (dialogueRetour.Data is Fonction fonctionAjoute)
            {
                treeviewItem.Fonctions.Add(fonctionAjoute);
                // Keeps the parent's entry for this function in step: its child count becomes this
                // node's function count. For example, 2 children plus 1 new gives 3.
                var parentFonction = treeviewItem.Parent.Fonctions.FirstOrDefault(f => f.Identifiant == treeviewItem.IdentifiantFonction);
                if (parentFonction != null)
                {
                    parentFonction.NombreEnfants = treeviewItem.Fonctions.Count;
                }
                // Reloads this node's component so the new child node is shown.
                await treeviewItem.Composant.ReloadAsync();
                StateHasChanged();
            }
        }
        /// <summary>
        /// Only a Service result triggers the reload; a cancelled dialog leaves the tree as it is.
        /// </summary>
        private async Task AjouterService(ServiceFonctionTree treeviewItem)
        {
            var dialogueRetour = await DialogEditionService.ShowCreation(DialogService, authentification.Organisation.Identifiant, treeviewItem);

            if (dialogueRetour.Data is Service serviceAjoute)
            {
                // The node's own component is reloaded, so the new child service appears under it.
                await treeviewItem.Composant.ReloadAsync();
                StateHasChanged();
            }
        }

        private async Task EditerService(ServiceFonctionTree treeviewItem)
        {
            // The dialog receives the full user list, not just the users shown in the table.
            var dialogueRetour = await DialogEditionService.ShowEdition(DialogService, authentification.Organisation.Identifiant, treeviewItem, tousLesUtilisateurs);

            if (dialogueRetour.Data is Service serviceEdite)
            {
                // The parent is reloaded, not the node itself, since a rename or move changes the
                // parent's list of children. The root service has no parent to reload.
                if (treeviewItem.Parent != null)
                    await treeviewItem.Parent.Composant.ReloadAsync();
                // Redraws even when the node has no parent, since nothing was reloaded.
                StateHasChanged();
            }
        }

        /// <summary>
        /// A rename is applied locally without reloading: both the node and the matching entry in
        /// its parent's function list get the new label.
        /// </summary>
        private async Task EditerFonction(ServiceFonctionTree treeviewItem)
        {
            var dialogueRetour = await DialogFonction.ShowEdition(DialogService, authentification.Organisation.Identifiant, treeviewItem, tousLesUtilisateurs);

            if (dialogueRetour.Data is Fonction fonctionEditer)
            {
                treeviewItem.Libelle = fonctionEditer.Libelle;
                // The parent's list is what child nodes are rebuilt from, so without this update a
                // later expansion would show the old label.
                treeviewItem.Parent.Fonctions.Find(f => f.Identifiant == fonctionEditer.Identifiant).Libelle = fonctionEditer.Libelle;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Sends delete to the service or function path; a node that is neither does nothing.
        /// </summary>
        private Task OnClickDelete(ServiceFonctionTree treeviewItem)
        {
            if (IsService(treeviewItem))
            {
                return SupprimerService(treeviewItem);
            }
            if (IsFonction(treeviewItem))
            {
                return SupprimerFonction(treeviewItem);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks for confirmation, then deletes through the API. The server's boolean answer decides
        /// between success and error messages.
        /// </summary>
        private async Task SupprimerService(ServiceFonctionTree treeviewItem)
        {
            var message = ResourcesHelper.AdapterEtesVousSur(string.Format(PartageResources.ConfirmationSuppressionService, treeviewItem.Libelle));
            var resultat = await ConfirmationDialog.Show(DialogService, "Suppression service", message);

            // Cancelling stops here, with no server call.
            if (resultat.Canceled)
            {
                return;
            }

            if (await clientServices.SupprimerService(treeviewItem.IdentifiantService))
            {
                Snackbar.Add($"Suppresion du service \"{treeviewItem.Libelle}\" effectuée", Severity.Success);
                // A child service disappears by reloading its parent; a node with no parent is
                // taken out of the top-level set instead.
                if (treeviewItem.Parent != null)
                    await treeviewItem.Parent.Composant.ReloadAsync();
                else
                    serviceFonctionTree.Remove(treeviewItem);

                StateHasChanged();
            }
            else
            {
                Snackbar.Add($"Erreur lors de la suppresion du service \"{treeviewItem.Libelle}\"", Severity.Error);
            }
        }
        /// <summary>
        /// Same flow as SupprimerService, with the function API and message texts.
        /// </summary>
        private async Task SupprimerFonction(ServiceFonctionTree treeviewItem)
        {
            var message = ResourcesHelper.AdapterEtesVousSur(string.Format(PartageResources.ConfirmationSuppressionFonction, treeviewItem.Libelle));
            var resultat = await ConfirmationDialog.Show(DialogService, "Suppression fonction", message);

            if (resultat.Canceled)
            {
                return;
            }

            if (await clientFonctions.SupprimerFonction(treeviewItem.IdentifiantFonction))
            {
                Snackbar.Add($"Suppresion de la fonction \"{treeviewItem.Libelle}\" effectuée", Severity.Success);
                if (treeviewItem.Parent != null)
                {
                    // The entry is dropped from the parent's function list before the reload,
                    // since children are rebuilt from that list.
                    var fonction = treeviewItem.Parent.Fonctions.FirstOrDefault(f => f.Identifiant == treeviewItem.IdentifiantFonction);
                    treeviewItem.Parent.Fonctions.Remove(fonction);
                    await treeviewItem.Parent.Composant.ReloadAsync();
                }
                else
                {
                    // Top-level nodes are held directly in serviceFonctionTree, so they are
                    // removed from it.
                    serviceFonctionTree.Remove(treeviewItem);
                }
                StateHasChanged();
            }
            else
            {
                Snackbar.Add($"Erreur lors de la suppresion de la fonction \"{treeviewItem.Libelle}\"", Severity.Error);
            }
        }


        //////////////////////////////////
        //Utilisateur
        private Task CreerUtilisateur()
        {
            // A null user opens the dialog for a new user.
            return OnClickUtilisateur(null);
        }

        /// <summary>
        /// Opens the user dialog for a new or existing user, then puts the returned user into both
        /// the node list and the full list.
        /// </summary>
        private async Task OnClickUtilisateur(Partage.Helpers.Modeles.Utilisateur? utilisateur)
        {
            var retour = await DialogUtilisateur.Show(clientUtilisateurs, DialogService, authentification.Organisation.Identifiant, utilisateur);
            // The table selection is cleared whether or not the dialog returned a user.
            await tableau.DefaultGrid.ClearRowSelectionAsync();

            // A null result means nothing was saved; the lists stay as they are.
            if (retour == null)
            {
                return;
            }

            // An edited user replaces its entry in place, in the full list too (read by the badge count
            // and the row selection); a new user joins both lists and updates the badge count. The
            // table is rebuilt.
            var utilisateurExistant = utilisateurs.FirstOrDefault(u => u.Identifiant == retour.Identifiant);
            if (utilisateurExistant != null)
            {
                var positionRetour = utilisateurs.IndexOf(utilisateurExistant);
                utilisateurs[positionRetour] = retour;
                // The full list holds table models, so the returned user is converted through a
                // one-element list before it replaces the old entry.
                tousLesUtilisateurs[tousLesUtilisateurs.FindIndex(u => u.Identifiant == retour.Identifiant)] = UtilisateurHelper.ObtenirModelesPourTableau([retour])[0];
            }
            else
            {
                utilisateurs.Add(retour);
                tousLesUtilisateurs.AddRange(UtilisateurHelper.ObtenirModelesPourTableau([retour]));
                // A new user changes the total, so the no-service count is recomputed; an edit
                // does not recompute it.
                ObtenirNombreUtilisateursSansService();
            }
            RemplirTableau();
        }

        /// <summary>
        /// Rebuilds the whole table list from utilisateurs each time.
        /// </summary>
        private void RemplirTableau()
        {
            utilisateursTableau = UtilisateurHelper.ObtenirModelesPourTableau(utilisateurs);
        }

        /// <summary>
        /// Opens the first selected row's user, taken from the full list by identifier. An empty
        /// selection does nothing, such as after ClearRowSelectionAsync.
        /// </summary>
        private Task OnSelectionChanged()
        {
            var utilisateurTableau = tableau.UtilisateursSelectionnes.FirstOrDefault();
            if (utilisateurTableau == null)
            {
                return Task.CompletedTask;
            }
            return OnClickUtilisateur(tousLesUtilisateurs.FirstOrDefault(u => u.Identifiant == utilisateurTableau.Identifiant));
        }

        /// <summary>
        /// False until a node is selected. The button is also hidden for the same node types that
        /// have no edit menu.
        /// </summary>
        private bool AfficherBoutonAffecterUtilisateur()
        {
            if (currentTreeviewItem == null)
            {
                return false;
            }
            switch (currentTreeviewItem.TypeTreeItem)
            {
                case TypeTreeItem.TousUtilisateurs:
                    return false;
                case TypeTreeItem.Fonctions:
                    return false;
                case TypeTreeItem.AucunService:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Counts the full list's users that are missing from the keys of the shared
        /// services-and-functions dictionary. For example, 10 users with 6 of them among the keys
        /// gives 4.
        /// </summary>
        private void ObtenirNombreUtilisateursSansService()
        {
            try
            {
                var idUtilisateursAvecService = Partage.Composants.Helpers.ServicesFonctionsHelper.DictionnaireServicesFonctions.Keys.Select(k => k).ToList();
                // Intersect removes duplicates, so an identifier repeated in either list counts
                // once.
                var idUtilisateursFiltres = tousLesUtilisateurs.Select(u => u.Identifiant).Intersect(idUtilisateursAvecService).ToList();
                nombreUtilisateursSansService = tousLesUtilisateurs.Count() - idUtilisateursFiltres.Count();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Table models of the selected node's users, rebuilt by RemplirTableau.
        /// </summary>
        private List<Partage.Helpers.Modeles.Utilisateur>? utilisateursTableau;
        /// <summary>
        /// Table models of the whole organisation, filled when the whole-organisation node loads
        /// and then patched by the user dialog.
        /// </summary>
        private List<Partage.Helpers.Modeles.Utilisateur>? tousLesUtilisateurs;
        /// <summary>
        /// Shown as the no-service badge; recomputed by ObtenirNombreUtilisateursSansService.
        /// </summary>
        private int nombreUtilisateursSansService = 0;

        private MudList<int> composantList;

        /// <summary>
        /// Enveloppe les éléments pour le MudTreeView.
        /// </summary>
        private static List<TreeItemData<ServiceFonctionTree>> Noeuds(IEnumerable<ServiceFonctionTree> elements) => elements.Select(e => new TreeItemData<ServiceFonctionTree> { Value = e }).ToList();

        /// <summary>
        /// Recomputes the badge once the shared dictionary has been filled, since the count reads
        /// its keys.
        /// </summary>
        protected void OnSetDictionnaireServicesFonctions()
        {
            ObtenirNombreUtilisateursSansService();
        }
    }
}
