using ModelResources = CoreUiBlazor.Shared;

namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Représente une connexion avec son code, son libellé et son type
    /// </summary>
    public partial class Connexion
    {
        /// <summary>
        /// Obtient le libellé de la version de connexion.
        /// </summary>
        public string Detail { get => ObtenirLibelleType(); }

        /// <summary>
        /// Retourne le libelle à afficher pour la version.
        /// </summary>
        public string ObtenirLibelleType()
        {
            // This is the reverse of DefinirType. Any other Type, including null, yields the
            // default label, so Detail is never null as long as the resources exist.
            if (Type == ModelResources.Resources.GestionConnexionsV4)
                return ModelResources.Resources.GestionConnexionsAncienneVersion;

            if (Type == ModelResources.Resources.GestionConnexionsV5)
                return ModelResources.Resources.GestionConnexionsNouvelleVersion;

            return ModelResources.Resources.GestionConnexionsVersionDefaut;
        }
    }
}
