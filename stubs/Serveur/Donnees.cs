// Stand-in du serveur (API web et application V4) : modèle des données en mémoire, amorcées depuis donnees.json.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Serveur;

/// <summary>Couple clé / valeur.</summary>
public class CleValeur { public string Cle { get; set; } public string Valeur { get; set; } }

/// <summary>Image stockée (octets et type MIME).</summary>
public class Image { public string Type { get; set; } public byte[] Octets { get; set; } }

/// <summary>Message d'information d'un hôte.</summary>
public class Information
{
    public int Identifiant { get; set; } = -1;
    public string Contenu { get; set; }
    public bool ActiverDate { get; set; }
    public DateTime DateDebut { get; set; }
    public DateTime DateFin { get; set; }
    public int Frequence { get; set; }
    public int IdentifiantHote { get; set; }
}

/// <summary>Hôte : textes, images et information personnalisés.</summary>
public class HoteSite
{
    public int Identifiant { get; set; }
    public string Nom { get; set; }
    public string Url { get; set; }
    public List<CleValeur> Textes { get; set; } = [];
    public Dictionary<string, Image> Images { get; set; } = [];
    public Information Information { get; set; }
}

/// <summary>Champs d'une organisation échangés par api/organisation.</summary>
public class ConfigurationOrganisation
{
    public string Adresse { get; set; }
    public string CodePostal { get; set; }
    public string DateAjout { get; set; }
    public string DateModification { get; set; }
    public string DateNumeroEnvoi { get; set; }
    public string Description { get; set; }
    public bool Groupement { get; set; }
    public int Identifiant { get; set; }
    public string IdentifiantSpecifique { get; set; }
    public string Libelle { get; set; }
    public string MotdePasse { get; set; }
    public int NumeroEnvoi { get; set; }
    public string Pays { get; set; }
    public string Ville { get; set; }
}

/// <summary>Option d'affichage des certificats d'une organisation.</summary>
public class OptionCertificat { public string Libelle { get; set; } public int Type { get; set; } public bool Afficher { get; set; } }

/// <summary>Organisation, avec son type de connexion, ses modules et ses options de certificats.</summary>
public class Organisation : ConfigurationOrganisation
{
    public string TypeConnexion { get; set; }
    public List<int> Modules { get; set; } = [];
    public List<OptionCertificat> OptionsCertificats { get; set; } = [];
}

/// <summary>Service d'une organisation (parent -1 = racine).</summary>
public class Service
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public int IdentifiantParent { get; set; } = -1;
    public int IdentifiantOrganisation { get; set; }
}

/// <summary>Fonction d'un service (service -1 = racine, parent -1 = premier niveau).</summary>
public class Fonction
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public int IdentifiantParent { get; set; } = -1;
    public int IdentifiantOrganisation { get; set; }
    public int IdentifiantService { get; set; } = -1;
}

/// <summary>Droit d'une fonctionnalité.</summary>
public class Droit { public string Nom { get; set; } public bool Valeur { get; set; } }

/// <summary>Fonctionnalité d'un module et ses droits.</summary>
public class Fonctionnalite { public int Identifiant { get; set; } public string Libelle { get; set; } public List<Droit> Droits { get; set; } = []; }

/// <summary>Entrée de menu d'un module (Menu 0 = haut, 1 = gauche), réservée aux rôles indiqués s'il y en a.</summary>
public class ElementMenu
{
    public int Menu { get; set; }
    public string Libelle { get; set; }
    public string Url { get; set; }
    public string Icone { get; set; }
    public List<string> Roles { get; set; } = [];
}

/// <summary>Module : navigation et fonctionnalités (droits par défaut).</summary>
public class Module
{
    public int Identifiant { get; set; }
    public string Libelle { get; set; }
    public List<ElementMenu> Navigation { get; set; } = [];
    public List<Fonctionnalite> Fonctionnalites { get; set; } = [];
}

/// <summary>Méthode de connexion d'un slug ; hors mot de passe, sa page est sso/{slug}/{Code}.</summary>
public class MethodeConnexion
{
    public string Type { get; set; }
    public string Nom { get; set; }
    public string Code { get; set; }
    public string UrlIcone { get; set; }
    /// <summary>Utilisateur connecté d'office (sinon la page demande un nom).</summary>
    public string Utilisateur { get; set; }
}

