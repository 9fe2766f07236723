using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Configuration;

using Partage.Composants.Helpers;
using Partage.Composants;
using MudBlazor;
using Partage.Helpers.Services;
using System.Net.Http;
using Module.Core.Modeles;
using ModelResources = CoreUiBlazor.Shared;

namespace CoreUiBlazor.Pages.Administration.Options
{
    /// <summary>
    /// Classe représentant le composant permettant modifier les textes associés à chaque page
    /// </summary>
    [Authorize]
    public class OptionsTextes : ComponentBase
    {
        /// <summary>
        /// L'icône du bouton d'enregistrement.
        /// </summary>
        private const string IconeEnregistrer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

        /// <summary>
        /// L'icône du bouton de réinitialisation.
        /// </summary>
        private const string IconeReinitialiser = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>";

        /// <summary>
        /// Le service permettant d'intéragir avec le navigateur.
        /// </summary>
        [Inject]
        private BrowserService BrowserService { get; set; }

        /// <summary>
        /// L'hôte actuellement sélectionné.
        /// </summary>
        [Parameter]
        public Hote Hote { get; set; } = new();

        /// <summary>
        /// Les textes associés aux hôtes
        /// </summary>
        [Parameter]
        public List<CleValeur> Textes { get; set; } = [];

        /// <summary>
        /// Le service permettant d'afficher une boîte de dialogue.
        /// </summary>
        [Inject]
        private IDialogService DialogService { get; set; }

        /// <summary>
        /// Le service permettant de gérer les textes.
        /// </summary>
        [Inject]
        private Textes ServiceTextes { get; set; }

        /// <summary>
        /// Le service permettant d'afficher des messages
        /// </summary>
        [Inject]
        private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Le service permettant de gérer la navigation.
        /// </summary>
        [Inject]
        private NavigationManager Navigation { get; set; }

        /// <summary>
        /// L'objet représentant la configuration permettant d'accéder aux options de l'application.
        /// </summary>
        [Inject]
        private IConfiguration Configuration { get; set; }

        /// <summary>
        /// Le service d'envoie de requête http.
        /// </summary>
        [Inject]
        private HttpClient HttpClient { get; set; }

        /// <summary>
        /// Classe permettant d'accéder aux libellés.
        /// </summary>
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Le nom de la css Height du composant.
        /// </summary>
        private string heightTable = "--personnalisation-hote-textes-table-height";

