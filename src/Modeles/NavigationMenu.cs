using Module.Core;

namespace CoreUiBlazor.Modeles
{
    /// <summary>
    /// Classe servant à modéliser des entrés de module dans le menu de navigation
    /// </summary>
    public class NavigationMenu
    {
        /// <summary>
        /// Est ce que le module est selectioné
        /// </summary>
        public bool IsExpanded { get; set; }

        /// <summary>
        /// Détail du module (pour la navigation)
        /// </summary>
        public NavigationModule Module { get; set; }

        /// <summary>
        /// Constructeur
        /// </summary>
        public NavigationMenu()
        {
            // Module is never null, so the menu can read Module.Elements straight after
            // construction.
            Module = new NavigationModule();
        }

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="module">Module</param>
        public NavigationMenu(IModule module)
        {
            // CompteurUrl stays empty, not null, for modules that do not implement ICompteur.
            var compteurUrl = string.Empty;
            if (module is ICompteur moduleCompteur)
            {
                compteurUrl = moduleCompteur.CompteurUrl;
            }

            // Only the label, icon, identifier and counter URL are copied. Url and Elements keep
            // their defaults, so Elements is an empty list.
            Module = new NavigationModule()
            {
                Libelle = module.Libelle,
                ImageUrl = module.ImageUrl,
                Identifiant = module.Identifiant,
                CompteurUrl = compteurUrl
            };
        }
    }

    /// <summary>
    /// Classe servant à modéliser des modules pour la navigation
    /// </summary>
    public class NavigationModule
    {
        /// <summary>
        /// Url pour obtenir le compteur
        /// </summary>
        public string CompteurUrl { get; set; }

        /// <summary>
        /// Elements de menu correspondant
        /// </summary>
        public IList<ElementMenu> Elements { get; set; }

        /// <summary>
        /// Identifiant du module
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Icone du module
        /// </summary>
        public string ImageUrl { get; set; }

        /// <summary>
        /// Libellé
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Constructeur
        /// </summary>
        public NavigationModule()
        {
            Elements = new List<ElementMenu>();
        }
    }
}
