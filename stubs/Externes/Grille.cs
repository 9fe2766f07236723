// Stand-in de Syncfusion.Blazor.Grids : table paginée des lignes de DataSource, recherche et sélection simple.
using System.Globalization;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor;

namespace Syncfusion.Blazor.Grids
{
    /// <summary>Type de filtre.</summary>
    public enum FilterType { Excel }

    /// <summary>Type de sélection.</summary>
    public enum SelectionType { Single }

    /// <summary>Alignement d'une colonne.</summary>
    public enum TextAlign { Left, Center, Right }

    /// <summary>Arguments de la sélection d'une ligne.</summary>
    public class RowSelectEventArgs<T>
    {
        /// <summary>Ligne sélectionnée.</summary>
        public T Data { get; set; }
    }

    /// <summary>Ce que les composants enfants déclarent à leur grille.</summary>
    internal interface IGrille
    {
        void AjouterColonne(GridColumn colonne);
        void RetirerColonne(GridColumn colonne);
        void Pagination(int taille, int nombre);
        void Recherche(bool casse, bool accents);
        void Selection(bool bascule, bool caseSeule);
    }

    /// <summary>Grille : table des lignes de DataSource.</summary>
    public class SfGrid<TValue> : ComponentBase, IGrille
    {
        /// <summary>Identifiant HTML.</summary>
        [Parameter] public string ID { get; set; }
        /// <summary>Classe CSS ajoutée.</summary>
        [Parameter] public string CssClass { get; set; }
        /// <summary>Largeur CSS.</summary>
        [Parameter] public string Width { get; set; }
        /// <summary>Hauteur CSS.</summary>
        [Parameter] public string Height { get; set; }
        /// <summary>Lignes.</summary>
        [Parameter] public IEnumerable<TValue> DataSource { get; set; }
        /// <summary>Surligne la ligne survolée.</summary>
        [Parameter] public bool EnableHover { get; set; } = true;
        /// <summary>Accepté, sans effet (la pagination limite le nombre de lignes).</summary>
        [Parameter] public bool EnableVirtualization { get; set; }
        /// <summary>Pagination.</summary>
        [Parameter] public bool AllowPaging { get; set; }
        /// <summary>Accepté, sans effet (pas de menu de filtre).</summary>
        [Parameter] public bool AllowFiltering { get; set; }
        /// <summary>Accepté, sans effet (pas de tri).</summary>
        [Parameter] public bool AllowSorting { get; set; }
        /// <summary>Sélection d'une ligne au clic.</summary>
        [Parameter] public bool AllowSelection { get; set; } = true;
        /// <summary>Retour à la ligne dans les cellules.</summary>
        [Parameter] public bool AllowTextWrap { get; set; } = true;
        /// <summary>Accepté, sans effet.</summary>
        [Parameter] public bool AllowResizing { get; set; }
        /// <summary>Hauteur des lignes (px).</summary>
        [Parameter] public double RowHeight { get; set; }
        /// <summary>Réglages et colonnes.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>Lignes sélectionnées.</summary>
        public List<TValue> SelectedRecords { get; } = new();

        internal EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }

        private readonly List<GridColumn> colonnes = new();
        private int taillePage = 12, nombrePages = 8, page;
        private bool ignorerCasse = true, ignorerAccents, bascule = true, caseSeule;
        private string recherche = "";

        /// <summary>Ne garde que les lignes dont une colonne contient le texte.</summary>
        public Task SearchAsync(string texte)
        {
            recherche = texte ?? "";
            page = 0;
            return InvokeAsync(StateHasChanged);
        }

        /// <summary>Vide la sélection.</summary>
        public Task ClearRowSelectionAsync()
        {
            SelectedRecords.Clear();
            return InvokeAsync(StateHasChanged);
        }

        /// <summary>Réaffiche la grille (DataSource relu).</summary>
        public Task Refresh() => InvokeAsync(StateHasChanged);

