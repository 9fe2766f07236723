// Stand-in du serveur (API web et application V4) : le magasin en mémoire et ses règles communes.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Serveur;

/// <summary>Toutes les données du serveur, chargées depuis donnees.json ; chaque hôte web a sa copie.</summary>
public class Magasin
{
    public List<HoteSite> Hotes { get; set; } = [];
    public List<CleValeur> Options { get; set; } = [];
    public Dictionary<string, string> WebConfig { get; set; } = [];
    public string TypeConnexionDefaut { get; set; }
    public List<Organisation> Organisations { get; set; } = [];
    public List<Service> Services { get; set; } = [];
    public List<Fonction> Fonctions { get; set; } = [];
    public List<Utilisateur> Utilisateurs { get; set; } = [];
    public List<Module> Modules { get; set; } = [];
    public Dictionary<string, List<MethodeConnexion>> Methodes { get; set; } = [];
    /// <summary>Avatar par défaut (PNG).</summary>
    public byte[] AvatarParDefaut { get; set; }
    public List<Notification> Notifications { get; set; } = [];
    /// <summary>Images de signature par "organisation/service/utilisateur".</summary>
    public Dictionary<string, Image> Signatures { get; set; } = [];
    /// <summary>Courriels de mot de passe oublié « envoyés » (journal).</summary>
    public List<string> Courriels { get; set; } = [];
    /// <summary>Demandes de l'imprimante virtuelle : guid → session de l'utilisateur qui s'y est rattaché (null en attente).</summary>
    public Dictionary<string, Session> DemandesImprimante { get; set; } = [];

    [JsonIgnore] public Dictionary<string, Session> Sessions { get; } = [];
    /// <summary>Tickets à usage unique : ticket → utilisateur.</summary>
    [JsonIgnore] public Dictionary<string, int> Tickets { get; } = [];
    /// <summary>Sessions V4 (cookie) : identifiant → nom d'utilisateur.</summary>
    [JsonIgnore] public Dictionary<string, string> SessionsV4 { get; } = [];
    /// <summary>Sérialise les requêtes (le magasin n'est pas thread-safe).</summary>
    [JsonIgnore] public SemaphoreSlim Verrou { get; } = new(1, 1);

    /// <summary>Options JSON du serveur : noms C#, lecture insensible à la casse.</summary>
    public static void Configurer(JsonSerializerOptions o)
    {
        o.PropertyNamingPolicy = null;
        o.PropertyNameCaseInsensitive = true;
        o.NumberHandling = JsonNumberHandling.AllowReadingFromString;
        o.Converters.Add(new DateLocale());
    }

    /// <summary>Charge une copie neuve du fichier d'amorçage.</summary>
    public static Magasin Charger(string chemin)
    {
        var o = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
        Configurer(o);
        return JsonSerializer.Deserialize<Magasin>(File.ReadAllText(chemin), o);
    }

    /// <summary>Origine de la requête terminée par "/".</summary>
    public static string Origine(HttpRequest r) => $"{r.Scheme}://{r.Host}{r.PathBase}/";

