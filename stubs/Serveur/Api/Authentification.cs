// Stand-in du serveur (API web et application V4) : connexion, méthodes de connexion d'un slug et leurs pages, session V4.
using System.Net;

namespace Serveur.Api;

/// <summary>Points d'accès de connexion, pages des méthodes de connexion et pages de l'application V4.</summary>
public static class Authentification
{
    /// <summary>Corps de api/authentification/connexion.</summary>
    public record Identifiants(string NomUtilisateur, string MotDePasse);
    /// <summary>Corps de api/authentification/apikey.</summary>
    public record Cle(string ApiKey, string IdentifiantSpecifique);

    private const string CookieV4 = "SessionV4";

    public static void Mapper(RouteGroupBuilder anonyme, RouteGroupBuilder connecte)
    {
        anonyme.MapGet("methodesConnexionsPourSlug/{slug}", (string slug, Magasin m) => new
        {
            Payload = (m.Methodes.GetValueOrDefault(slug) ?? m.Methodes.GetValueOrDefault("default") ?? [new MethodeConnexion { Type = "password" }])
                .Select(x => new { x.Type, x.Nom, UrlRelative = x.Type == "password" ? null : $"sso/{slug}/{x.Code}", x.UrlIcone }),
            Error = false
        });

        anonyme.MapPost("api/authentification/connexion", (Identifiants i, HttpRequest r, Magasin m) =>
        {
            var u = m.TrouverUtilisateur(i.NomUtilisateur ?? "");
            if (u == null || u.Type == 3 || string.IsNullOrEmpty(i.MotDePasse) || u.Appartenances.Count == 0) return Results.Unauthorized();
            if (m.Tickets.GetValueOrDefault(i.MotDePasse) == u.Identifiant) m.Tickets.Remove(i.MotDePasse);
            else if (u.MotDePasse != i.MotDePasse) return Results.Unauthorized();
            u.NombreConnexions++;
            return Results.Json(m.Authentification(m.OuvrirSession(u, u.Appartenances[0].IdentifiantOrganisation), r));
        });

        anonyme.MapPost("api/authentification/apikey", (Cle c, HttpRequest r, Magasin m) =>
        {
            var s = m.Sessions.GetValueOrDefault(c.ApiKey ?? "");
            var u = s != null ? m.TrouverUtilisateur(s.IdUtilisateur) : m.Utilisateurs.FirstOrDefault(x => x.JetonApi != null && x.JetonApi == c.ApiKey);
            if (u == null || u.Type == 3 || u.Appartenances.Count == 0) return Results.Unauthorized();
            s ??= m.OuvrirSession(u, u.Appartenances[0].IdentifiantOrganisation);
            if (!string.IsNullOrEmpty(c.IdentifiantSpecifique) && c.IdentifiantSpecifique != ".")
            {
                var o = m.Organisations.FirstOrDefault(x => x.IdentifiantSpecifique == c.IdentifiantSpecifique && u.Dans(x.Identifiant) != null);
                if (o == null) return Results.Unauthorized();
                if (o.Identifiant != s.IdOrganisation) m.PlacerDans(s, o.Identifiant);
            }
            return Results.Json(m.Authentification(s, r));
        });

        anonyme.MapPost("Home/MotdePasseOublie", async (HttpRequest r, Magasin m, ILogger<Magasin> journal) =>
        {
            var f = await r.ReadFormAsync();
            var u = m.TrouverUtilisateur(f["login"].ToString());
            var ok = u != null && !string.IsNullOrEmpty(u.Email) && Magasin.Egal(u.Email, f["email"].ToString());
            if (ok)
            {
                m.Courriels.Add($"{u.Email} : réinitialisation du mot de passe de {u.NomUtilisateur}");
                journal.LogInformation("Courriel de mot de passe oublié envoyé à {Email}", u.Email);
            }
            return Results.Text(ok ? "true" : "false");
        });

        // Page d'une méthode de connexion : connecte l'utilisateur de la méthode ou celui saisi, puis revient à l'application.
        anonyme.MapGet("sso/{slug}/{code}", (string slug, string code, string url, string nom, HttpRequest r, Magasin m) =>
        {
            var methode = m.Methodes.GetValueOrDefault(slug)?.FirstOrDefault(x => x.Code == code && x.Type != "password");
            if (methode == null) return Results.NotFound();
            nom = methode.Utilisateur ?? nom;
            if (nom == null)
                return Magasin.Page(WebUtility.HtmlEncode(methode.Nom ?? code),
                    $"<p>Service de connexion (stand-in).</p><form method=\"get\"><input type=\"hidden\" name=\"url\" value=\"{WebUtility.HtmlEncode(url)}\">"
                    + "<label>Nom d'utilisateur <input name=\"nom\" autofocus></label> <button type=\"submit\">Se connecter</button></form>");
            var u = m.TrouverUtilisateur(nom);
            if (u == null || u.Type == 3) return Results.Redirect($"{Magasin.Origine(r)}connexion/{Uri.EscapeDataString(slug)}?invalid=1");
            return Results.Redirect($"{Magasin.Origine(r)}?usr={Uri.EscapeDataString(u.NomUtilisateur)}&ticket={m.NouveauTicket(u)}"
                + (string.IsNullOrEmpty(url) ? "" : "&url=" + Uri.EscapeDataString(url)));
        });

        // Session V4 : ouverte par une page v4 visitée avec ?utilisateur=, elle donne un ticket de connexion.
        anonyme.MapGet("api/authentification/ticket", (HttpRequest r, Magasin m) =>
            UtilisateurV4(r, m) is { } u ? Results.Json(m.NouveauTicket(u)) : Magasin.Nul);
        anonyme.MapGet("api/utilisateur/informations", (HttpRequest r, Magasin m) =>
            UtilisateurV4(r, m) is { } u ? Results.Json(new { u.NomUtilisateur }) : Magasin.Nul);
        anonyme.MapPost("api/v4/deconnexion", (HttpContext ctx, Magasin m) =>
        {
            m.SessionsV4.Remove(ctx.Request.Cookies[CookieV4] ?? "");
            ctx.Response.Cookies.Delete(CookieV4);
            return true;
        });
        connecte.MapGet("api/v4/accueil/{idOrganisation:int}", (int idOrganisation, Session s, HttpRequest r, Magasin m) =>
        {
            var o = m.TrouverOrganisation(idOrganisation);
            var type = o == null || string.IsNullOrEmpty(o.TypeConnexion) || o.TypeConnexion == Organisations.TypeDefaut ? m.TypeConnexionDefaut : o.TypeConnexion;
            return Results.Json(o != null && type == Organisations.TypeV4 ? $"{Magasin.Origine(r)}v4/accueil?utilisateur={Uri.EscapeDataString(m.TrouverUtilisateur(s.IdUtilisateur).NomUtilisateur)}" : "");
        });
        anonyme.MapGet("v4/{**chemin}", (string chemin, string utilisateur, HttpContext ctx, Magasin m) =>
        {
            if (m.TrouverUtilisateur(utilisateur ?? "") is { } u)
            {
                var id = Guid.NewGuid().ToString("N");
                m.SessionsV4[id] = u.NomUtilisateur;
                ctx.Response.Cookies.Append(CookieV4, id, new CookieOptions { HttpOnly = true, Path = "/" });
            }
            return Magasin.Page("Application V4 (stand-in)",
                $"<p>Chemin : <code id=\"chemin\">{WebUtility.HtmlEncode(chemin + ctx.Request.QueryString)}</code></p>"
                + $"<p>Utilisateur : <span id=\"utilisateur\">{WebUtility.HtmlEncode(utilisateur)}</span></p><p><a href=\"{Magasin.Origine(ctx.Request)}\">Retour à l'application</a></p>");
        });
    }

    private static Utilisateur UtilisateurV4(HttpRequest r, Magasin m)
    {
        var u = m.TrouverUtilisateur(m.SessionsV4.GetValueOrDefault(r.Cookies[CookieV4] ?? "") ?? "");
        return u?.Type == 3 ? null : u;
    }
}
