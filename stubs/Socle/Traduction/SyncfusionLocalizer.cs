// Stand-in de la bibliothèque partagée de l'éditeur Traduction : textes français des composants Syncfusion.
using System.Resources;
using Syncfusion.Blazor;

namespace Traduction
{
    /// <summary>Textes des composants Syncfusion : le texte français connu, sinon la clé.</summary>
    public class SyncfusionLocalizer : ISyncfusionStringLocalizer
    {
        private static readonly Dictionary<string, string> textes = new()
        {
            ["Grid_EmptyRecord"] = "Aucun enregistrement à afficher",
            ["Grid_Search"] = "Rechercher",
            ["Pager_FirstPageTooltip"] = "Première page",
            ["Pager_PreviousPageTooltip"] = "Page précédente",
            ["Pager_NextPageTooltip"] = "Page suivante",
            ["Pager_LastPageTooltip"] = "Dernière page",
            ["Pager_CurrentPageInfo"] = "{0} sur {1} pages",
            ["Pager_TotalItemsInfo"] = "({0} éléments)",
        };

        /// <inheritdoc />
        public string GetText(string key) => key != null && textes.TryGetValue(key, out var texte) ? texte : key;

        /// <inheritdoc />
        public ResourceManager ResourceManager => null;
    }
}
