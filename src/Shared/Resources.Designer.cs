namespace CoreUiBlazor.Shared {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis relancez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CoreUiBlazor.Shared.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Actions.
        /// </summary>
        public static string Actions {
            get {
                return ResourceManager.GetString("Actions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activer le date.
        /// </summary>
        public static string ActiverDate {
            get {
                return ResourceManager.GetString("ActiverDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ce menu est utilisé si vous voulez afficher ou cacher des certificats dans un but de sécurité..
        /// </summary>
        public static string AdminCertificatAfficherCacherDefinition {
            get {
                return ResourceManager.GetString("AdminCertificatAfficherCacherDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Administration.
        /// </summary>
        public static string Administration {
            get {
                return ResourceManager.GetString("Administration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher/Cacher certificats.
        /// </summary>
        public static string AdminTitreConfigCertificatAfficherCacher {
            get {
                return ResourceManager.GetString("AdminTitreConfigCertificatAfficherCacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Administration de l&apos;organisation.
        /// </summary>
        public static string AdminTitreConfigGeneralOrganisation {
            get {
                return ResourceManager.GetString("AdminTitreConfigGeneralOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher l&apos;autorité de certification du certificat.
        /// </summary>
        public static string AdminTooltipAutoriteCertificationAffiche {
            get {
                return ResourceManager.GetString("AdminTooltipAutoriteCertificationAffiche", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Masquer l&apos;autorité de certification du certificat.
        /// </summary>
        public static string AdminTooltipAutoriteCertificationCacher {
            get {
                return ResourceManager.GetString("AdminTooltipAutoriteCertificationCacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher le certificat sur l&apos;authentification.
        /// </summary>
        public static string AdminTooltipCertificatAfficher {
            get {
                return ResourceManager.GetString("AdminTooltipCertificatAfficher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Masquer le certificat sur l&apos;authentification.
        /// </summary>
        public static string AdminTooltipCertificatCacher {
            get {
                return ResourceManager.GetString("AdminTooltipCertificatCacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Adresse.
        /// </summary>
        public static string Adresse {
            get {
                return ResourceManager.GetString("Adresse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Adresse email.
        /// </summary>
        public static string AdresseEmail {
            get {
                return ResourceManager.GetString("AdresseEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher.
        /// </summary>
        public static string Afficher {
            get {
                return ResourceManager.GetString("Afficher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Afficher / Cacher.
        /// </summary>
        public static string AfficherCacher {
            get {
                return ResourceManager.GetString("AfficherCacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ajout Certificat.
        /// </summary>
        public static string AjoutCertificat {
            get {
                return ResourceManager.GetString("AjoutCertificat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ajout configuration.
        /// </summary>
        public static string AjoutConfiguration {
            get {
                return ResourceManager.GetString("AjoutConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ancien mot de passe.
        /// </summary>
        public static string AncienMotDePasse {
            get {
                return ResourceManager.GetString("AncienMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        public static string Annuler {
            get {
                return ResourceManager.GetString("Annuler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à API beltaRia.
        /// </summary>
        public static string ApiBELTARIA {
            get {
                return ResourceManager.GetString("ApiBELTARIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Arrondi.
        /// </summary>
        public static string Arrondi {
            get {
                return ResourceManager.GetString("Arrondi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autorité de certification.
        /// </summary>
        public static string AutoriteCertification {
            get {
                return ResourceManager.GetString("AutoriteCertification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Cacher.
        /// </summary>
        public static string Cacher {
            get {
                return ResourceManager.GetString("Cacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certificat.
        /// </summary>
        public static string Certificat {
            get {
                return ResourceManager.GetString("Certificat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choix organisation.
        /// </summary>
        public static string ChoixOrganisation {
            get {
                return ResourceManager.GetString("ChoixOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choix du service.
        /// </summary>
        public static string ChoixService {
            get {
                return ResourceManager.GetString("ChoixService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code organisation.
        /// </summary>
        public static string CodeOrganisation {
            get {
                return ResourceManager.GetString("CodeOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code postal.
        /// </summary>
        public static string CodePostal {
            get {
                return ResourceManager.GetString("CodePostal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le code sécurité est invalide.
        /// </summary>
        public static string CodeSecuriteInvalide {
            get {
                return ResourceManager.GetString("CodeSecuriteInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmation.
        /// </summary>
        public static string Confirmation {
            get {
                return ResourceManager.GetString("Confirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la génération du nouveau jeton ?.
        /// </summary>
        public static string ConfirmationGenerationJeton {
            get {
                return ResourceManager.GetString("ConfirmationGenerationJeton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la réinitalisation de vos images ?.
        /// </summary>
        public static string ConfirmationReinitialisationImage {
            get {
                return ResourceManager.GetString("ConfirmationReinitialisationImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la réinitialisation des messages d&apos;information ?.
        /// </summary>
        public static string ConfirmationReinitialisationMessageInformation {
            get {
                return ResourceManager.GetString("ConfirmationReinitialisationMessageInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la réinitialisation de vos préférences ?.
        /// </summary>
        public static string ConfirmationReinitialisationOptions {
            get {
                return ResourceManager.GetString("ConfirmationReinitialisationOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la réinitialisation de vos textes ?.
        /// </summary>
        public static string ConfirmationReinitialisationTextes {
            get {
                return ResourceManager.GetString("ConfirmationReinitialisationTextes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la suppression de cette configuration ?.
        /// </summary>
        public static string ConfirmationSuppressionConfiguration {
            get {
                return ResourceManager.GetString("ConfirmationSuppressionConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Connexion en cours....
        /// </summary>
        public static string ConnexionEnCours {
            get {
                return ResourceManager.GetString("ConnexionEnCours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la connexion.
        /// </summary>
        public static string ConnexionImpossible {
            get {
                return ResourceManager.GetString("ConnexionImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La connexion SSO est impossible.
        /// </summary>
        public static string ConnexionSsoInvalide {
            get {
                return ResourceManager.GetString("ConnexionSsoInvalide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Copier le jeton dans le presse papier.
        /// </summary>
        public static string CopierJeton {
            get {
                return ResourceManager.GetString("CopierJeton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Confirmez vous la déconnexion ?.
        /// </summary>
        public static string DeconnexionQuestion {
            get {
                return ResourceManager.GetString("DeconnexionQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Déconnexion.
        /// </summary>
        public static string DeconnexionTitre {
            get {
                return ResourceManager.GetString("DeconnexionTitre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Description.
        /// </summary>
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Email.
        /// </summary>
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de l&apos;enregistrement de l&apos;affichage du certificat.
        /// </summary>
        public static string EnregistrementCertificatAfficherCacherErreur {
            get {
                return ResourceManager.GetString("EnregistrementCertificatAfficherCacherErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;enregistrement de l&apos;affichage du certificat est un succès.
        /// </summary>
        public static string EnregistrementCertificatAfficherCacherOk {
            get {
                return ResourceManager.GetString("EnregistrementCertificatAfficherCacherOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de l&apos;enregistrement des informations de l&apos;organisation.
        /// </summary>
        public static string EnregistrementDetailOrganisationErreur {
            get {
                return ResourceManager.GetString("EnregistrementDetailOrganisationErreur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;enregistrement des informations de l&apos;organisation est un succès.
        /// </summary>
        public static string EnregistrementDetailOrganisationOk {
            get {
                return ResourceManager.GetString("EnregistrementDetailOrganisationOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enregistrement.
        /// </summary>
        public static string EnregistrementType {
            get {
                return ResourceManager.GetString("EnregistrementType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enregistrement.
        /// </summary>
        public static string EnregistrementTypeDefaut {
            get {
                return ResourceManager.GetString("EnregistrementTypeDefaut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enregistrer.
        /// </summary>
        public static string Enregistrer {
            get {
                return ResourceManager.GetString("Enregistrer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Envoyer.
        /// </summary>
        public static string EnvoiEmail {
            get {
                return ResourceManager.GetString("EnvoiEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors du chargement de la configuration d&apos;affichage des certificats.
        /// </summary>
        public static string ErreurChargementCertificatAfficherCacher {
            get {
                return ResourceManager.GetString("ErreurChargementCertificatAfficherCacher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors du chargement des information de l&apos;organisation.
        /// </summary>
        public static string ErreurChargementDetailOrganisation {
            get {
                return ResourceManager.GetString("ErreurChargementDetailOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de l&apos;enregistrement du type.
        /// </summary>
        public static string ErreurEnregistrementType {
            get {
                return ResourceManager.GetString("ErreurEnregistrementType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de l&apos;enregistrement du type par défaut.
        /// </summary>
        public static string ErreurEnregistrementTypeDefaut {
            get {
                return ResourceManager.GetString("ErreurEnregistrementTypeDefaut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors d&apos;un changement d&apos;avatar.
        /// </summary>
        public static string ErreurModificationAvatar {
            get {
                return ResourceManager.GetString("ErreurModificationAvatar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la modification de votre mot de passe.
        /// </summary>
        public static string ErreurModificationMotDePasse {
            get {
                return ResourceManager.GetString("ErreurModificationMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la saisie de votre mot de passe actuel.
        /// </summary>
        public static string ErreurMotDePasseEtRessaisie {
            get {
                return ResourceManager.GetString("ErreurMotDePasseEtRessaisie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le nouveau mot de passe n&apos;est pas conforme à la force minimale demandée.
        /// </summary>
        public static string ErreurMotDePasseSecurite {
            get {
                return ResourceManager.GetString("ErreurMotDePasseSecurite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la saisie du nouveau mot de passe.
        /// </summary>
        public static string ErreurNouveauEtRessaisieMotDePasse {
            get {
                return ResourceManager.GetString("ErreurNouveauEtRessaisieMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la saisie de votre nouveau mot de passe.
        /// </summary>
        public static string ErreurNouveauMotDePasse {
            get {
                return ResourceManager.GetString("ErreurNouveauMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de récupération de votre mot de passe (Problème lors de la connexion).
        /// </summary>
        public static string ErreurRecuperationMotDePasse {
            get {
                return ResourceManager.GetString("ErreurRecuperationMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de l&apos;enregistrement de vos informations.
        /// </summary>
        public static string ErreurSauvegarde {
            get {
                return ResourceManager.GetString("ErreurSauvegarde", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors du téléchargement de la photo.
        /// </summary>
        public static string ErreurUploadFichier {
            get {
                return ResourceManager.GetString("ErreurUploadFichier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le jeton est un mot de passe permet d&apos;accéder à l&apos;annuaire.
        /// </summary>
        public static string ExplicationJeton {
            get {
                return ResourceManager.GetString("ExplicationJeton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Force du mot de passe.
        /// </summary>
        public static string ForceMotdepasse {
            get {
                return ResourceManager.GetString("ForceMotdepasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La force doit être comprise entre 0 et 4.
        /// </summary>
        public static string ForceMotdePasseDetail {
            get {
                return ResourceManager.GetString("ForceMotdePasseDetail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fréquence du message.
        /// </summary>
        public static string FrequenceMessage {
            get {
                return ResourceManager.GetString("FrequenceMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Générer un nouveau jeton.
        /// </summary>
        public static string GenererJeton {
            get {
                return ResourceManager.GetString("GenererJeton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions version anciennes.
        /// </summary>
        public static string GestionConnexionsAncienneVersion {
            get {
                return ResourceManager.GetString("GestionConnexionsAncienneVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions défaut.
        /// </summary>
        public static string GestionConnexionsDefaut {
            get {
                return ResourceManager.GetString("GestionConnexionsDefaut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions version nouvelles.
        /// </summary>
        public static string GestionConnexionsNouvelleVersion {
            get {
                return ResourceManager.GetString("GestionConnexionsNouvelleVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions V4.
        /// </summary>
        public static string GestionConnexionsV4 {
            get {
                return ResourceManager.GetString("GestionConnexionsV4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions V5.
        /// </summary>
        public static string GestionConnexionsV5 {
            get {
                return ResourceManager.GetString("GestionConnexionsV5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Gestion des connexions version défaut.
        /// </summary>
        public static string GestionConnexionsVersionDefaut {
            get {
                return ResourceManager.GetString("GestionConnexionsVersionDefaut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Guid.
        /// </summary>
        public static string Guid {
            get {
                return ResourceManager.GetString("Guid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identifiant.
        /// </summary>
        public static string Identifiant {
            get {
                return ResourceManager.GetString("Identifiant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous pouvez utiliser le jeton ci-dessous et l&apos;URL suivante afin de connecter un lecteur depuis une application externe ou le mode JavaScript.
        /// </summary>
        public static string Jeton {
            get {
                return ResourceManager.GetString("Jeton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le jeton a été copié dans votre presse-papier.
        /// </summary>
        public static string JetonCopie {
            get {
                return ResourceManager.GetString("JetonCopie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Conserver la session.
        /// </summary>
        public static string LabelConserverSession {
            get {
                return ResourceManager.GetString("LabelConserverSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Taille en octets.
        /// </summary>
        public static string LabelTailleFichierProfil {
            get {
                return ResourceManager.GetString("LabelTailleFichierProfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Libellé.
        /// </summary>
        public static string Libelle {
            get {
                return ResourceManager.GetString("Libelle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Libelle organisation.
        /// </summary>
        public static string LibelleOrganisation {
            get {
                return ResourceManager.GetString("LibelleOrganisation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Libre.
        /// </summary>
        public static string Libre {
            get {
                return ResourceManager.GetString("Libre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Votre message.
        /// </summary>
        public static string MessageBienvenue {
            get {
                return ResourceManager.GetString("MessageBienvenue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voici le message dans le vie s&apos;imprime. Difficile d&apos;expliquer même si je connais la vie. Il est même assez compliqué alors imaginez l&apos;explication.
        /// </summary>
        public static string MessageParDefaut {
            get {
                return ResourceManager.GetString("MessageParDefaut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode test.
        /// </summary>
        public static string ModeTest {
            get {
                return ResourceManager.GetString("ModeTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode test minifié.
        /// </summary>
        public static string ModeTestMini {
            get {
                return ResourceManager.GetString("ModeTestMini", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mot de passe.
        /// </summary>
        public static string MotDePasse {
            get {
                return ResourceManager.GetString("MotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mot de passe oublié.
        /// </summary>
        public static string MotDePasseOublie {
            get {
                return ResourceManager.GetString("MotDePasseOublie", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom.
        /// </summary>
        public static string Nom {
            get {
                return ResourceManager.GetString("Nom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de message par page.
        /// </summary>
        public static string NombreMessageParPage {
            get {
                return ResourceManager.GetString("NombreMessageParPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nom d&apos;utilisateur.
        /// </summary>
        public static string NomUtilisateur {
            get {
                return ResourceManager.GetString("NomUtilisateur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Non.
        /// </summary>
        public static string Non {
            get {
                return ResourceManager.GetString("Non", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nouveau jeton généré.
        /// </summary>
        public static string NouveauJetonGenere {
            get {
                return ResourceManager.GetString("NouveauJetonGenere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nouveau mot de passe.
        /// </summary>
        public static string NouveauMotDePasse {
            get {
                return ResourceManager.GetString("NouveauMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ok.
        /// </summary>
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Affichage certificat.
        /// </summary>
        public static string OptionAffichageCertificat {
            get {
                return ResourceManager.GetString("OptionAffichageCertificat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Méthode d&apos;authentification.
        /// </summary>
        public static string OptionAuthentificationLabel {
            get {
                return ResourceManager.GetString("OptionAuthentificationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Être le plus proche possible de la valeur par défaut !.
        /// </summary>
        public static string OptionAuthentificationTooltip {
            get {
                return ResourceManager.GetString("OptionAuthentificationTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Autoriser l&apos;accès au menu d&apos;administration fonctionnelle.
        /// </summary>
        public static string OptionAutoriserAdminFonctionnelLabel {
            get {
                return ResourceManager.GetString("OptionAutoriserAdminFonctionnelLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Indiquez si les utilisateurs pourront avoir accès au menu d&apos;administration fonctionnelle.
        /// </summary>
        public static string OptionAutoriserAdminFonctionnelTooltip {
            get {
                return ResourceManager.GetString("OptionAutoriserAdminFonctionnelTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activer le système de cache.
        /// </summary>
        public static string OptionCacheActiveLabel {
            get {
                return ResourceManager.GetString("OptionCacheActiveLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Être le plus proche possible de la valeur par défaut !.
        /// </summary>
        public static string OptionCacheActiveTooltip {
            get {
                return ResourceManager.GetString("OptionCacheActiveTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée (en unité de temps).
        /// </summary>
        public static string OptionCacheDureeLabel {
            get {
                return ResourceManager.GetString("OptionCacheDureeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Être le plus proche possible de la valeur par défaut !.
        /// </summary>
        public static string OptionCacheDureeTooltip {
            get {
                return ResourceManager.GetString("OptionCacheDureeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Captcha actif.
        /// </summary>
        public static string OptionCaptchaLabel {
            get {
                return ResourceManager.GetString("OptionCaptchaLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Indiquez si oui ou non vous voulez utiliser le captcha.
        /// </summary>
        public static string OptionCaptchaTooltip {
            get {
                return ResourceManager.GetString("OptionCaptchaTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Durée d&apos;inactivité maximum (en secondes).
        /// </summary>
        public static string OptionDeconnexionInactiviteLabel {
            get {
                return ResourceManager.GetString("OptionDeconnexionInactiviteLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Être le plus proche possible de la valeur par défaut !.
        /// </summary>
        public static string OptionDeconnexionInactiviteTooltip {
            get {
                return ResourceManager.GetString("OptionDeconnexionInactiviteTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Désactiver le Menu d&apos;authentification.
        /// </summary>
        public static string OptionDesactiverMenuAuthentification {
            get {
                return ResourceManager.GetString("OptionDesactiverMenuAuthentification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Permet d&apos;activer ou non le menu de gestion de diverses de configurations disponibles pour le moment uniquement en local..
        /// </summary>
        public static string OptionDesactiverMenuAuthentificationTooltip {
            get {
                return ResourceManager.GetString("OptionDesactiverMenuAuthentificationTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Format du nom d&apos;utilisateur utilisé dans l&apos;application.
        /// </summary>
        public static string OptionFormatNomUtilisateur {
            get {
                return ResourceManager.GetString("OptionFormatNomUtilisateur", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Niveau de trace à renvoyer au serveur de log.
        /// </summary>
        public static string OptionNiveauDeLoggingLabel {
            get {
                return ResourceManager.GetString("OptionNiveauDeLoggingLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il s&apos;agit du niveau de trace (information, warning, erreur...etc) que l&apos;on souhaite remonter au serveur de logging.
        /// </summary>
        public static string OptionNiveauDeLoggingTooltip {
            get {
                return ResourceManager.GetString("OptionNiveauDeLoggingTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de Ports Websocket à vérifier.
        /// </summary>
        public static string OptionNombrePortsWebsocketAVerifierLabel {
            get {
                return ResourceManager.GetString("OptionNombrePortsWebsocketAVerifierLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Il s&apos;agit du nombre de ports Websocket à vérifier et ainsi proposer une connexion en asynchrone..
        /// </summary>
        public static string OptionNombrePortsWebsocketAVerifierTooltip {
            get {
                return ResourceManager.GetString("OptionNombrePortsWebsocketAVerifierTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Nombre de tentative de connexion en asynchrone.
        /// </summary>
        public static string OptionTentativeConnexionLabel {
            get {
                return ResourceManager.GetString("OptionTentativeConnexionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Être le plus proche possible de la valeur par défaut !.
        /// </summary>
        public static string OptionTentativeConnexionTooltip {
            get {
                return ResourceManager.GetString("OptionTentativeConnexionTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à URL de l&apos;aide.
        /// </summary>
        public static string OptionUrlAideLabel {
            get {
                return ResourceManager.GetString("OptionUrlAideLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Indiquez si besoin, l&apos;adresse URL de votre aide en ligne..
        /// </summary>
        public static string OptionUrlAideTooltip {
            get {
                return ResourceManager.GetString("OptionUrlAideTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à URL du site Local.
        /// </summary>
        public static string OptionUrlSiteLocalLabel {
            get {
                return ResourceManager.GetString("OptionUrlSiteLocalLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à URL vers site Local.
        /// </summary>
        public static string OptionUrlSiteLocalTooltip {
            get {
                return ResourceManager.GetString("OptionUrlSiteLocalTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à URL V5.
        /// </summary>
        public static string OptionUrlV5Label {
            get {
                return ResourceManager.GetString("OptionUrlV5Label", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Url vers beltaRia en version 5 et plus..
        /// </summary>
        public static string OptionUrlV5Tooltip {
            get {
                return ResourceManager.GetString("OptionUrlV5Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui.
        /// </summary>
        public static string Oui {
            get {
                return ResourceManager.GetString("Oui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Oui, générer.
        /// </summary>
        public static string OuiGenerer {
            get {
                return ResourceManager.GetString("OuiGenerer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pays.
        /// </summary>
        public static string Pays {
            get {
                return ResourceManager.GetString("Pays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Prénom.
        /// </summary>
        public static string Prenom {
            get {
                return ResourceManager.GetString("Prenom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Profil.
        /// </summary>
        public static string Profil {
            get {
                return ResourceManager.GetString("Profil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Je souhaite recevoir les notifications par défaut (email..).
        /// </summary>
        public static string RecevoirNotificationsLabel {
            get {
                return ResourceManager.GetString("RecevoirNotificationsLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Réinitialiser.
        /// </summary>
        public static string Reinitialiser {
            get {
                return ResourceManager.GetString("Reinitialiser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Re-saisissez votre mot de passe.
        /// </summary>
        public static string RessaisissezMotDePasse {
            get {
                return ResourceManager.GetString("RessaisissezMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Re-saisissez votre nouveau mot de passe.
        /// </summary>
        public static string RessaisissezNouveauMotDePasse {
            get {
                return ResourceManager.GetString("RessaisissezNouveauMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ce champs est obligatoire.
        /// </summary>
        public static string SaisieObligatoire {
            get {
                return ResourceManager.GetString("SaisieObligatoire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarder.
        /// </summary>
        public static string Sauvegarder {
            get {
                return ResourceManager.GetString("Sauvegarder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Se connecter.
        /// </summary>
        public static string SeConnecter {
            get {
                return ResourceManager.GetString("SeConnecter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème lors de la redirection (URL de redirection bloquée par sucurité).
        /// </summary>
        public static string SecuriteRedirectionImpossible {
            get {
                return ResourceManager.GetString("SecuriteRedirectionImpossible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Se déconnecter.
        /// </summary>
        public static string SeDeconnecter {
            get {
                return ResourceManager.GetString("SeDeconnecter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionnez dans la liste de droite votre page d&apos;accueil..
        /// </summary>
        public static string SelectionnerAccueil {
            get {
                return ResourceManager.GetString("SelectionnerAccueil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;avatar a bien été modifié sur votre compte.
        /// </summary>
        public static string SuccesModificationAvatar {
            get {
                return ResourceManager.GetString("SuccesModificationAvatar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Votre mot de passe a bien été modifié.
        /// </summary>
        public static string SuccesModificationMotDePasse {
            get {
                return ResourceManager.GetString("SuccesModificationMotDePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vos informations ont été enregistrées.
        /// </summary>
        public static string SuccesSauvegarde {
            get {
                return ResourceManager.GetString("SuccesSauvegarde", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Téléphone.
        /// </summary>
        public static string Telephone {
            get {
                return ResourceManager.GetString("Telephone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionnez le thème clair..
        /// </summary>
        public static string ThemeClair {
            get {
                return ResourceManager.GetString("ThemeClair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sélectionner le thème sombre..
        /// </summary>
        public static string ThemeSombre {
            get {
                return ResourceManager.GetString("ThemeSombre", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Avatar.
        /// </summary>
        public static string TitreAvatar {
            get {
                return ResourceManager.GetString("TitreAvatar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Certificats.
        /// </summary>
        public static string TitreCertificats {
            get {
                return ResourceManager.GetString("TitreCertificats", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mes Modules.
        /// </summary>
        public static string TitreMesModules {
            get {
                return ResourceManager.GetString("TitreMesModules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modification Configuration.
        /// </summary>
        public static string TitreModificationConfiguration {
            get {
                return ResourceManager.GetString("TitreModificationConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Modifier mon mot de passe.
        /// </summary>
        public static string TitreModifierMotdePasse {
            get {
                return ResourceManager.GetString("TitreModifierMotdePasse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mon Profil.
        /// </summary>
        public static string TitreMonProfil {
            get {
                return ResourceManager.GetString("TitreMonProfil", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Notifications.
        /// </summary>
        public static string TitreNotifications {
            get {
                return ResourceManager.GetString("TitreNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Options.
        /// </summary>
        public static string TitreOptions {
            get {
                return ResourceManager.GetString("TitreOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression Configuration.
        /// </summary>
        public static string TitreSuppressionConfiguration {
            get {
                return ResourceManager.GetString("TitreSuppressionConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Thèmes.
        /// </summary>
        public static string TitreThemes {
            get {
                return ResourceManager.GetString("TitreThemes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type.
        /// </summary>
        public static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Type message.
        /// </summary>
        public static string TypeMessage {
            get {
                return ResourceManager.GetString("TypeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous avez été déconnecté automatiquement pour des raisons de sécurité..
        /// </summary>
        public static string UtilisateurDeconnecteAutomatiquement {
            get {
                return ResourceManager.GetString("UtilisateurDeconnecteAutomatiquement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valider.
        /// </summary>
        public static string Valider {
            get {
                return ResourceManager.GetString("Valider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Version.
        /// </summary>
        public static string Version {
            get {
                return ResourceManager.GetString("Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ville.
        /// </summary>
        public static string Ville {
            get {
                return ResourceManager.GetString("Ville", resourceCulture);
            }
        }
    }
}
