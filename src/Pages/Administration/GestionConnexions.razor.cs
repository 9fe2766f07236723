/*
 * Admin page, open only to the SuperAdministrateur role, that lists organisations with their
 * connection type and lets the user change each row's type or the global default through POST
 * calls. On initialization it reads the default setting, stored under identifier -1, and then the
 * list, showing a loading component until both are back. The render tree is built by hand: an
 * animated paper wraps ConstruireContenu, which lays out the default checkbox, a search box and a
 * Syncfusion grid whose settings and columns come from ConstruireParametresGrille and
 * ConstruireColonnes. Both kinds of change are applied locally first, saved through
 * EnregistrerModificationType, and undone with an error snackbar if the server refuses them.
 */
using MudBlazor;
using System.Text;
using Syncfusion.Blazor.Grids;
using System.Net.Http.Json;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using BlazorAnimate;
using CoreUiBlazor.Pages.Administration.Modeles;
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Authorization;

namespace CoreUiBlazor.Pages.Administration
{
    [Authorize]
    [Authorize(Roles = "SuperAdministrateur")]
    [Route("/connexions")]
    public class GestionConnexions : ComponentBase
    {
        /// <summary>
        /// SVG path markup handed to the search field as its adornment icon.
        /// </summary>
        private const string IconeRecherche = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        /// <summary>
        /// CSS added after the animated content by BuildRenderTree. The #migrations and
        /// liste-migration-grid selectors match the id and CssClass set in ConstruireContenu, which
        /// fixes the grid body at 65% of the viewport height with its own vertical scroll.
        /// </summary>
        private const string Styles = "<style>\r\n    #migrations .e-gridcontent {\r\n        height: 65vh !important;\r\n        overflow-y: auto;\r\n    }\r\n\r\n    .liste-migration-grid .e-row {\r\n        cursor: pointer;\r\n    }\r\n\r\n    .mud-container {\r\n        padding: 24px;\r\n        padding-top: 0px;\r\n    }\r\n\r\n    .mud-input-control > .mud-input-control-input-container > div.mud-input.mud-input-text {\r\n        margin-top: 0px;\r\n    }\r\n</style>";

        [Inject]
        private ISnackbar Snackbar { get; set; } = default!;

        [Inject] HttpClient HttpClient { get; set; } = default!;
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        /// <summary>
        /// Stays true until OnInitializedAsync has both answers. While it is true,
        /// ConstruireContenu renders only the loader, so neither the grid nor its reference exists
        /// yet.
        /// </summary>
        private bool chargement = true;
        private List<Connexion> connexions = new List<Connexion>();
        public bool EstActive { get; set; } = true;
        /// <summary>
        /// Kept current by the search box's ValueChanged callback and passed to each Code and
        /// Libelle cell as the text to highlight.
        /// </summary>
        public string ValeurRecherche { get; set; } = string.Empty;
        /// <summary>
        /// Checkbox state for the default type: true means the stored default equals the
        /// GestionConnexionsV5 resource value.
        /// </summary>
        private bool valeurDefaut;
        /// <summary>
        /// Set by the reference capture in ConstruireContenu once the grid has rendered;
        /// SearchKeyUp depends on it.
        /// </summary>
        private SfGrid<Connexion> DefaultGrid { get; set; } = default!;

        protected override async Task OnInitializedAsync()
        {
            this.chargement = true;

            // The two requests run one after the other. A failed call yields false or an empty
            // list rather than stopping the page.
            this.valeurDefaut = await this.ObtenirValeurTypeDefaut();
            this.connexions = await this.ObtenirConnexions();

            this.chargement = false;
            await base.OnInitializedAsync();
        }

        private async Task ChangerType(Connexion connexion, string valeur)
        {
            // Type is changed in memory before the save; on failure it is rolled back, so the grid
            // keeps showing the stored choice.
            var ancienType = connexion.Type;
            // DefinirType maps a select label to a stored type. A label it does not know leaves
            // Type unchanged, so the old type is posted again.
            connexion.DefinirType(valeur);
            var valeurRetour = await EnregistrerModificationType(connexion);
            if (!valeurRetour)
            {
                // The callback was created with this component as receiver, so Blazor re-renders
                // once the handler finishes, and that render redraws the rolled-back value.
                connexion.Type = ancienType;
                this.Snackbar.Add(Resources.ErreurEnregistrementType, Severity.Error);
                return;
            }
            this.Snackbar.Add(Resources.EnregistrementType, Severity.Success);
            this.StateHasChanged();

        }

