// Stand-in de la bibliothèque de composants partagés de l'éditeur : modèles des tableaux et fiches utilisateur.
namespace Partage.Helpers
{
    /// <summary>Couple identifiant / libellé (service, fonction).</summary>
    public class IdLibelle
    {
        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }

        /// <summary>Libellé affiché.</summary>
        public string Libelle { get; set; }
    }
}

namespace Partage.Helpers.Modeles
{
    /// <summary>Ligne du tableau des utilisateurs.</summary>
    public class Utilisateur
    {
        /// <summary>Utilisateur vide.</summary>
        public Utilisateur() { }

        /// <summary>Utilisateur tiré d'une fiche détaillée.</summary>
        public Utilisateur(DetailsUtilisateur details)
        {
            Identifiant = details.Identifiant;
            NomUtilisateur = details.NomUtilisateur;
            Nom = details.Nom;
            Prenom = details.Prenom;
            Email = details.Email;
        }

        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }

        /// <summary>Type de compte (3 = désactivé).</summary>
        public int Type { get; set; }

        /// <summary>Adresse de l'avatar (vide = avatar par défaut).</summary>
        public string Avatar { get; set; }

        /// <summary>Nom de connexion.</summary>
        public string NomUtilisateur { get; set; }

        /// <summary>Nom.</summary>
        public string Nom { get; set; }

        /// <summary>Prénom.</summary>
        public string Prenom { get; set; }

        /// <summary>Adresse électronique.</summary>
        public string Email { get; set; }

        /// <summary>Nom affiché : « Prénom Nom », ou le nom de connexion.</summary>
        public override string ToString()
        {
            var nom = $"{Prenom} {Nom}".Trim();
            return nom.Length > 0 ? nom : NomUtilisateur;
        }
    }

    /// <summary>Fiche détaillée d'un utilisateur.</summary>
    public class DetailsUtilisateur
    {
        /// <summary>Identifiant (0 = nouvel utilisateur).</summary>
        public int Identifiant { get; set; }

        /// <summary>Nom de connexion.</summary>
        public string NomUtilisateur { get; set; }

        /// <summary>Titre : 0 Monsieur, 1 Madame.</summary>
        public int Titre { get; set; }

        /// <summary>Civilité en toutes lettres.</summary>
        public string Civilite { get; set; }

        /// <summary>Nom.</summary>
        public string Nom { get; set; }

        /// <summary>Prénom.</summary>
        public string Prenom { get; set; }

        /// <summary>Adresse électronique.</summary>
        public string Email { get; set; }

        /// <summary>Téléphone mobile.</summary>
        public string TelephoneMobile { get; set; }

        /// <summary>Téléphone fixe.</summary>
        public string TelephoneFixe { get; set; }

        /// <summary>Identifiant de l'annuaire LDAP (0 = compte local).</summary>
        public int IdentifiantLdap { get; set; }

        /// <summary>Raison de la désactivation (vide = compte actif).</summary>
        public string RaisonDesactivation { get; set; }
    }

    /// <summary>Fonctionnalité d'un module et ses droits.</summary>
    public class Fonctionnalite
    {
        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }

        /// <summary>Libellé affiché.</summary>
        public string Libelle { get; set; }

        /// <summary>Droits de la fonctionnalité.</summary>
        public List<Droit> Droits { get; set; } = new();
    }

    /// <summary>Droit accordé ou non.</summary>
    public class Droit
    {
        /// <summary>Nom technique.</summary>
        public string Nom { get; set; }

        /// <summary>Libellé affiché (le nom à défaut).</summary>
        public string Libelle { get; set; }

        /// <summary>Vrai si le droit est accordé.</summary>
        public bool Valeur { get; set; }
    }
}
