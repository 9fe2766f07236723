// Stand-in de la bibliothèque de composants partagés de l'éditeur : textes partagés ({0} utilisateur, {1} service ou fonction).
namespace Partage.Composants
{
    /// <summary>Textes des composants partagés.</summary>
    public static class PartageResources
    {
        /// <summary>Bouton de validation.</summary>
        public static string Valider => "Valider";
        /// <summary>Bouton d'annulation.</summary>
        public static string Annuler => "Annuler";
        /// <summary>Bouton de chargement d'un fichier.</summary>
        public static string Charger => "Charger";
        /// <summary>Titre des confirmations sur les services.</summary>
        public static string Services => "Services";
        /// <summary>{0} = hôte.</summary>
        public static string ConfirmationSuppressionHote => "L'hôte \"{0}\" va être supprimé.";
        /// <summary>{0} = service.</summary>
        public static string ConfirmationSuppressionService => "Le service \"{0}\" va être supprimé.";
        /// <summary>{0} = fonction.</summary>
        public static string ConfirmationSuppressionFonction => "La fonction \"{0}\" va être supprimée.";
        /// <summary>{0} = utilisateur, {1} = fonction.</summary>
        public static string ConfirmationDeplacementFonction => "L'utilisateur \"{0}\" occupe déjà une fonction dans ce service. Voulez-vous le déplacer vers la fonction \"{1}\" ?";
        /// <summary>{0} = utilisateur, {1} = fonction.</summary>
        public static string AffectationUtilisateurFonction => "L'utilisateur \"{0}\" a été affecté à la fonction \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = fonction.</summary>
        public static string AffectationUtilisateurFonctionErreur => "Erreur lors de l'affectation de l'utilisateur \"{0}\" à la fonction \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = service.</summary>
        public static string AffectationUtilisateurService => "L'utilisateur \"{0}\" a été affecté au service \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = service.</summary>
        public static string AffectationUtilisateurServiceErreur => "Erreur lors de l'affectation de l'utilisateur \"{0}\" au service \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = service.</summary>
        public static string ConfirmationSuppressionUtilisateurService => "L'utilisateur \"{0}\" va être retiré du service \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = service.</summary>
        public static string SuppressionUtilisateurServiceEffectuee => "L'utilisateur \"{0}\" a été retiré du service \"{1}\".";
        /// <summary>{0} = utilisateur, {1} = service.</summary>
        public static string ErreurSuppressionUtilisateurService => "Erreur lors du retrait de l'utilisateur \"{0}\" du service \"{1}\".";
    }
}