        private async Task ChangerTypeDefaut(bool valeur)
        {
            // Identifier -1 stands for the global default, the same key ObtenirValeurTypeDefaut
            // reads. For example, ticking the box builds a Connexion whose Type is the V5 resource
            // value, so the post goes to api/connexion/organisation/-1/type/ followed by that
            // value.
            Connexion connexion = new Connexion() { Identifiant = -1, Type = valeur ? Resources.GestionConnexionsV5 : Resources.GestionConnexionsV4 };
            // The checkbox value goes back if the save below fails, so the page never shows a
            // setting the server refused.
            this.valeurDefaut = valeur;
            var valeurRetour = await EnregistrerModificationType(connexion);
            if (!valeurRetour)
            {
                this.valeurDefaut = !valeur;
                this.Snackbar.Add(Resources.ErreurEnregistrementTypeDefaut, Severity.Error);
                return;
            }
            this.Snackbar.Add(Resources.EnregistrementTypeDefaut, Severity.Success);
            this.StateHasChanged();

        }

        /// <summary>
        /// Saves one type change by putting the identifier and type in the route; the body is only
        /// an empty JSON object. It returns true for any 2xx status and false otherwise, and it
        /// does not read the response body.
        /// </summary>
        private async Task<bool> EnregistrerModificationType(Connexion connexion)
        {
            var contenu = new StringContent("{}", Encoding.UTF8, "application/json");
            var route = $"api/connexion/organisation/{connexion.Identifiant}/type/{connexion.Type}";
            var retour = await this.HttpClient.PostAsync(route, contenu);

            return retour.IsSuccessStatusCode;
        }

        /// <summary>
        /// Loads the organisation rows. A non-success status and a body that deserializes to null
        /// both give an empty list, so the grid shows no rows instead of failing.
        /// </summary>
        private async Task<List<Connexion>> ObtenirConnexions()
        {
            var reponse = await HttpClient.GetAsync("api/connexions/organisations/");

            if (!reponse.IsSuccessStatusCode)
            {
                return new List<Connexion>();
            }

            return JsonConvert.DeserializeObject<List<Connexion>>(await reponse.Content.ReadAsStringAsync()) ?? new List<Connexion>();
        }

        /// <summary>
        /// Turns the stored default type into the checkbox state. The body arrives as a JSON
        /// string, so its quotes are stripped before the comparison: the V5 value in quotes gives
        /// true, and any other value or a failed request gives false.
        /// </summary>
        private async Task<bool> ObtenirValeurTypeDefaut()
        {
            var reponse = await HttpClient.GetAsync("api/connexion/organisation/-1");

            if (!reponse.IsSuccessStatusCode)
            {
                return false;
            }

            return (await reponse.Content.ReadAsStringAsync()).Replace("\"", "") == Resources.GestionConnexionsV5;
        }

        /// <summary>
        /// Runs on every keystroke because the field is Immediate. Each call waits 500 ms and then
        /// searches with the text it received. Lowercasing does not change the match, since the
        /// grid search ignores case and accents.
        /// </summary>
        private async Task SearchKeyUp(string texte)
        {
            // The grid reference is null until the grid has rendered, for example while the page
            // is still loading.
            if (DefaultGrid == null) return;
            await Task.Delay(500);

            texte = texte.ToLower();
            await DefaultGrid.SearchAsync(texte);
        }

