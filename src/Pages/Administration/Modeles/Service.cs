using System.Collections.Generic;

namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Représente un service d'une organisation
    /// </summary>
    public class Service
    {
        /// <summary>
        /// Obtient ou définit le nombre d'enfants.
        /// </summary>
        public int NombreEnfants { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant d'un service.
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Obtient ou définit le libellé d'un service.
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou définit l'idenfiant du parent d'un service.
        /// </summary>
        public int IdentifiantParent { get; set; }

        /// <summary>
        /// L'identifiant de l'organisation à laquelle l'utilisateur appartient.
        /// </summary>
        public long IdentifiantOrganisation { get; set; }

        /// <summary>
        /// Obtient ou définit la liste des services enfants du service.
        /// </summary>
        public List<Service> Services { get; set; }

        /// <summary>
        /// Obtient ou définit la liste des fonctions du service.
        /// </summary>
        public List<Fonction> Fonctions { get; set; } = [];
    }
}
