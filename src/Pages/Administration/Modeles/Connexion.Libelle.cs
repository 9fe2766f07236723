using CoreUiBlazor.Shared;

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
            if (Type == Resources.GestionConnexionsV4)
                return Resources.GestionConnexionsAncienneVersion;

            if (Type == Resources.GestionConnexionsV5)
                return Resources.GestionConnexionsNouvelleVersion;

            return Resources.GestionConnexionsVersionDefaut;
        }
    }
}