        /// <summary>
        /// Sequence numbers stay fixed for each source position so that Blazor's diff can match
        /// frames between renders. Number 108 makes the style block a sibling placed after the
        /// Animate component.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Animate>(0);
            builder.AddAttribute(1, "Animation", Animations.FadeIn);
            builder.AddAttribute(2, "style", "height:100%");
            builder.AddAttribute(3, "Duration", TimeSpan.FromSeconds(1.2));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(papier =>
            {
                papier.OpenComponent<MudPaper>(5);
                papier.AddAttribute(6, "Outlined", true);
                papier.AddAttribute(7, "ChildContent", (RenderFragment)(conteneur =>
                {
                    conteneur.OpenComponent<MudContainer>(8);
                    conteneur.AddAttribute(9, "MaxWidth", MaxWidth.False);
                    conteneur.AddAttribute(10, "ChildContent", (RenderFragment)this.ConstruireContenu);
                    conteneur.CloseComponent();
                }));
                papier.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(108, Styles);
        }

        private void ConstruireContenu(RenderTreeBuilder builder)
        {
            if (this.chargement)
            {
                builder.OpenComponent<Partage.Composants.Chargement>(11);
                builder.CloseComponent();
                return;
            }

            builder.OpenComponent<MudItem>(12);
            builder.AddAttribute(13, "xs", 12);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenElement(15, "div");
                item.AddAttribute(16, "id", "migrations");
                item.AddAttribute(17, "style", "cursor: context-menu");

                item.OpenComponent<MudCheckBox<bool>>(18);
                item.AddAttribute(19, "Style", "margin-top: 10px;");
                item.AddAttribute(20, "Label", Resources.MessageParDefaut);
                item.AddAttribute(21, "Value", this.valeurDefaut);
                // ChangerTypeDefaut receives the new checked state. The checkbox displays
                // valeurDefaut, so a rollback unticks it again on the next render.
                item.AddAttribute(22, "ValueChanged", EventCallback.Factory.Create<bool>(this, this.ChangerTypeDefaut));
                item.AddAttribute(23, "Dense", true);
                item.AddAttribute(24, "Color", Color.Success);
                item.CloseComponent();

                item.OpenComponent<MudTextField<string>>(26);
                item.AddAttribute(27, "Class", "mb-2 pl-1 pr-1");
                item.AddAttribute(28, "AdornmentIcon", IconeRecherche);
                item.AddAttribute(29, "Adornment", Adornment.Start);
                item.AddAttribute(30, "Placeholder", "Recherche");
                item.AddAttribute(31, "Immediate", true);
                item.AddAttribute(32, "Clearable", true);
                // TextChanged drives the grid search, while ValueChanged keeps ValeurRecherche
                // current for the cell highlights; both fire as the user types.
                item.AddAttribute(33, "TextChanged", EventCallback.Factory.Create<string>(this, this.SearchKeyUp));
                item.AddAttribute(34, "Value", this.ValeurRecherche);
                item.AddAttribute(35, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => this.ValeurRecherche = valeur));
                item.CloseComponent();

                item.OpenComponent<SfGrid<Connexion>>(37);
                item.AddAttribute(38, "CssClass", "liste-migration-grid");
                // The grid works on the same Connexion objects that ChangerType edits in place, so
                // a saved or rolled-back type shows without a reload.
                item.AddAttribute(39, "DataSource", this.connexions);
                item.AddAttribute(40, "AllowPaging", true);
                item.AddAttribute(41, "AllowSorting", true);
                item.AddAttribute(42, "AllowFiltering", true);
                item.AddAttribute(43, "AllowSelection", true);
                item.AddAttribute(44, "EnableHover", false);
                item.AddAttribute(45, "AllowResizing", true);
                item.AddAttribute(46, "RowHeight", 55d);
                item.AddAttribute(47, "ChildContent", (RenderFragment)this.ConstruireParametresGrille);
                // Captures the grid instance after it renders so that SearchKeyUp can call
                // SearchAsync on it.
                item.AddComponentReferenceCapture(107, reference => this.DefaultGrid = (SfGrid<Connexion>)reference);
                item.CloseComponent();

                item.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Grid behaviour: Excel-style column filters, 25 rows per page with 5 page links in the
        /// pager, a contains search that ignores case and accents, and single-row selection that a
        /// second click does not clear.
        /// </summary>
        private void ConstruireParametresGrille(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridFilterSettings>(48);
            builder.AddAttribute(49, "Type", FilterType.Excel);
            builder.CloseComponent();

            builder.OpenComponent<GridPageSettings>(51);
            builder.AddAttribute(52, "PageCount", 5);
            builder.AddAttribute(53, "PageSize", 25);
            builder.CloseComponent();

            builder.OpenComponent<GridSearchSettings>(55);
            builder.AddAttribute(56, "IgnoreCase", true);
            builder.AddAttribute(57, "IgnoreAccent", true);
            builder.AddAttribute(58, "Operator", Syncfusion.Blazor.Operator.Contains);
            builder.CloseComponent();

            builder.OpenComponent<GridSelectionSettings>(60);
            builder.AddAttribute(61, "EnableToggle", false);
            builder.AddAttribute(62, "CheckboxOnly", false);
            builder.AddAttribute(63, "PersistSelection", false);
            builder.AddAttribute(64, "Type", SelectionType.Single);
            builder.CloseComponent();

            builder.OpenComponent<GridColumns>(66);
            builder.AddAttribute(67, "ChildContent", (RenderFragment)this.ConstruireColonnes);
            builder.CloseComponent();
        }

        /// <summary>
        /// Code and Libelle render through HighlightedAndTooltip with the current search text. The
        /// Version column renders a select that saves each change through ChangerType.
        /// </summary>
        private void ConstruireColonnes(RenderTreeBuilder builder)
        {
            builder.OpenComponent<GridColumn>(68);
            // Field names the Connexion property used for sorting, filtering and searching, while
            // Template decides what the cell shows.
            builder.AddAttribute(69, "Field", "Code");
            builder.AddAttribute(70, "HeaderText", Resources.CodeOrganisation);
            builder.AddAttribute(71, "TextAlign", TextAlign.Left);
            builder.AddAttribute(72, "Width", "100");
            builder.AddAttribute(73, "Template", (RenderFragment<object>)(context => cellule =>
            {
                cellule.OpenComponent<Partage.Composants.HighlightedAndTooltip>(74);
                cellule.AddAttribute(75, "Texte", (context as Connexion)?.Code);
                cellule.AddAttribute(76, "HighlightedText", this.ValeurRecherche);
                cellule.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(78);
            builder.AddAttribute(79, "Field", "Libelle");
            builder.AddAttribute(80, "HeaderText", Resources.LibelleOrganisation);
            builder.AddAttribute(81, "TextAlign", TextAlign.Left);
            builder.AddAttribute(82, "Width", "100");
            builder.AddAttribute(83, "Template", (RenderFragment<object>)(context => cellule =>
            {
                cellule.OpenComponent<Partage.Composants.HighlightedAndTooltip>(84);
                cellule.AddAttribute(85, "Texte", (context as Connexion)?.Libelle);
                cellule.AddAttribute(86, "HighlightedText", this.ValeurRecherche);
                cellule.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(88);
            builder.AddAttribute(89, "Field", "Detail");
            builder.AddAttribute(90, "HeaderText", Resources.Version);
            builder.AddAttribute(91, "TextAlign", TextAlign.Center);
            builder.AddAttribute(92, "Width", "30");
            builder.AddAttribute(93, "Template", (RenderFragment<object>)(context => cellule =>
            {
                // The grid passes the row as object. The select's current value comes from
                // ObtenirLibelleType on that row.
                var connexion = context as Connexion;
                cellule.OpenComponent<MudSelect<string>>(94);
                cellule.AddAttribute(95, "Value", connexion?.ObtenirLibelleType());
                // Each selection posts at once. The three items below are the labels that
                // DefinirType maps to stored types.
                cellule.AddAttribute(96, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => this.ChangerType(connexion!, valeur)));
                cellule.AddAttribute(97, "AnchorOrigin", Origin.BottomCenter);
                cellule.AddAttribute(98, "ChildContent", (RenderFragment)(choix =>
                {
                    choix.OpenComponent<MudSelectItem<string>>(99);
                    choix.AddAttribute(100, "Value", Resources.GestionConnexionsVersionDefaut);
                    choix.CloseComponent();

                    choix.OpenComponent<MudSelectItem<string>>(102);
                    choix.AddAttribute(103, "Value", Resources.GestionConnexionsAncienneVersion);
                    choix.CloseComponent();

                    choix.OpenComponent<MudSelectItem<string>>(105);
                    choix.AddAttribute(106, "Value", Resources.GestionConnexionsNouvelleVersion);
                    choix.CloseComponent();
                }));
                cellule.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