        /// <summary>
        /// Construit le rendu du composant.
        /// </summary>
        /// <param name="builder">Le constructeur de rendu.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The class "personnalisation-hote-textes-boutons-actions" is also listed in the
            // exclusion list in OnAfterRenderAsync. Renaming it in one place means renaming it in
            // the other, or the buttons' height counts against the table.
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "mb-2 personnalisation-hote-textes-boutons-actions");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(boutons =>
            {
                boutons.OpenComponent<IconBouton>(3);
                boutons.AddComponentParameter(4, "Icon", IconeEnregistrer);
                boutons.AddComponentParameter(5, "Variant", Variant.Filled);
                boutons.AddComponentParameter(6, "Color", Color.Primary);
                boutons.AddComponentParameter(7, "Libelle", "Enregistrer");
                // The callback is bound to this component, so it re-renders after the save
                // finishes.
                boutons.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
                boutons.CloseComponent();
                boutons.AddMarkupContent(9, "\r\n    ");
                boutons.OpenComponent<IconBouton>(10);
                boutons.AddComponentParameter(11, "Color", Color.Primary);
                boutons.AddComponentParameter(12, "Icon", IconeReinitialiser);
                boutons.AddComponentParameter(13, "Variant", Variant.Outlined);
                boutons.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, Reinitialiser));
                boutons.AddAttribute(15, "ChildContent", (RenderFragment)(texte =>
                {
                    texte.AddMarkupContent(16, "Réinitialiser");
                }));
                boutons.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\r\n");
            builder.OpenComponent<MudSimpleTable>(18);
            builder.AddComponentParameter(19, "Elevation", 0);
            builder.AddComponentParameter(20, "Dense", true);
            builder.AddComponentParameter(21, "Striped", true);
            builder.AddComponentParameter(22, "Hover", true);
            builder.AddComponentParameter(23, "Class", "personnalisation-hote-textes-table");
            builder.AddAttribute(24, "ChildContent", (RenderFragment)(table =>
            {
                table.AddMarkupContent(25, "<thead><tr><th>Libellé</th>\r\n            <th>Valeur</th></tr></thead>\r\n    ");
                table.OpenElement(26, "tbody");
                // The tbody is always emitted, so the header still shows when Hote is null. Rows
                // are only produced for a non-null Hote.
                if (Hote != null)
                {
                    // Sorting by key only affects display. The Textes list keeps its own order,
                    // and that order is what Enregistrer sends.
                    foreach (var ligne in Textes.OrderBy(c => c.Cle))
                    {
                        table.OpenElement(27, "tr");
                        table.OpenElement(28, "td");
                        table.AddContent(29, ligne.Cle);
                        table.CloseElement();
                        table.AddMarkupContent(30, "\r\n                    ");
                        table.OpenElement(31, "td");
                        table.OpenComponent<MudTextField<string>>(32);
                        table.AddComponentParameter(33, "Variant", Variant.Text);
                        table.AddComponentParameter(34, "Value", ligne.Valeur);
                        // The lambda captures the row, so each edit mutates the CleValeur inside
                        // Textes directly. Nothing reaches the server until Enregistrer is
                        // clicked.
                        table.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => { ligne.Valeur = valeur; }));
                        table.CloseComponent();
                        table.CloseElement();
                        table.CloseElement();
                    }
                }
                table.CloseElement();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(36, "\r\n\r\n\r\n\r\n");
            builder.OpenElement(37, "style");
            // The table height reads the CSS variable named by heightTable. BrowserService sets
            // its value after each render.
            builder.AddMarkupContent(38, "\r\n    .personnalisation-hote-textes-table {\r\n        overflow-x: auto;\r\n        height: var(");
            builder.AddContent(39, heightTable);
            builder.AddMarkupContent(40, ");\r\n    }\r\n");
            builder.CloseElement();
        }

        /// <summary>
        /// Methode de rendu côté serveur.
        /// </summary>
        /// <param name="firstRender">Indique si il s'agit du premier rendu du composant.</param>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Elements with these classes are left out when BrowserService computes the height
            // available to the table.
            List<string> exclude =
            [
                "select-hote",
                "mud-tabs-toolbar",
                "personnalisation-hote-textes-boutons-actions"
            ];
            // This runs after every render, not only the first, so the height is recomputed
            // whenever the component re-renders. The value 75 is passed through unchanged.
            await BrowserService.SetCssHeightVariable("personnalisation-hote-card", heightTable, exclude, 75);
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Méthode invoquée quand l'utilisateur souhaite enregistrer les changements apportés.
        /// </summary>
        private async Task Enregistrer()
        {
            // The whole Textes list is sent, not only the rows that changed. The success and error
            // messages depend solely on the boolean returned.
            if (await ServiceTextes.Enregistrer(Textes, Hote.Identifiant))
                Snackbar.Add("Enregistrement des textes réussi", Severity.Success);
            else
                Snackbar.Add("Enregistrement des textes impossible", Severity.Error);
        }

        /// <summary>
        /// Méthode permettant de réinitialiser les textes aux textes par défaut.
        /// </summary>
        private async Task Reinitialiser()
        {

            var parameters = new DialogParameters();
            parameters.Add("ContentText", ResourcesHelper.AdapterEtesVousSur(ModelResources.Resources.ConfirmationReinitialisationTextes));
            var dialog = DialogService.Show<ConfirmationDialog>("Réinitialisation", parameters);

            var result = await dialog.Result;

            // Cancelling leaves Textes as it is; no defaults are fetched and nothing is saved.
            if (result.Canceled)
                return;

            Dictionary<string, string> textes = await ServiceTextes.ObtenirTextesDefaut();
            // The list is refilled in place with new objects, so any unsaved edits are discarded
            // and the parent, which holds the same list, shows the defaults too.
            Textes.Clear();
            Textes.AddRange(textes.Select(t => new CleValeur(t.Key, t.Value)));

            // The defaults are saved immediately, with no further confirmation beyond the dialog
            // above.
            await Enregistrer();
        }
    }
}
