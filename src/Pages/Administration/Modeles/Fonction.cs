namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Représente une fonction d'une organisation
    /// </summary>
    public class Fonction
    {
        /// <summary>
        /// Obtient ou définit le nombre d'enfants.
        /// </summary>
        public int NombreEnfants { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant d'une fonction.
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Obtient ou définit le libellé d'une fonction.
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou définit l'idenfiant du parent d'une fonction.
        /// </summary>
        public int IdentifiantParent { get; set; }

        /// <summary>
        /// L'identifiant de l'organisation à laquelle l'utilisateur appartient.
        /// </summary>
        public long IdentifiantOrganisation { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant du service de la fonction.
        /// </summary>
        public int IdentifiantService { get; set; }
    }
}
