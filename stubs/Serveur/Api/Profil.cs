// Stand-in du serveur (API web) : profil de l'utilisateur connecté, options, navigation des modules, avatars.
namespace Serveur.Api;

/// <summary>Points d'accès MonProfil/*, api/utilisateur/*, api/navigation et Avatar/*.</summary>
public static class Profil
{
    /// <summary>Champs du profil envoyés par le client.</summary>
    public class Champs
    {
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Email { get; set; }
        public string TelephoneMobile { get; set; }
        public string TelephoneFixe { get; set; }
        public string ImageUrl { get; set; }
        public bool? Notification { get; set; }
    }

    /// <summary>Corps de MonProfil/MettreAJour.</summary>
    public record MiseAJour(Champs Utilisateur);

    public static void Mapper(RouteGroupBuilder anonyme, RouteGroupBuilder connecte)
    {
        connecte.MapPost("api/utilisateur/options", (List<CleValeur> options, Session s, Magasin m) =>
        {
            m.TrouverUtilisateur(s.IdUtilisateur).Options = options ?? [];
            return true;
        });
        connecte.MapGet("api/navigation/{idModule:int}", (int idModule, Session s, Magasin m) =>
        {
            var roles = m.Roles(m.TrouverUtilisateur(s.IdUtilisateur), s.IdOrganisation);
            var module = m.TrouverOrganisation(s.IdOrganisation).Modules.Contains(idModule) ? m.Modules.FirstOrDefault(x => x.Identifiant == idModule) : null;
            return (module?.Navigation ?? []).Where(e => e.Roles.Count == 0 || e.Roles.Intersect(roles).Any()).Select(e => new { e.Menu, e.Libelle, e.Url, e.Icone });
        });
        // Compteur d'un module (ICompteur.CompteurUrl) : les notifications reçues dans l'organisation courante.
        connecte.MapGet("api/navigation/{idModule:int}/compteur", (int idModule, Session s, Magasin m) =>
            m.Notifications.Count(n => n.IdOrganisation == s.IdOrganisation && (n.IdDestinataire == -1 || n.IdDestinataire == s.IdUtilisateur)));

        connecte.MapPost("MonProfil/MettreAJour", (MiseAJour corps, Session s, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(s.IdUtilisateur);
            var c = corps?.Utilisateur;
            if (c == null) return new { Payload = false, Error = true };
            if (u.IdentifiantLdap <= 0) (u.Nom, u.Prenom, u.Email, u.TelephoneMobile, u.TelephoneFixe) = (c.Nom, c.Prenom, c.Email, c.TelephoneMobile, c.TelephoneFixe);
            u.ImageUrl = c.ImageUrl;
            u.Notification = c.Notification ?? u.Notification;
            return new { Payload = true, Error = false };
        });
        connecte.MapPost("MonProfil", (Champs c, Session s, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(s.IdUtilisateur);
            u.Notification = c?.Notification ?? u.Notification;
            return true;
        });
        connecte.MapGet("api/utilisateur/notifications", (Session s, Magasin m) => new { m.TrouverUtilisateur(s.IdUtilisateur).Notification });
        connecte.MapPost("MonProfil/MotdePasse", async (HttpRequest r, Session s, Magasin m) =>
        {
            var f = await r.ReadFormAsync();
            var u = m.TrouverUtilisateur(s.IdUtilisateur);
            var nouveau = f["MotdePasse"].ToString();
            if (u.IdentifiantLdap > 0 || string.IsNullOrEmpty(nouveau) || u.MotDePasse != f["AncienMotdePasse"].ToString()) return false;
            u.MotDePasse = nouveau;
            return true;
        });
        connecte.MapGet("MonProfil/ModifierNavigation", (int typeMsg, Session s, Magasin m) =>
        {
            if (typeMsg is 1 or 2) m.TrouverUtilisateur(s.IdUtilisateur).TypeMessage = typeMsg;
            return true;
        });
        connecte.MapGet("api/utilisateur/apikey", (Session s, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(s.IdUtilisateur);
            return Results.Json(u.JetonApi ??= Guid.NewGuid().ToString("N"));
        });
        connecte.MapGet("api/utilisateur/apikey/nouveau", (Session s, Magasin m) => Results.Json(m.TrouverUtilisateur(s.IdUtilisateur).JetonApi = Guid.NewGuid().ToString("N")));

        anonyme.MapGet("Avatar/Image/{id:int}", (int id, Magasin m) =>
            m.TrouverUtilisateur(id)?.Avatar is { } a ? Results.File(a.Octets, a.Type) : Results.File(m.AvatarParDefaut, "image/png"));
        connecte.MapPost("Avatar/Modifier", async (int idUtilisateur, HttpRequest r, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(idUtilisateur);
            var i = await Magasin.LireFichier(r);
            if (u == null || i == null) return false;
            u.Avatar = i;
            u.VersionAvatar++;
            return true;
        });
        connecte.MapGet("Avatar/ObtenirUrl", (int idUsr, HttpRequest r, Magasin m) =>
            m.TrouverUtilisateur(idUsr) is { } u ? Results.Json(Magasin.UrlAvatar(r, u)) : Results.NotFound());
        connecte.MapDelete("Avatar/Supprimer", (Session s, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(s.IdUtilisateur);
            u.Avatar = null;
            u.VersionAvatar++;
            return true;
        });
    }
}
