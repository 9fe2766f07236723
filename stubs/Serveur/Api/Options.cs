// Stand-in du serveur (API web) : hôtes, textes, images et informations des hôtes, options de l'application.
namespace Serveur.Api;

/// <summary>Points d'accès Hote/*, Options/* et api/optionsweb.</summary>
public static class Options
{
    /// <summary>Corps de Options/DefinirTextes.</summary>
    public record TextesHote(List<CleValeur> Textes, int IdHote);

    public static void Mapper(RouteGroupBuilder anonyme, RouteGroupBuilder connecte)
    {
        anonyme.MapGet("Hote/Obtenir", (Magasin m) => m.Hotes.Select(h => new { h.Identifiant, h.Nom, h.Url }));
        connecte.MapPost("Hote/Enregistrer", (HoteSite h, Magasin m) =>
        {
            var existant = m.Hotes.FirstOrDefault(x => x.Identifiant == h.Identifiant);
            if (existant == null) m.Hotes.Add(existant = new HoteSite { Identifiant = Magasin.Suivant(m.Hotes, x => x.Identifiant) });
            existant.Nom = h.Nom;
            existant.Url = h.Url;
            return true;
        });
        connecte.MapDelete("Hote/Supprimer", (int idHote, Magasin m) => m.Hotes.RemoveAll(h => h.Identifiant == idHote) > 0);

        anonyme.MapGet("Options/Textes", (int idHote, Magasin m) => Hote(m, idHote)?.Textes ?? []);
        connecte.MapPost("Options/DefinirTextes", (TextesHote t, Magasin m) =>
        {
            var h = Hote(m, t.IdHote);
            if (h == null) return Results.NotFound();
            h.Textes = (t.Textes ?? []).Where(c => !string.IsNullOrEmpty(c.Cle)).GroupBy(c => c.Cle).Select(g => g.Last()).ToList();
            return Results.Ok(true);
        });

        anonyme.MapGet("Options/Images", (int idHote, Magasin m) => Hote(m, idHote)?.Images.Keys.ToList() ?? []);
        anonyme.MapGet("Options/Image", (string cle, int idHote, Magasin m) =>
            Hote(m, idHote)?.Images.GetValueOrDefault(cle ?? "") is { } i ? Results.File(i.Octets, i.Type) : Results.NotFound());
        connecte.MapPost("Options/Image", async (string cle, int idHote, HttpRequest r, Magasin m) =>
        {
            var h = Hote(m, idHote);
            var i = await Magasin.LireFichier(r);
            if (h == null || i == null || string.IsNullOrEmpty(cle)) return Results.BadRequest();
            h.Images[cle] = i;
            return Results.Ok(true);
        });
        connecte.MapDelete("Options/ImageSupprimer", (string cle, int idHote, Magasin m) => Hote(m, idHote)?.Images.Remove(cle ?? "") ?? false);

        anonyme.MapGet("Options/Information", (int idHote, Magasin m) => Hote(m, idHote)?.Information is { } i ? Results.Json(i) : Magasin.Nul);
        connecte.MapPost("Options/DefinirInformation", (Information i, Magasin m) =>
        {
            var h = Hote(m, i.IdentifiantHote);
            if (h == null) return Results.NotFound();
            i.Identifiant = h.Information?.Identifiant ?? Magasin.Suivant(m.Hotes.Where(x => x.Information != null), x => x.Information.Identifiant);
            h.Information = i;
            return Results.Ok(true);
        });

        anonyme.MapGet("api/optionsweb", (Magasin m) => m.Options);
        connecte.MapGet("Options/Application", (Magasin m) => m.Options);
        connecte.MapPost("Options/DefinirApplication", (List<CleValeur> liste, Magasin m) =>
        {
            foreach (var c in liste.Where(c => !string.IsNullOrEmpty(c.Cle)))
            {
                var o = m.Options.FirstOrDefault(x => Magasin.Egal(x.Cle, c.Cle));
                if (o == null) m.Options.Add(new CleValeur { Cle = c.Cle, Valeur = c.Valeur ?? "" });
                else o.Valeur = c.Valeur ?? "";
            }
            return true;
        });
        connecte.MapGet("Options/WebConfig", (Magasin m) => m.WebConfig);
    }

    private static HoteSite Hote(Magasin m, int id) => m.Hotes.FirstOrDefault(h => h.Identifiant == id);
}
