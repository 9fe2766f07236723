using System.Runtime.Serialization;

namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Représente un utilisateur
    /// </summary>
    public class Utilisateur
    {
        /// <summary>
        /// Obtient ou définit l'identifiant d'un utilisateur
        /// </summary>
        [DataMember(Name = "identifiant")]
        public int Identifiant { get; set; }

        /// <summary>
        /// Obtient ou définit le prénom d'un utilisateur
        /// </summary>
        [DataMember(Name = "prenom")]
        public string Prenom { get; set; }

        /// <summary>
        /// Obtient ou définit le nom d'un utilisateur
        /// </summary>
        [DataMember(Name = "nom")]
        public string Nom { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant LDAP d'un utilisateur
        /// </summary>
        [DataMember(Name = "identifiantLdap ")]
        public int IdentifiantLdap { get; set; }

        /// <summary>
        /// Obtient ou définit le nom d'utilisateur d'un compte utilisateur
        /// </summary>
        [DataMember(Name = "nomUtilisateur")]
        public string NomUtilisateur { get; set; }

        /// <summary>
        /// Obtient ou définit le titre d'un utilisateur
        /// </summary>
        [DataMember(Name = "titre")]
        public int Titre { get; set; }

        /// <summary>
        /// Obtient ou définit l'email d'un utilisateur
        /// </summary>
        [DataMember(Name = "email")]
        public string Email { get; set; }

        /// <summary>
        /// Obtient ou définit le type un utilisateur
        /// </summary>
        [DataMember(Name = "type")]
        public int Type { get; set; }

        /// <summary>
        /// Obtient ou définit l'avatar d'un utilisateur
        /// </summary>
        [DataMember(Name = "avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// Obtient ou définit un boolean indiquant si l'utilisateur est administrateur de son organisation.
        /// </summary>
        [DataMember(Name = "administrateurOrganisation")]
        public bool AdministrateurOrganisation { get; set; }

        /// <summary>
        /// Obtient ou définit un boolean indiquant si l'utilisateur est administrateur de serveur.
        /// </summary>
        [DataMember(Name = "administrateurServeur")]
        public bool AdministrateurServeur { get; set; }

        /// <summary>
        /// Obtient ou définit un boolean indiquant si l'utilisateur est administrateur fonctionnel.
        /// </summary>
        [DataMember(Name = "administrateurFonctionnel")]
        public bool AdministrateurFonctionnel { get; set; }
    }
}
