/*
 * Drives the organisation administration pages in a real browser against the server hosted by the
 * shared Application fixture. Each test signs in through application.Connecter and checks what the
 * page shows after a reload. Where the page alone cannot prove a save, it also reads the server's
 * Magasin, resolved from the server's service provider. The fixture is shared by the whole class
 * and nothing here restores the values it changes, so edits to details, certificate options and
 * connection types stay in the server's data. The theory test needs no browser and checks that
 * Connexion turns each resource label into a stored type and back.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using CoreUiBlazor.Pages.Administration.Modeles;
using CoreUiBlazor.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;
using Serveur;
using Serveur.Api;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Pages d'administration de l'organisation (détails, options des certificats), des connexions V4/V5, de
/// l'identification et des statistiques.
/// </summary>
public class OrganisationTests(Application application) : IClassFixture<Application>
{
    /// <summary>
    /// Resolved from the running server's container on every access, so assertions read the
    /// server's current data rather than what the page displays.
    /// </summary>
    private Magasin Magasin => application.Serveur.Services.GetRequiredService<Magasin>();

    /// <summary>
    /// Matches any MudBlazor snackbar whose text contains the given string, so a confirmation is
    /// found even when the snackbar adds other text around it.
    /// </summary>
    private static ILocator Snackbar(IPage page, string texte) => page.Locator(".mud-snackbar", new() { HasTextString = texte });

    private static ILocator Onglet(IPage page, string titre) => page.Locator(".mud-tab", new() { HasTextString = titre });

    [Fact]
    public async Task LesDetailsDeLOrganisationModifiesSontGardes()
    {
        // Connecter returns a page that is already signed in, so the test can navigate straight to
        // an administration route.
        var page = await application.Connecter("admin", "Admin@1234");
        await page.GotoAsync("administration/organisation");
        var nom = page.GetByLabel("Nom", new() { Exact = true });
        // The seeded values are checked first, so the values seen after the reload can only have
        // come from the save.
        await Assertions.Expect(nom).ToHaveValueAsync("Mairie de Valbourg");
        await Assertions.Expect(page.GetByLabel("Identifiant", new() { Exact = true })).ToHaveValueAsync("VALBOURG");

        var valeurs = new Dictionary<string, string>
        {
            ["Nom"] = "Ville de Valbourg", ["Description"] = "Commune nouvelle", ["Adresse"] = "2 rue Haute",
            ["Code postal"] = "01001", ["Ville"] = "Valbourg-le-Haut", ["Pays"] = "Belgique"
        };
        // Exact label matching keeps a short label from also matching a longer one that contains
        // it, such as "Nom" inside another field label.
        foreach (var (libelle, valeur) in valeurs)
            await page.GetByLabel(libelle, new() { Exact = true }).FillAsync(valeur);
        await page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        // Waiting for the confirmation before reloading matters, because a reload started earlier
        // could cut off the save request.
        await Assertions.Expect(Snackbar(page, Resources.EnregistrementDetailOrganisationOk)).ToBeVisibleAsync();

        await page.ReloadAsync();
        await Assertions.Expect(nom).ToHaveValueAsync("Ville de Valbourg");
        foreach (var (libelle, valeur) in valeurs)
            await Assertions.Expect(page.GetByLabel(libelle, new() { Exact = true })).ToHaveValueAsync(valeur);

        // Clearing the name makes the form invalid, and the disabled button shows that the name is
        // required. Nothing is clicked, so the stored name is untouched.
        await nom.FillAsync("");
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" })).ToBeDisabledAsync();
    }

    [Fact]
    public async Task LesOptionsDesCertificatsSAjoutentSeModifientEtSeSuppriment()
    {
        var page = await application.Connecter("admin", "Admin@1234");
        await page.GotoAsync("administration/organisation");
        await Onglet(page, "Afficher/Cacher certificats").ClickAsync();
        // The table starts with exactly one seeded row, the one labelled with the test
        // certification authority that is deleted further down.
        var lignes = page.Locator(".options-certificats tbody tr");
        await Assertions.Expect(lignes).ToHaveCountAsync(1);

        // Ajout : un certificat caché.
        await page.GetByRole(AriaRole.Button, new() { Name = "Ajout configuration" }).ClickAsync();
        var dialogue = page.Locator(".mud-dialog");
        await dialogue.GetByLabel("Libellé").FillAsync("Certificat agent");
        await dialogue.Locator(".mud-select").First.ClickAsync();
        // The anchored regex picks only the list item whose whole text is "Certificat", not any
        // longer entry that starts with that word.
        await page.Locator(".mud-popover-open .mud-list-item", new() { HasTextRegex = new Regex("^Certificat$") }).ClickAsync();
        // Switching this on stores the option as hidden, which the new row shows as "Cacher".
        await dialogue.Locator(".mud-switch input").ClickAsync();
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(Snackbar(page, Resources.EnregistrementCertificatAfficherCacherOk)).ToBeVisibleAsync();
        var ajoutee = lignes.Filter(new() { HasTextString = "Certificat agent" });
        await Assertions.Expect(ajoutee).ToContainTextAsync("Cacher");

        // Modification : nouveau libellé, affiché.
        await ajoutee.Locator("button.modifier").ClickAsync();
        // The edit dialog must be prefilled with the stored label before it is overwritten.
        await Assertions.Expect(dialogue.GetByLabel("Libellé")).ToHaveValueAsync("Certificat agent");
        await dialogue.GetByLabel("Libellé").FillAsync("Certificat des agents");
        // A second toggle flips the option back to shown, which the final cell check reads as
        // "Afficher".
        await dialogue.Locator(".mud-switch input").ClickAsync();
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(dialogue).ToHaveCountAsync(0);

        // Suppression de l'option amorcée.
        await lignes.Filter(new() { HasTextString = "Autorité de certification de test" }).Locator("button.supprimer").ClickAsync();
        // The delete button opens a confirmation dialog. Once it is accepted, the two rows drop
        // back to one.
        await page.Locator(".mud-dialog").GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(lignes).ToHaveCountAsync(1);

        await page.ReloadAsync();
        await Onglet(page, "Afficher/Cacher certificats").ClickAsync();
        await Assertions.Expect(lignes).ToHaveCountAsync(1);
        // The four cells are label, type, visibility and an action cell holding only buttons, so
        // that last cell's text is empty.
        await Assertions.Expect(lignes.Locator("td")).ToHaveTextAsync(["Certificat des agents", "Certificat", "Afficher", ""]);
    }

    [Fact]
    public async Task LesConnexionsSeCherchentEtLeurTypeSEnregistre()
    {
        var page = await application.Connecter("superadmin", "Super@dmin1");
        await page.GotoAsync("connexions");
        // Two organisations are seeded in the grid.
        var lignes = page.Locator(".liste-migration-grid tr.e-row");
        await Assertions.Expect(lignes).ToHaveCountAsync(2);
        var lac = lignes.Filter(new() { HasTextString = "CCLAC" });
        await Assertions.Expect(lac.Locator(".mud-select input")).ToHaveValueAsync(Resources.GestionConnexionsVersionDefaut);

        // The lowercase term still matches CCLAC, so the search ignores case.
        await page.GetByPlaceholder("Recherche").FillAsync("lac");
        await Assertions.Expect(lignes).ToHaveCountAsync(1);
        // Playwright locators are re-evaluated on each assertion, so the lac filter still finds
        // the row after the grid re-renders.
        await Assertions.Expect(lac).ToHaveCountAsync(1);

        // L'organisation passe en V4 : le serveur renvoie alors ses utilisateurs vers le stand-in V4.
        await lac.Locator(".mud-select").First.ClickAsync();
        await page.Locator(".mud-popover-open .mud-list-item", new() { HasTextString = Resources.GestionConnexionsAncienneVersion }).ClickAsync();
        await Assertions.Expect(Snackbar(page, Resources.EnregistrementType)).ToBeVisibleAsync();
        // The effect is checked on the server, not in the UI: a fresh session's home response for
        // organisation id 2 must point to the v4 home.
        Assert.Contains("v4/accueil", await AccueilV4(2));

        await page.ReloadAsync();
        await Assertions.Expect(lac.Locator(".mud-select input")).ToHaveValueAsync(Resources.GestionConnexionsAncienneVersion);

        // Défaut : V5 coché au départ, décoché = V4.
        var defaut = page.Locator("#migrations .mud-checkbox input");
        await Assertions.Expect(defaut).ToBeCheckedAsync();
        await defaut.ClickAsync();
        await Assertions.Expect(Snackbar(page, Resources.EnregistrementTypeDefaut)).ToBeVisibleAsync();
        // The store must now hold the V4 constant, which proves the default was saved and not just
        // toggled on screen.
        Assert.Equal(Organisations.TypeV4, Magasin.TypeConnexionDefaut);
        await page.ReloadAsync();
        await Assertions.Expect(defaut).Not.ToBeCheckedAsync();
    }

    [Fact]
    public async Task LesPagesIdentificationEtStatistiquesAffichentLeurTitre()
    {
        var page = await application.Connecter("admin", "Admin@1234");
        await page.GotoAsync("administration/identification");
        await Assertions.Expect(page.GetByRole(AriaRole.Heading, new() { Name = "Authentification", Level = 2 })).ToBeVisibleAsync();
        await page.GotoAsync("administration/statistiques");
        await Assertions.Expect(page.GetByRole(AriaRole.Heading, new() { Name = "Statistiques", Level = 2 })).ToBeVisibleAsync();
    }

    /// <summary>
    /// Each case pairs a resource key with the Type string that Connexion must store. Only the V4
    /// case reuses a server constant; the others are literal strings.
    /// </summary>
    [Theory]
    [InlineData(nameof(Resources.GestionConnexionsAncienneVersion), Organisations.TypeV4)]
    [InlineData(nameof(Resources.GestionConnexionsNouvelleVersion), "Gestion des connexions V5")]
    [InlineData(nameof(Resources.GestionConnexionsVersionDefaut), "Gestion des connexions défaut")]
    public void DefinirTypeStockeLeTypeQueLeServeurEtObtenirLibelleTypeRelisent(string ressource, string type)
    {
        // nameof supplies the resource key, and ResourceManager returns the label text the UI
        // shows.
        var libelle = Resources.ResourceManager.GetString(ressource);
        // Type starts as an unknown value, so the assertion proves DefinirType overwrote it.
        var connexion = new Connexion { Type = "inconnu" };
        connexion.DefinirType(libelle);
        Assert.Equal(type, connexion.Type);
        Assert.Equal(libelle, connexion.ObtenirLibelleType());
        // DefinirType also copies the label into Detail.
        Assert.Equal(libelle, connexion.Detail);
    }

    /// <summary>Réponse du serveur à api/v4/accueil/{idOrganisation} pour une session neuve du super administrateur.</summary>
    private async Task<string> AccueilV4(int idOrganisation)
    {
        // A separate HttpClient carries no browser cookies, so the login below opens a new
        // session.
        using var client = new HttpClient { BaseAddress = new Uri(application.Url) };
        var connexion = await client.PostAsJsonAsync("api/authentification/connexion", new { NomUtilisateur = "superadmin", MotDePasse = "Super@dmin1" });
        // The login response is JSON; its ApiKey property is sent as a header, which authenticates
        // the next request.
        client.DefaultRequestHeaders.Add("ApiKey", (await connexion.Content.ReadFromJsonAsync<System.Text.Json.JsonElement>()).GetProperty("ApiKey").GetString());
        // GetStringAsync throws on a non-success status, so a rejected key fails the test before
        // the Contains assertion runs.
        return await client.GetStringAsync($"api/v4/accueil/{idOrganisation}");
    }
}
