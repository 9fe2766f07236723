// Stand-in du serveur (API web « socle web » et application V4) : construction de l'hôte web qui sert aussi le client.
using System.Text.Json.Nodes;
using Serveur.Api;

namespace Serveur;

/// <summary>Point d'entrée public : les tests démarrent le serveur dans leur processus.</summary>
public static class Hote
{
    /// <summary>
    /// Construit le serveur (adresse par --urls dans args) avec une copie neuve des données d'amorçage
    /// (donnees.json à côté de l'assembly par défaut).
    /// </summary>
    public static WebApplication Creer(string[] args, string cheminDonnees = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ApplicationName = typeof(Hote).Assembly.GetName().Name });
        builder.WebHost.UseStaticWebAssets();
        builder.Services.ConfigureHttpJsonOptions(o => Magasin.Configurer(o.SerializerOptions));
        builder.Services.AddSingleton(Magasin.Charger(cheminDonnees ?? Path.Combine(AppContext.BaseDirectory, "donnees.json")));
        var app = builder.Build();
        app.UseBlazorFrameworkFiles();
        app.UseStaticFiles();
        var magasin = app.Services.GetRequiredService<Magasin>();
        app.Use(async (ctx, suite) =>
        {
            await magasin.Verrou.WaitAsync();
            try { await suite(); } finally { magasin.Verrou.Release(); }
        });

        // Configuration du client, l'adresse de l'API étant l'origine de la requête.
        app.MapGet("appsettings.json", async (HttpRequest r) =>
        {
            var fichier = app.Environment.WebRootFileProvider.GetFileInfo("appsettings.json");
            if (!fichier.Exists) return Results.NotFound();
            using var flux = fichier.CreateReadStream();
            var json = JsonNode.Parse(flux);
            (json["Parametres"] ??= new JsonObject())["UrlSocleWeb"] = Magasin.Origine(r);
            return Results.Text(json.ToJsonString(), "application/json; charset=utf-8");
        });

        var anonyme = app.MapGroup("");
        var connecte = app.MapGroup("").AddEndpointFilter((ctx, suite) =>
            Session.Trouver(ctx.HttpContext) == null ? ValueTask.FromResult<object>(Results.Unauthorized()) : suite(ctx));
        Api.Options.Mapper(anonyme, connecte);
        Api.Authentification.Mapper(anonyme, connecte);
        Api.Profil.Mapper(anonyme, connecte);
        Api.Organisations.Mapper(anonyme, connecte);
        Api.Utilisateurs.Mapper(anonyme, connecte);
        app.MapFallbackToFile("index.html");
        return app;
    }
}