/// <summary>Certificat distant d'un utilisateur.</summary>
public class Certificat { public int Identifiant { get; set; } public string Sujet { get; set; } public string Emetteur { get; set; } public string DateExpiration { get; set; } }

/// <summary>Affectation à un service, avec une fonction ou -1.</summary>
public class Affectation { public int IdentifiantService { get; set; } public int IdentifiantFonction { get; set; } = -1; }

/// <summary>Appartenance à une organisation : rôles et services.</summary>
public class Appartenance
{
    public int IdentifiantOrganisation { get; set; }
    public List<string> Roles { get; set; } = [];
    public List<Affectation> Services { get; set; } = [];
}

/// <summary>Utilisateur (mot de passe en clair : c'est un stand-in).</summary>
public class Utilisateur
{
    public int Identifiant { get; set; }
    public string NomUtilisateur { get; set; }
    public string MotDePasse { get; set; }
    public string Nom { get; set; }
    public string Prenom { get; set; }
    public string Email { get; set; }
    public string TelephoneMobile { get; set; }
    public string TelephoneFixe { get; set; }
    public int Titre { get; set; }
    public int Type { get; set; }
    public string RaisonDesactivation { get; set; }
    public int IdentifiantLdap { get; set; }
    public int NombreConnexions { get; set; }
    public string Guid { get; set; } = System.Guid.NewGuid().ToString();
    public bool Notification { get; set; }
    public int TypeMessage { get; set; } = 1;
    public bool SuperAdministrateur { get; set; }
    public string JetonApi { get; set; }
    public string ImageUrl { get; set; }
    public Image Avatar { get; set; }
    public int VersionAvatar { get; set; }
    public List<CleValeur> Options { get; set; } = [];
    public List<Appartenance> Appartenances { get; set; } = [];
    /// <summary>Droits par "organisation:module".</summary>
    public Dictionary<string, List<Fonctionnalite>> Droits { get; set; } = [];
    public List<Certificat> Certificats { get; set; } = [];

    /// <summary>Appartenance à l'organisation, ou null.</summary>
    public Appartenance Dans(int idOrganisation) => Appartenances.FirstOrDefault(a => a.IdentifiantOrganisation == idOrganisation);
}

/// <summary>Notification envoyée aux membres d'une organisation.</summary>
public class Notification
{
    public int IdOrganisation { get; set; }
    public string Libelle { get; set; }
    public DateTime DateHeure { get; set; }
    public int EmetteurId { get; set; }
    public int IdService { get; set; } = -1;
    public int IdDestinataire { get; set; } = -1;
}

/// <summary>Session ouverte par une connexion : la clé API désigne l'utilisateur, l'organisation et le service.</summary>
public class Session
{
    public string ApiKey { get; set; }
    public int IdUtilisateur { get; set; }
    public int IdOrganisation { get; set; }
    public int IdService { get; set; }
    /// <summary>Désactivation demandée pour l'utilisateur pas encore créé (id 0).</summary>
    public bool DesactivationEnAttente { get; set; }

    /// <summary>Session de l'en-tête ApiKey, ou null.</summary>
    public static Session Trouver(HttpContext ctx) =>
        ctx.RequestServices.GetRequiredService<Magasin>().Sessions.GetValueOrDefault(ctx.Request.Headers["ApiKey"].ToString() ?? "");

    /// <summary>Liaison des paramètres de type Session dans les points d'accès.</summary>
    public static ValueTask<Session> BindAsync(HttpContext ctx) => ValueTask.FromResult(Trouver(ctx));
}

/// <summary>Lit les dates comme l'heure murale envoyée (décalage ignoré) et les écrit sans décalage.</summary>
public class DateLocale : JsonConverter<DateTime>
{
    public override DateTime Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) => r.GetDateTimeOffset().DateTime;
    public override void Write(Utf8JsonWriter w, DateTime v, JsonSerializerOptions o) => w.WriteStringValue(v.ToString("yyyy-MM-ddTHH:mm:ss"));
}