        void IGrille.AjouterColonne(GridColumn c) { if (!colonnes.Contains(c)) { colonnes.Add(c); StateHasChanged(); } }
        void IGrille.RetirerColonne(GridColumn c) { if (colonnes.Remove(c)) StateHasChanged(); }
        void IGrille.Pagination(int taille, int nombre) => Modifier(ref taillePage, Math.Max(1, taille), ref nombrePages, Math.Max(1, nombre));
        void IGrille.Recherche(bool casse, bool accents) => Modifier(ref ignorerCasse, casse, ref ignorerAccents, accents);
        void IGrille.Selection(bool b, bool c) => Modifier(ref bascule, b, ref caseSeule, c);

        private void Modifier<T>(ref T a, T va, ref T b, T vb)
        {
            if (EqualityComparer<T>.Default.Equals(a, va) && EqualityComparer<T>.Default.Equals(b, vb)) return;
            (a, b) = (va, vb);
            StateHasChanged();
        }

        private string Normaliser(string texte)
        {
            if (ignorerCasse) texte = texte.ToLowerInvariant();
            if (!ignorerAccents) return texte;
            return new string(texte.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }

        private static object Valeur(object ligne, string champ)
        {
            foreach (var nom in (champ ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
                ligne = ligne?.GetType().GetProperty(nom)?.GetValue(ligne);
            return string.IsNullOrEmpty(champ) ? null : ligne;
        }

        private async Task Selectionner(TValue ligne)
        {
            // With CheckboxOnly set, a row click selects nothing here, and this stub never draws a
            // checkbox, so no row can be selected from the page at all. Syncfusion, by contrast,
            // selects through a checkbox column in that mode.
            if (!AllowSelection || caseSeule) return;
            var deja = SelectedRecords.Contains(ligne);
            SelectedRecords.Clear();
            // A second click on the selected row with EnableToggle set only empties the selection
            // and raises no event here. Syncfusion raises RowDeselected in that case.
            if (deja && bascule) return;
            SelectedRecords.Add(ligne);
            await RowSelected.InvokeAsync(new RowSelectEventArgs<TValue> { Data = ligne });
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var texte = Normaliser(recherche);
            var lignes = (DataSource ?? []).Where(l => texte == "" || colonnes.Any(c =>
                Valeur(l, c.Field) is { } v && Normaliser(v.ToString() ?? "").Contains(texte))).ToList();
            var total = AllowPaging ? Math.Max(1, (lignes.Count + taillePage - 1) / taillePage) : 1;
            page = Math.Min(page, total - 1);

            b.OpenElement(0, "div");
            b.AddAttribute(1, "id", ID);
            b.AddAttribute(2, "class", $"e-grid {CssClass}" + (EnableHover ? " e-gridhover" : ""));
            b.AddAttribute(3, "style", $"display:flex;flex-direction:column;width:{Width ?? "100%"};" + (Height == null ? "" : $"height:{Height}"));
            b.AddMarkupContent(4, "<style>.e-gridhover tr.e-row:hover{background:rgba(128,128,128,.12)}tr.e-row.e-active{background:rgba(128,128,128,.25)}.e-grid th,.e-grid td{padding:0 8px;border-bottom:1px solid rgba(128,128,128,.3)}</style>");
            AvisLicence.Ecrire(b, 5);
            b.OpenComponent<CascadingValue<IGrille>>(6);
            b.AddComponentParameter(7, "Value", this);
            b.AddComponentParameter(8, "IsFixed", true);
            b.AddComponentParameter(9, "ChildContent", ChildContent);
            b.CloseComponent();

            b.OpenElement(10, "div");
            b.AddAttribute(11, "class", "e-gridcontent");
            b.AddAttribute(12, "style", "flex:1 1 auto;overflow:auto");
            b.OpenElement(13, "table");
            b.AddAttribute(14, "style", "width:100%;border-collapse:collapse");
            b.OpenElement(15, "thead");
            b.OpenElement(16, "tr");
            foreach (var c in colonnes)
            {
                b.OpenElement(17, "th");
                var largeur = double.TryParse(c.Width, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? c.Width + "px" : c.Width;
                b.AddAttribute(18, "style", $"position:sticky;top:0;background:var(--mud-palette-surface,#fff);height:42px;text-align:{Alignement(c)};" + (largeur == null ? "" : $"width:{largeur}"));
                b.AddContent(19, c.HeaderText ?? c.Field);
                b.CloseElement();
            }
            b.CloseElement();
            b.CloseElement();
            b.OpenElement(20, "tbody");
            foreach (var ligne in AllowPaging ? lignes.Skip(page * taillePage).Take(taillePage) : lignes)
            {
                b.OpenElement(21, "tr");
                b.AddAttribute(22, "class", SelectedRecords.Contains(ligne) ? "e-row e-active" : "e-row");
                if (RowHeight > 0) b.AddAttribute(23, "style", $"height:{RowHeight.ToString(CultureInfo.InvariantCulture)}px");
                b.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Selectionner(ligne)));
                foreach (var c in colonnes)
                {
                    b.OpenElement(25, "td");
                    b.AddAttribute(26, "style", $"text-align:{Alignement(c)}" + (AllowTextWrap ? "" : ";white-space:nowrap"));
                    if (c.Template != null) b.AddContent(27, c.Template(ligne));
                    else b.AddContent(28, Valeur(ligne, c.Field)?.ToString());
                    b.CloseElement();
                }
                b.CloseElement();
            }
            if (lignes.Count == 0)
                b.AddMarkupContent(29, $"<tr class=\"e-emptyrow\"><td colspan=\"{Math.Max(1, colonnes.Count)}\" style=\"height:42px\">Aucun enregistrement à afficher</td></tr>");
            b.CloseElement();
            b.CloseElement();
            b.CloseElement();

            if (AllowPaging) Pager(b, lignes.Count, total);
            b.CloseElement();
        }

        private static string Alignement(GridColumn c) => c.TextAlign.ToString().ToLowerInvariant();

        private void Pager(RenderTreeBuilder b, int nombre, int total)
        {
            b.OpenElement(30, "div");
            b.AddAttribute(31, "class", "e-gridpager");
            b.AddAttribute(32, "style", "display:flex;gap:4px;align-items:center;padding:6px 0");
            var debut = page / nombrePages * nombrePages;
            // This pager has only previous, next and the numbered buttons of the current group of
            // nombrePages pages. The Syncfusion pager also has first-page and last-page buttons
            // and buttons that move between groups of pages.
            Bouton(b, "‹", page - 1, page > 0);
            for (var p = debut; p < Math.Min(total, debut + nombrePages); p++) Bouton(b, (p + 1).ToString(), p, p != page);
            Bouton(b, "›", page + 1, page < total - 1);
            b.OpenElement(40, "span");
            b.AddAttribute(41, "style", "margin-left:auto;font-size:12px");
            b.AddContent(42, $"Page {page + 1} sur {total} ({nombre} éléments)");
            b.CloseElement();
            b.CloseElement();
        }

        private void Bouton(RenderTreeBuilder b, string texte, int cible, bool actif)
        {
            b.OpenElement(33, "button");
            b.AddAttribute(34, "type", "button");
            b.AddAttribute(35, "disabled", !actif);
            b.AddAttribute(36, "style", "min-width:28px" + (cible == page ? ";font-weight:bold" : ""));
            b.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => page = cible));
            b.AddContent(38, texte);
            b.CloseElement();
        }
    }

    /// <summary>Base des réglages : reçoit la grille englobante.</summary>
    public abstract class ReglageGrille : ComponentBase
    {
        [CascadingParameter] internal IGrille Grille { get; set; }
    }

    /// <summary>Abonnements aux évènements de la grille.</summary>
    public class GridEvents<TValue> : ReglageGrille
    {
        /// <summary>Ligne sélectionnée.</summary>
        [Parameter] public EventCallback<RowSelectEventArgs<TValue>> RowSelected { get; set; }

        protected override void OnParametersSet() => ((SfGrid<TValue>)Grille).RowSelected = RowSelected;
    }

    /// <summary>Réglages du filtre (accepté, sans menu de filtre).</summary>
    public class GridFilterSettings : ReglageGrille
    {
        /// <summary>Type de filtre.</summary>
        [Parameter] public FilterType Type { get; set; }
    }

    /// <summary>Réglages de la pagination.</summary>
    public class GridPageSettings : ReglageGrille
    {
        /// <summary>Nombre de numéros de page affichés.</summary>
        [Parameter] public int PageCount { get; set; } = 8;
        /// <summary>Lignes par page.</summary>
        [Parameter] public int PageSize { get; set; } = 12;

        protected override void OnParametersSet() => Grille?.Pagination(PageSize, PageCount);
    }

    /// <summary>Réglages de la recherche (opérateur « contient »).</summary>
    public class GridSearchSettings : ReglageGrille
    {
        /// <summary>Ignore la casse.</summary>
        [Parameter] public bool IgnoreCase { get; set; } = true;
        /// <summary>Ignore les accents.</summary>
        [Parameter] public bool IgnoreAccent { get; set; }
        /// <summary>Opérateur de comparaison.</summary>
        [Parameter] public Operator Operator { get; set; }

        /// <summary>
        /// Operator never reaches the grid, so search always uses "contains" here. In Syncfusion,
        /// Operator can choose other comparisons such as starts-with.
        /// </summary>
        protected override void OnParametersSet() => Grille?.Recherche(IgnoreCase, IgnoreAccent);
    }

    /// <summary>Réglages de la sélection (simple).</summary>
    public class GridSelectionSettings : ReglageGrille
    {
        /// <summary>Un second clic désélectionne.</summary>
        [Parameter] public bool EnableToggle { get; set; } = true;
        /// <summary>Sélection par case seulement (pas de sélection au clic).</summary>
        [Parameter] public bool CheckboxOnly { get; set; }
        /// <summary>Garde la sélection (toujours le cas ici).</summary>
        [Parameter] public bool PersistSelection { get; set; }
        /// <summary>Type de sélection.</summary>
        [Parameter] public SelectionType Type { get; set; }

        protected override void OnParametersSet() => Grille?.Selection(EnableToggle, CheckboxOnly);
    }

    /// <summary>Conteneur des colonnes.</summary>
    public class GridColumns : ComponentBase
    {
        /// <summary>Colonnes.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b) => b.AddContent(0, ChildContent);
    }

    /// <summary>Colonne : s'inscrit auprès de sa grille.</summary>
    public class GridColumn : ReglageGrille, IDisposable
    {
        /// <summary>Propriété affichée et cherchée.</summary>
        [Parameter] public string Field { get; set; }
        /// <summary>En-tête (Field par défaut).</summary>
        [Parameter] public string HeaderText { get; set; }
        /// <summary>Largeur (nombre = px).</summary>
        [Parameter] public string Width { get; set; }
        /// <summary>Accepté, sans effet.</summary>
        [Parameter] public bool AllowFiltering { get; set; } = true;
        /// <summary>Accepté, sans effet.</summary>
        [Parameter] public bool AllowSorting { get; set; } = true;
        /// <summary>Clé primaire.</summary>
        [Parameter] public bool IsPrimaryKey { get; set; }
        /// <summary>Alignement.</summary>
        [Parameter] public TextAlign TextAlign { get; set; }
        /// <summary>Contenu d'une cellule (contexte = la ligne).</summary>
        [Parameter] public RenderFragment<object> Template { get; set; }

        protected override void OnInitialized() => Grille?.AjouterColonne(this);

        /// <summary>Se retire de la grille.</summary>
        public void Dispose() => Grille?.RetirerColonne(this);
    }
}
