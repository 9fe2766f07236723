// Stand-in du serveur (API web) : administration des utilisateurs, services, fonctions, droits et images de signature.
namespace Serveur.Api;

/// <summary>Points d'accès de la page d'administration des utilisateurs (api.md §3.5).</summary>
public static class Utilisateurs
{
    /// <summary>Corps de POST api/utilisateurs/{idOrganisation}.</summary>
    public class Saisie
    {
        public int Identifiant { get; set; }
        public string NomUtilisateur { get; set; }
        public string MotDePasse { get; set; }
        public int Titre { get; set; }
        public string Nom { get; set; }
        public string Prenom { get; set; }
        public string Email { get; set; }
        public string TelephoneMobile { get; set; }
        public string TelephoneFixe { get; set; }
        public int? IdentifiantLdap { get; set; }
    }

    public record Activation(bool Valeur);
    public record Affecter(int IdFonction, int IdOrganisation, int IdService);

    public static void Mapper(RouteGroupBuilder anonyme, RouteGroupBuilder connecte)
    {
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}", (int idOrganisation, HttpRequest r, Magasin m) => Liste(m, r, idOrganisation, _ => true));
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/service/{idService:int}", (int idOrganisation, int idService, HttpRequest r, Magasin m) =>
            Liste(m, r, idOrganisation, a => idService == 0 ? a.Services.Count == 0 : a.Services.Any(x => x.IdentifiantService == idService)));
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/service/{idService:int}/fonction/{idFonction:int}", (int idOrganisation, int idService, int idFonction, HttpRequest r, Magasin m) =>
            Liste(m, r, idOrganisation, a => a.Services.Any(x => x.IdentifiantService == idService && x.IdentifiantFonction == idFonction)));
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/{numeroPage:int}/{nbElements:int}", (int idOrganisation, int numeroPage, int nbElements, HttpRequest r, Magasin m) =>
            Liste(m, r, idOrganisation, _ => true).Skip(Math.Max(0, numeroPage - 1) * nbElements).Take(nbElements));
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/count", (int idOrganisation, HttpRequest r, Magasin m) => Liste(m, r, idOrganisation, _ => true).Count());
        connecte.MapGet("api/utilisateurs/{nomUtilisateur}/existe", (string nomUtilisateur, Magasin m) => m.TrouverUtilisateur(nomUtilisateur) != null);

        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/servicesfonctions", (int idOrganisation, Magasin m) =>
            m.Utilisateurs.Where(u => u.Dans(idOrganisation)?.Services.Count > 0).ToDictionary(u => u.Identifiant.ToString(), u => ServicesFonctions(m, u, idOrganisation)));
        connecte.MapGet("api/utilisateurs/{idOrganisation:int}/servicesfonctions/{idUtilisateur:int}", (int idOrganisation, int idUtilisateur, Magasin m) =>
            m.TrouverUtilisateur(idUtilisateur) is { } u ? ServicesFonctions(m, u, idOrganisation) : []);

        connecte.MapGet("Annuaire/ObtenirDetail", (int id, Magasin m) => m.TrouverUtilisateur(id) is { } u
            ? Results.Json(new
            {
                u.Identifiant, u.NomUtilisateur, Civilite = u.Titre == 1 ? "Madame" : "Monsieur", u.Titre, u.Nom, u.Prenom, u.Email,
                u.TelephoneMobile, u.TelephoneFixe, u.IdentifiantLdap, RaisonDesactivation = u.Type == 3 ? u.RaisonDesactivation ?? "Désactivé" : ""
            })
            : Magasin.Nul);
        connecte.MapGet("api/droits/organisation/{idOrganisation:int}/utilisateur/{idUtilisateur:int}/administrateur", (int idOrganisation, int idUtilisateur, Magasin m) =>
            m.TrouverUtilisateur(idUtilisateur)?.Dans(idOrganisation)?.Roles.Contains("AdministrateurFonctionnel") == true);

        connecte.MapPost("api/utilisateurs/{idOrganisation:int}", (int idOrganisation, Saisie d, Session s, Magasin m) =>
        {
            var u = d.Identifiant > 0 ? m.TrouverUtilisateur(d.Identifiant) : null;
            if (d.Identifiant > 0 && u == null || m.TrouverOrganisation(idOrganisation) == null) return 0;
            if (u == null)
            {
                if (string.IsNullOrWhiteSpace(d.NomUtilisateur) || m.TrouverUtilisateur(d.NomUtilisateur) != null) return 0;
                u = new Utilisateur { Identifiant = Magasin.Suivant(m.Utilisateurs, x => x.Identifiant), NomUtilisateur = d.NomUtilisateur, MotDePasse = d.MotDePasse };
                if (s.DesactivationEnAttente) (u.Type, u.RaisonDesactivation, s.DesactivationEnAttente) = (3, "Désactivé par un administrateur", false);
                m.Utilisateurs.Add(u);
            }
            if (u.Dans(idOrganisation) == null) u.Appartenances.Add(new Appartenance { IdentifiantOrganisation = idOrganisation });
            (u.Titre, u.Nom, u.Prenom, u.Email, u.TelephoneMobile, u.TelephoneFixe, u.IdentifiantLdap) =
                (d.Titre, d.Nom, d.Prenom, d.Email, d.TelephoneMobile, d.TelephoneFixe, d.IdentifiantLdap ?? u.IdentifiantLdap);
            return u.Identifiant;
        });
        connecte.MapPut("api/droits/utilisateur/{idUtilisateur:int}/activation", (int idUtilisateur, Activation v, Session s, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(idUtilisateur);
            if (u == null)
            {
                // Utilisateur en cours de création (id 0) : la désactivation s'appliquera à sa création.
                if (idUtilisateur == 0) s.DesactivationEnAttente = !v.Valeur;
                return idUtilisateur == 0;
            }
            (u.Type, u.RaisonDesactivation) = v.Valeur ? (0, null) : (3, "Désactivé par un administrateur");
            return true;
        });
        connecte.MapPut("api/utilisateurs/{idUtilisateur:int}/-2/", (int idUtilisateur, Affecter a, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(idUtilisateur);
            if (u == null || m.TrouverOrganisation(a.IdOrganisation) == null) return false;
            var app = u.Dans(a.IdOrganisation);
            if (app == null) u.Appartenances.Add(app = new Appartenance { IdentifiantOrganisation = a.IdOrganisation });
            var aff = app.Services.FirstOrDefault(x => x.IdentifiantService == a.IdService);
            if (aff == null) app.Services.Add(aff = new Affectation { IdentifiantService = a.IdService });
            if (a.IdFonction > 0) aff.IdentifiantFonction = a.IdFonction;
            return true;
        });
        connecte.MapDelete("api/utilisateurs/dissocier/{idUtilisateur:int}/organisation/{idOrganisation:int}/{idService:int}", (int idUtilisateur, int idOrganisation, int idService, Magasin m) =>
            m.TrouverUtilisateur(idUtilisateur)?.Dans(idOrganisation)?.Services.RemoveAll(x => x.IdentifiantService == idService) > 0);

        connecte.MapGet("api/fonctions/{idService:int}/parent/{idFonctionParent:int}/organisation/{idOrganisation:int}", (int idService, int idFonctionParent, int idOrganisation, Magasin m) =>
            m.Fonctions.Where(f => idService != 0 && f.IdentifiantOrganisation == idOrganisation && f.IdentifiantService == idService && f.IdentifiantParent == idFonctionParent)
                .Select(f => new { NombreEnfants = m.Fonctions.Count(x => x.IdentifiantParent == f.Identifiant), f.Identifiant, f.Libelle, f.IdentifiantParent, f.IdentifiantOrganisation, f.IdentifiantService }));
        connecte.MapPost("api/fonctions", (Fonction f, Magasin m) =>
        {
            if (string.IsNullOrWhiteSpace(f.Libelle)) return 0;
            var existante = m.Fonctions.FirstOrDefault(x => x.Identifiant == f.Identifiant);
            if (existante != null) { existante.Libelle = f.Libelle; return existante.Identifiant; }
            if (f.Identifiant > 0) return 0;
            f.Identifiant = Magasin.Suivant(m.Fonctions, x => x.Identifiant);
            m.Fonctions.Add(f);
            return f.Identifiant;
        });
        connecte.MapDelete("api/fonctions/{idFonction:int}", (int idFonction, Magasin m) =>
        {
            var ids = Descendants(idFonction, m.Fonctions, f => f.Identifiant, f => f.IdentifiantParent);
            var supprimees = m.Fonctions.RemoveAll(f => ids.Contains(f.Identifiant));
            foreach (var a in m.Utilisateurs.SelectMany(u => u.Appartenances).SelectMany(a => a.Services).Where(a => ids.Contains(a.IdentifiantFonction))) a.IdentifiantFonction = -1;
            return supprimees > 0;
        });

        connecte.MapGet("api/services/{idOrganisation:int}/parent/{idServiceParent:int}", (int idOrganisation, int idServiceParent, Magasin m) =>
            m.Services.Where(s => s.IdentifiantOrganisation == idOrganisation && s.IdentifiantParent == idServiceParent).Select(s => new
            {
                NombreEnfants = m.Services.Count(x => x.IdentifiantParent == s.Identifiant), s.Identifiant, s.Libelle, s.IdentifiantParent, s.IdentifiantOrganisation,
                Services = (object)null, Fonctions = Array.Empty<object>()
            }));
        connecte.MapPost("api/services", (Service s, Magasin m) =>
        {
            if (string.IsNullOrWhiteSpace(s.Libelle)) return 0;
            var existant = m.Services.FirstOrDefault(x => x.Identifiant == s.Identifiant);
            if (existant != null) { existant.Libelle = s.Libelle; return existant.Identifiant; }
            if (s.Identifiant > 0 || m.TrouverOrganisation(s.IdentifiantOrganisation) == null) return 0;
            s.Identifiant = Magasin.Suivant(m.Services, x => x.Identifiant);
            if (s.IdentifiantParent <= 0) s.IdentifiantParent = -1;
            m.Services.Add(s);
            return s.Identifiant;
        });
        connecte.MapDelete("api/services/{idService:int}", (int idService, Magasin m) =>
        {
            var ids = Descendants(idService, m.Services, s => s.Identifiant, s => s.IdentifiantParent);
            var supprimes = m.Services.RemoveAll(s => ids.Contains(s.Identifiant));
            m.Fonctions.RemoveAll(f => ids.Contains(f.IdentifiantService));
            foreach (var a in m.Utilisateurs.SelectMany(u => u.Appartenances)) a.Services.RemoveAll(x => ids.Contains(x.IdentifiantService));
            return supprimes > 0;
        });

        connecte.MapGet("api/droits/modules/{idOrganisation:int}", (int idOrganisation, Magasin m) =>
            m.Modules.Where(x => m.TrouverOrganisation(idOrganisation)?.Modules.Contains(x.Identifiant) == true).Select(x => new { x.Identifiant, x.Libelle }));
        connecte.MapGet("api/droits/{idModule:int}/organisation/{idOrganisation:int}/utilisateur/{idUtilisateur:int}", (int idModule, int idOrganisation, int idUtilisateur, Magasin m) =>
            Droits(m, idModule, idOrganisation, m.TrouverUtilisateur(idUtilisateur)));
        connecte.MapPost("api/droits/{idModule:int}/organisation/{idOrganisation:int}/utilisateur/{idUtilisateur:int}", (int idModule, int idOrganisation, int idUtilisateur, List<Fonctionnalite> liste, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(idUtilisateur);
            if (u == null || m.Modules.All(x => x.Identifiant != idModule)) return false;
            u.Droits[$"{idOrganisation}:{idModule}"] = Appliquer(Droits(m, idModule, idOrganisation, u), liste, null);
            return true;
        });
        connecte.MapPost("api/droits/{idModule:int}/service/{idService:int}/organisation/{idOrganisation:int}/enfant/{enfant:bool}/fusionner/{fusionner:bool}",
            (int idModule, int idService, int idOrganisation, bool enfant, bool fusionner, List<Fonctionnalite> liste, Magasin m) =>
        {
            if (m.Modules.All(x => x.Identifiant != idModule)) return false;
            var services = enfant ? Descendants(idService, m.Services, s => s.Identifiant, s => s.IdentifiantParent) : [idService];
            foreach (var u in m.Utilisateurs.Where(u => u.Dans(idOrganisation)?.Services.Any(a => services.Contains(a.IdentifiantService)) == true))
                u.Droits[$"{idOrganisation}:{idModule}"] = Appliquer(Droits(m, idModule, idOrganisation, u), liste, fusionner);
            return true;
        });

        connecte.MapPost("ParapheurSignature/DefinirImageSignature", async (int idOrganisation, int idService, int idUtilisateur, HttpRequest r, Magasin m) =>
        {
            var i = await Magasin.LireFichier(r);
            if (i == null || idUtilisateur <= 0) return Results.BadRequest();
            m.Signatures[$"{idOrganisation}/{idService}/{idUtilisateur}"] = i;
            return Results.Ok(true);
        });
        anonyme.MapGet("ParapheurSignature/ObtenirImageSignature", (int idOrganisation, int idService, int idUtilisateur, Magasin m) =>
            m.Signatures.GetValueOrDefault($"{idOrganisation}/{idService}/{idUtilisateur}") is { } i ? Results.File(i.Octets, i.Type) : Results.NotFound());
    }

    /// <summary>Utilisateurs de l'organisation dont l'appartenance vérifie le filtre, au format des listes.</summary>
    private static IEnumerable<object> Liste(Magasin m, HttpRequest r, int idOrganisation, Func<Appartenance, bool> filtre) =>
        m.Utilisateurs.Where(u => u.Dans(idOrganisation) is { } a && filtre(a)).Select(u =>
        {
            var roles = m.Roles(u, idOrganisation);
            return new
            {
                u.Identifiant, u.Prenom, u.Nom, u.IdentifiantLdap, u.NomUtilisateur, u.Titre, u.Email, u.Type,
                Avatar = u.Avatar == null ? "" : Magasin.UrlAvatar(r, u),
                AdministrateurOrganisation = roles.Contains("Administrateur"), AdministrateurServeur = u.SuperAdministrateur,
                AdministrateurFonctionnel = roles.Contains("AdministrateurFonctionnel")
            };
        });

    /// <summary>Services (et fonction tenue) d'un utilisateur dans l'organisation.</summary>
    private static List<object> ServicesFonctions(Magasin m, Utilisateur u, int idOrganisation) =>
        (u.Dans(idOrganisation)?.Services ?? []).Select(a => (object)new
        {
            Identifiant = a.IdentifiantService, Libelle = m.LibelleService(idOrganisation, a.IdentifiantService),
            Fonctions = m.Fonctions.Where(f => f.Identifiant == a.IdentifiantFonction).Select(f => new { f.Identifiant, f.Libelle }).ToList()
        }).ToList();

    /// <summary>Identifiant donné et ceux de tous ses descendants.</summary>
    private static List<int> Descendants<T>(int id, List<T> liste, Func<T, int> ident, Func<T, int> parent)
    {
        var ids = new List<int> { id };
        for (var i = 0; i < ids.Count; i++) ids.AddRange(liste.Where(x => parent(x) == ids[i] && !ids.Contains(ident(x))).Select(ident).ToList());
        return ids;
    }

    /// <summary>Fonctionnalités du module avec les valeurs de l'utilisateur (valeurs par défaut sans utilisateur).</summary>
    private static List<Fonctionnalite> Droits(Magasin m, int idModule, int idOrganisation, Utilisateur u)
    {
        var propres = u?.Droits.GetValueOrDefault($"{idOrganisation}:{idModule}") ?? [];
        return (m.Modules.FirstOrDefault(x => x.Identifiant == idModule)?.Fonctionnalites ?? []).Select(f => new Fonctionnalite
        {
            Identifiant = f.Identifiant, Libelle = f.Libelle,
            Droits = f.Droits.Select(d => new Droit
            {
                Nom = d.Nom,
                Valeur = propres.FirstOrDefault(p => p.Libelle == f.Libelle)?.Droits.FirstOrDefault(p => p.Nom == d.Nom)?.Valeur ?? d.Valeur
            }).ToList()
        }).ToList();
    }

    /// <summary>Reporte les valeurs reçues sur les droits (fusionner : ajoute aux droits déjà accordés).</summary>
    private static List<Fonctionnalite> Appliquer(List<Fonctionnalite> droits, List<Fonctionnalite> recus, bool? fusionner)
    {
        foreach (var f in droits)
            foreach (var d in f.Droits)
            {
                var recu = (recus ?? []).FirstOrDefault(x => x.Libelle == f.Libelle || x.Identifiant != 0 && x.Identifiant == f.Identifiant)?.Droits?.FirstOrDefault(x => x.Nom == d.Nom);
                if (recu != null) d.Valeur = recu.Valeur || fusionner == true && d.Valeur;
            }
        return droits;
    }
}