    public static bool Egal(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    public static int Suivant<T>(IEnumerable<T> liste, Func<T, int> id) => liste.Select(id).DefaultIfEmpty(0).Max() + 1;

    public Utilisateur TrouverUtilisateur(int id) => Utilisateurs.FirstOrDefault(u => u.Identifiant == id);
    public Utilisateur TrouverUtilisateur(string nom) => Utilisateurs.FirstOrDefault(u => Egal(u.NomUtilisateur, nom));
    public Organisation TrouverOrganisation(int id) => Organisations.FirstOrDefault(o => o.Identifiant == id);

    /// <summary>Rôles d'un utilisateur dans une organisation.</summary>
    public List<string> Roles(Utilisateur u, int idOrganisation) =>
        (u.Dans(idOrganisation)?.Roles ?? []).Concat(u.SuperAdministrateur ? ["SuperAdministrateur"] : Array.Empty<string>()).Distinct().ToList();

    /// <summary>Libellé d'un service (-1 = racine : libellé de l'organisation ; 0 = aucun).</summary>
    public string LibelleService(int idOrganisation, int idService) => idService switch
    {
        -1 => TrouverOrganisation(idOrganisation)?.Libelle,
        0 => "",
        _ => Services.FirstOrDefault(s => s.Identifiant == idService)?.Libelle
    };

    /// <summary>URL d'avatar servie sans en-tête, versionnée.</summary>
    public static string UrlAvatar(HttpRequest r, Utilisateur u) => $"{Origine(r)}Avatar/Image/{u.Identifiant}?v={u.VersionAvatar}";

    /// <summary>Ouvre une session pour l'utilisateur dans l'organisation (son premier service).</summary>
    public Session OuvrirSession(Utilisateur u, int idOrganisation)
    {
        var s = new Session { ApiKey = System.Guid.NewGuid().ToString("N"), IdUtilisateur = u.Identifiant, IdOrganisation = idOrganisation };
        PlacerDans(s, idOrganisation);
        Sessions[s.ApiKey] = s;
        return s;
    }

    /// <summary>Place la session dans une organisation, sur le premier service de l'utilisateur (0 sinon).</summary>
    public void PlacerDans(Session s, int idOrganisation)
    {
        s.IdOrganisation = idOrganisation;
        s.IdService = TrouverUtilisateur(s.IdUtilisateur).Dans(idOrganisation)?.Services.FirstOrDefault()?.IdentifiantService ?? 0;
    }

    /// <summary>Émet un ticket à usage unique, accepté comme mot de passe à la connexion.</summary>
    public string NouveauTicket(Utilisateur u)
    {
        var t = System.Guid.NewGuid().ToString("N");
        Tickets[t] = u.Identifiant;
        return t;
    }

    /// <summary>Le modèle Authentification renvoyé par la connexion.</summary>
    public object Authentification(Session s, HttpRequest r)
    {
        var u = TrouverUtilisateur(s.IdUtilisateur);
        var o = TrouverOrganisation(s.IdOrganisation);
        var idFonction = u.Dans(o.Identifiant)?.Services.FirstOrDefault(a => a.IdentifiantService == s.IdService)?.IdentifiantFonction;
        var f = Fonctions.FirstOrDefault(x => x.Identifiant == idFonction);
        return new
        {
            s.ApiKey,
            Utilisateur = new
            {
                u.Identifiant, u.NomUtilisateur, u.Nom, u.Prenom, u.Email, u.TelephoneMobile, u.TelephoneFixe,
                ImageUrl = string.IsNullOrEmpty(u.ImageUrl) ? UrlAvatar(r, u) : u.ImageUrl,
                u.IdentifiantLdap, u.NombreConnexions, u.Guid, u.Notification
            },
            Organisation = new { o.Identifiant, o.Libelle, o.IdentifiantSpecifique },
            Service = new { Identifiant = s.IdService, Libelle = LibelleService(o.Identifiant, s.IdService) ?? "" },
            Fonction = new { Identifiant = (long)(f?.Identifiant ?? 0), Libelle = f?.Libelle ?? "" },
            Roles = Roles(u, o.Identifiant),
            u.Options,
            Navigation = new { u.TypeMessage }
        };
    }

    /// <summary>Premier fichier d'un envoi multipart, ou null.</summary>
    public static async Task<Image> LireFichier(HttpRequest r)
    {
        if (!r.HasFormContentType) return null;
        var f = (await r.ReadFormAsync()).Files.FirstOrDefault();
        if (f == null) return null;
        using var ms = new MemoryStream();
        await f.CopyToAsync(ms);
        return new Image { Type = string.IsNullOrEmpty(f.ContentType) || f.ContentType == "application/octet-stream" ? TypeImage(ms.ToArray()) : f.ContentType, Octets = ms.ToArray() };
    }

    /// <summary>Type MIME deviné d'après les premiers octets.</summary>
    public static string TypeImage(byte[] o) => o.Length > 2 && o[0] == 0xFF && o[1] == 0xD8 ? "image/jpeg"
        : o.Length > 4 && o[0] == (byte)'<' ? "image/svg+xml" : o.Length > 3 && o[0] == (byte)'G' ? "image/gif" : "image/png";

    /// <summary>Réponse JSON null.</summary>
    public static IResult Nul => Results.Text("null", "application/json");

    /// <summary>Page HTML simple.</summary>
    public static IResult Page(string titre, string corps) => Results.Content(
        $"<!DOCTYPE html><html lang=\"fr\"><head><meta charset=\"utf-8\"><title>{titre}</title></head><body><h1>{titre}</h1>{corps}</body></html>",
        "text/html; charset=utf-8");
}
