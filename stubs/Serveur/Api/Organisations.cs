// Stand-in du serveur (API web) : organisations et services de l'utilisateur, détails d'organisation, notifications,
// types de connexion, certificats distants, imprimante virtuelle.
using System.Security.Cryptography.X509Certificates;

namespace Serveur.Api;

/// <summary>Points d'accès des organisations, connexions, certificats et notifications.</summary>
public static class Organisations
{
    public const string TypeV4 = "Gestion des connexions V4";
    public const string TypeDefaut = "Gestion des connexions défaut";

    public static void Mapper(RouteGroupBuilder anonyme, RouteGroupBuilder connecte)
    {
        connecte.MapGet("api/organisations/{idUtilisateur:int}", (int idUtilisateur, Magasin m) =>
            (m.TrouverUtilisateur(idUtilisateur)?.Appartenances ?? []).Select(a => m.TrouverOrganisation(a.IdentifiantOrganisation))
                .Where(o => o != null).Select(o => new { o.Identifiant, o.Libelle, o.IdentifiantSpecifique }));
        connecte.MapGet("api/services/{idOrganisation:int}/utilisateur/{idUtilisateur:int}", (int idOrganisation, int idUtilisateur, Magasin m) =>
            (m.TrouverUtilisateur(idUtilisateur)?.Dans(idOrganisation)?.Services ?? [])
                .Select(a => new { Identifiant = a.IdentifiantService, Libelle = m.LibelleService(idOrganisation, a.IdentifiantService) }));
        connecte.MapPut("api/authentification/service/{idService:int}", (int idService, Session s, Magasin m) =>
        {
            if (m.TrouverUtilisateur(s.IdUtilisateur).Dans(s.IdOrganisation)?.Services.Any(a => a.IdentifiantService == idService) != true) return Results.BadRequest();
            s.IdService = idService;
            return Results.Ok(true);
        });

        connecte.MapGet("api/organisation/{idOrganisation:int}", (int idOrganisation, Magasin m) =>
            m.TrouverOrganisation(idOrganisation) is { } o ? Results.Json(Copier(o, new ConfigurationOrganisation())) : Results.NotFound());
        connecte.MapPost("api/organisation", (ConfigurationOrganisation c, Magasin m) =>
        {
            var o = m.TrouverOrganisation(c.Identifiant);
            if (o == null || string.IsNullOrEmpty(c.Libelle) || string.IsNullOrEmpty(c.IdentifiantSpecifique)) return 0;
            Copier(c, o).DateModification = DateTime.Now.ToString("dd/MM/yyyy");
            return o.Identifiant;
        });
        connecte.MapGet("api/organisation/optionscertificats", (Session s, Magasin m) => m.TrouverOrganisation(s.IdOrganisation).OptionsCertificats);
        connecte.MapPost("api/organisation/optionscertificats", (List<OptionCertificat> liste, Session s, Magasin m) =>
        {
            m.TrouverOrganisation(s.IdOrganisation).OptionsCertificats = liste ?? [];
            return true;
        });

        connecte.MapPost("api/notification", (Notification n, Magasin m) =>
        {
            if (string.IsNullOrWhiteSpace(n.Libelle) || m.TrouverOrganisation(n.IdOrganisation) == null) return Results.BadRequest();
            m.Notifications.Add(n);
            return Results.Ok(true);
        });
        connecte.MapGet("api/notificationsHistorique/{idOrganisation:int}/utilisateur/{idUtilisateur:int}", (int idOrganisation, int idUtilisateur, Magasin m) =>
        {
            var services = m.TrouverUtilisateur(idUtilisateur)?.Dans(idOrganisation)?.Services.Select(a => a.IdentifiantService).ToList() ?? [];
            // Rien pour qui a refusé les notifications (onglet Notifications du profil).
            var accepte = m.TrouverUtilisateur(idUtilisateur)?.Notification == true;
            return m.Notifications.Where(n => accepte && n.IdOrganisation == idOrganisation && (n.IdDestinataire == -1 || n.IdDestinataire == idUtilisateur)
                    && (n.IdService == -1 || services.Contains(n.IdService)))
                .OrderByDescending(n => n.DateHeure).Select(n => new { Contenu = n.Libelle, n.DateHeure, n.EmetteurId });
        });

        connecte.MapGet("api/connexions/organisations/", (Magasin m) => m.Organisations.Select(o => new
            { o.Identifiant, Code = o.IdentifiantSpecifique, o.Libelle, Type = string.IsNullOrEmpty(o.TypeConnexion) ? TypeDefaut : o.TypeConnexion, Detail = "" }));
        connecte.MapGet("api/connexion/organisation/{id:int}", (int id, Magasin m) =>
            Results.Json(id == -1 ? m.TypeConnexionDefaut : m.TrouverOrganisation(id)?.TypeConnexion ?? TypeDefaut));
        connecte.MapPost("api/connexion/organisation/{id:int}/type/{type}", (int id, string type, Magasin m) =>
        {
            if (id == -1) m.TypeConnexionDefaut = type;
            else if (m.TrouverOrganisation(id) is { } o) o.TypeConnexion = type;
            else return Results.NotFound();
            return Results.Ok(true);
        });

        connecte.MapGet("api/certificats/{idUtilisateur:int}", (int idUtilisateur, Session s, Magasin m) =>
            Cible(idUtilisateur, s, m)?.Certificats is { } c ? Results.Json(c) : Results.NotFound());
        connecte.MapPost("api/certificats/{idUtilisateur:int}", async (int idUtilisateur, Session s, HttpRequest r, Magasin m) =>
        {
            var u = Cible(idUtilisateur, s, m);
            var f = await Magasin.LireFichier(r);
            if (u == null || f == null) return Results.BadRequest();
            X509Certificate2 x;
            try { x = X509CertificateLoader.LoadCertificate(f.Octets); }
            catch (Exception) { return Results.BadRequest(); }
            var c = new Certificat
            {
                Identifiant = Magasin.Suivant(m.Utilisateurs.SelectMany(v => v.Certificats), v => v.Identifiant),
                Sujet = x.Subject, Emetteur = x.Issuer, DateExpiration = x.NotAfter.ToString("dd/MM/yyyy")
            };
            u.Certificats.Add(c);
            return Results.Json(c);
        });
        connecte.MapDelete("api/certificats/{idUtilisateur:int}/{identifiant:int}", (int idUtilisateur, int identifiant, Session s, Magasin m) =>
            Cible(idUtilisateur, s, m)?.Certificats.RemoveAll(c => c.Identifiant == identifiant) > 0);

        connecte.MapGet("imprimante-virtuelle/set-informations-utilisateur/{guidDemande}", (string guidDemande, Session s, Magasin m) =>
        {
            var ok = m.DemandesImprimante.ContainsKey(guidDemande);
            if (ok) m.DemandesImprimante[guidDemande] = new Session { IdUtilisateur = s.IdUtilisateur, IdOrganisation = s.IdOrganisation, IdService = s.IdService };
            return new { Payload = (object)null, Error = !ok };
        });
    }

    /// <summary>Utilisateur visé (0 = l'utilisateur connecté).</summary>
    private static Utilisateur Cible(int idUtilisateur, Session s, Magasin m) => m.TrouverUtilisateur(idUtilisateur == 0 ? s.IdUtilisateur : idUtilisateur);

    /// <summary>Copie les champs de ConfigurationOrganisation d'un objet à l'autre.</summary>
    private static T Copier<T>(ConfigurationOrganisation source, T cible) where T : ConfigurationOrganisation
    {
        foreach (var p in typeof(ConfigurationOrganisation).GetProperties()) p.SetValue(cible, p.GetValue(source));
        return cible;
    }
}
