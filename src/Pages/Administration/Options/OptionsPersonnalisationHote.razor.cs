/*
 * Shows the customised texts, the images and the information record of one chosen host, and lets
 * the user add, edit or delete hosts. Loading and deletion both make sure at least one host
 * exists: when the list is empty they create one named "Par défaut" and fetch the list again. Both
 * then select the first host. selectedHote is the shared state. OnChange reloads texts, images and
 * information for it, so selectedHote must be set before OnChange runs. Adding and editing go
 * through HoteDialog, and the host list is fetched again only when the dialog is not cancelled.
 */
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Net.Http;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using System.Threading.Tasks;
using Module.Core.Modeles;
using System.Collections.Generic;
using System.Linq;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Pages.Administration.Options
{
    [Authorize]
    [Authorize(Roles = "SuperAdministrateur")]
    [Route("/application/personnalisationHote")]
    public partial class OptionsPersonnalisationHote
    {
        #region Properties

        [Inject] private BrowserService BrowserService { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        [Inject] private Informations ServiceInformations { get; set; }

        [Inject] private Hotes ServiceHotes { get; set; }

        [Inject] private Images ServiceImages { get; set; }

        [Inject] private Textes ServiceTextes { get; set; }

        [Inject] private IDialogService DialogService { get; set; }

        [Inject] private NavigationManager Navigation { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        private List<Hote> hotes = new List<Hote>();
        private List<CleValeur> textes = new List<CleValeur>();
        private List<CleValeur> images = new List<CleValeur>();
        private Information information = new Information();
        private Hote selectedHote;
        /// <summary>
        /// CSS variable name that OnAfterRenderAsync passes to BrowserService with the mud-toolbar
        /// class and 20.
        /// </summary>
        private string heightCard = "--personnalisation-hote-height";

        #endregion Properties

        #region Methods

        protected override async Task OnInitializedAsync()
        {
            // NavigateTo is called with forceLoad and replace both false, so it navigates to
            // profil inside the app and adds a history entry.
            if (!Navigation.EstLocal())
            {
                Navigation.NavigateTo("profil", false, false);
            }


            hotes = await ServiceHotes.ObtenirHotes();
            // Filling an empty list with a default host gives selectedHote a value, so the loaders
            // below have an identifier.
            if (!hotes.Any())
            {
                await ServiceHotes.Enregistrer(new Hote { Nom = "Par défaut" });
                hotes = await ServiceHotes.ObtenirHotes();
            }
            selectedHote = hotes.FirstOrDefault();
            await OnChange();
            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // This runs after every render, not only the first, so the height variable is set
            // again each time.
            await BrowserService.SetCssHeightVariable(heightCard, ["mud-toolbar"], 20);
            await base.OnAfterRenderAsync(firstRender);
        }


        private async Task AjouterHote()
        {
            // Result completes when the dialog closes. selectedHote still points to the instance
            // it held before the list was fetched again.
            var dialog = await DialogService.Show<HoteDialog>("Création nouvel hôte").Result;

            if (!dialog.Canceled)
            {
                hotes = await ServiceHotes.ObtenirHotes();
            }
        }


        private async Task ModifierHote()
        {
            // The selected host is passed as the dialog parameter named Hote.
            var parameters = new DialogParameters{{"Hote", selectedHote}};
            var dialog = await DialogService.Show<HoteDialog>("Modification d'un hôte", parameters).Result;

            if (!dialog.Canceled)
            {
                hotes = await ServiceHotes.ObtenirHotes();
            }
        }

        /// <summary>
        /// The three loaders run one after another, each awaited, and all of them read
        /// selectedHote.Identifiant.
        /// </summary>
        private async Task OnChange()
        {
            await ChargerTextes();
            await ChargerImages();
            await ChargerInformation();
        }

        private async Task ChargerTextes()
        {
            // The list is cleared and refilled in place, and each returned key/value pair becomes
            // a CleValeur.
            textes.Clear();
            var textesPersonnalises = await ServiceTextes.ObtenirTextesPersonnalises(selectedHote.Identifiant);
            foreach (var texte in textesPersonnalises)
            {
                textes.Add(new CleValeur(texte.Key, texte.Value));
            }
        }

        private async Task ChargerImages()
        {
            // The defaults are loaded lazily, at most once per call, and only when a key has no
            // image of its own for this host.
            Dictionary<string, string> imagesParDefaut = null;
            var imagesDictionary = await ServiceImages.ChargerImages(selectedHote.Identifiant);
            images.Clear();
            var cles = await ServiceImages.ObtenirCles(selectedHote.Identifiant);
            foreach (var cle in cles)
            {
                // Each key starts with ServiceImages.Obtenir(cle) as its value. A host entry
                // overrides it, otherwise a default entry does, and if neither exists the Obtenir
                // value stays. For example, a key missing from imagesDictionary but present in the
                // defaults takes the default value.
                var image = new CleValeur(cle, ServiceImages.Obtenir(cle));
                if (imagesDictionary.ContainsKey(cle))
                {
                    image.Valeur = imagesDictionary[cle];
                }
                else
                {
                    imagesParDefaut ??= ServiceImages.ChargerImagesParDefaut();
                    if (imagesParDefaut.ContainsKey(image.Cle))
                    {
                        image.Valeur = imagesParDefaut[image.Cle];
                    }
                }

                images.Add(image);
            }
        }

        private async Task ChargerInformation()
        {
            // The whole Information object is replaced with the one for the selected host.
            information = await ServiceInformations.ObtenirInformation(selectedHote.Identifiant);
        }

        private async Task Supprimer()
        {
            // The host name is formatted into the resource string, and the result goes through
            // AdapterEtesVousSur before being shown.
            var parameters = new DialogParameters
            {
                {
                    "ContentText",
                    ResourcesHelper.AdapterEtesVousSur(string.Format(PartageResources.ConfirmationSuppressionHote, selectedHote.Nom))
                }
            };
            var dialog = await DialogService.Show<ConfirmationDialog>("Suppression", parameters).Result;

            // A cancelled confirmation leaves the hosts and the selection unchanged.
            if (dialog.Canceled)
            {
                return;
            }
            // Supprimer returns a bool. When it is false, only an error snackbar is shown, and the
            // list and the selection stay as they were.
            if (await ServiceHotes.Supprimer(selectedHote.Identifiant))
            {
                Snackbar.Add("L'hôte " + selectedHote.Nom + " a bien été supprimé", Severity.Success);
                // After a delete the first remaining host is selected and the tabs are reloaded
                // for it. The host is removed by id: after Ajouter or Modifier the list holds new
                // instances. As on load, an empty list gets a default host.
                hotes.RemoveAll(h => h.Identifiant == selectedHote.Identifiant);
                if (!hotes.Any())
                {
                    await ServiceHotes.Enregistrer(new Hote { Nom = "Par défaut" });
                    hotes = await ServiceHotes.ObtenirHotes();
                }
                selectedHote = hotes.FirstOrDefault();
                await OnChange();
                return;
            }

            Snackbar.Add("Erreur lors de la suppression de l'hôte " + selectedHote.Nom, Severity.Error);

        }
        #endregion Methods
    }
}
