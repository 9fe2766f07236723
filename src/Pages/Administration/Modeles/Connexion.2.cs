using ModelResources = CoreUiBlazor.Shared;

namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Représente une connexion avec son code, son libellé et son type
    /// </summary>
    public class Connexion
    {
        /// <summary>
        /// Obtient ou définit le code de la connexion.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Obtient le libellé de la version de connexion.
        /// </summary>
        public string Detail { get => ObtenirLibelleType(); }

        /// <summary>
        /// Obtient ou définit l'identifiant de la connexion.
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Le libellé de la connexion.
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Le type de la connexion.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Modifie le type.
        /// </summary>
        /// <param name="libelle">Le libelle sélectionné.</param>
        public void DefinirType(string libelle)
        {
            // This maps a display label to the stored type. A label matching none of the three
            // resources leaves Type unchanged.
            if (libelle == ModelResources.Resources.GestionConnexionsAncienneVersion)
                Type = ModelResources.Resources.GestionConnexionsV4;
            else if (libelle == ModelResources.Resources.GestionConnexionsNouvelleVersion)
                Type = ModelResources.Resources.GestionConnexionsV5;
            else if (libelle == ModelResources.Resources.GestionConnexionsVersionDefaut)
                Type = ModelResources.Resources.GestionConnexionsDefaut;
        }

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
