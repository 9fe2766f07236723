/*
 * Checks the main layout after login in a real browser: the side drawer, the top-bar menu items
 * for organisation and service, the person card, themes, the organisation and service switching
 * dialogs, notifications, forwarding to V4 and refused pages. The class keeps the shared fixture
 * through its primary constructor, and Bouton finds top-bar entries by their menuitem role and
 * accessible name. ThemesTests runs without a browser and checks that the theme Factory resolves
 * names and falls back to a default.
 */
using System.Text.RegularExpressions;
using CoreUiBlazor.Themes;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace CoreUiBlazor.Tests;

/// <summary>
/// La mise en page principale : menu latéral, barre du haut, thèmes, changement d'organisation et de service,
/// notifications, passages vers la V4 et pages refusées.
/// </summary>
public class MiseEnPageTests(Application application) : IClassFixture<Application>
{
    /// <summary>
    /// Resolved from the running server's services on each access, so the store changed here is the
    /// one the pages read.
    /// </summary>
    private Serveur.Magasin Magasin => application.Serveur.Services.GetRequiredService<Serveur.Magasin>();

    /// <summary>
    /// Top-bar entries are menu items whose accessible name joins the label and the current value,
    /// as in "Service Paie".
    /// </summary>
    private static ILocator Bouton(IPage page, string nom) => page.GetByRole(AriaRole.Menuitem, new() { Name = nom });

    [Fact]
    public async Task LaMiseEnPageAfficheLeMenuEtLaBarreDuHaut()
    {
        var page = await application.Connecter("admin", "Admin@1234");
        var tiroir = page.Locator(".mud-drawer");

        await Expect(Bouton(page, "Organisation Mairie de Valbourg")).ToBeVisibleAsync();
        await Expect(Bouton(page, "Service Direction générale")).ToBeVisibleAsync();
        await Expect(page.Locator(".person-card")).ToContainTextAsync("Marc Bernard");
        await Expect(page.Locator(".person-card")).ToContainTextAsync("Directeur général");
        // A partial regex match, so only the avatar path segment must appear in src.
        await Expect(page.Locator(".person-card img")).ToHaveAttributeAsync("src", new Regex("Avatar/Image/2"));
        // Le tiroir replié ne recouvre pas le contenu.
        var titre = page.GetByRole(AriaRole.Heading, new() { Name = "Parapheur" });
        await Expect(titre).ToBeVisibleAsync();
        // The heading's left edge must lie at or beyond the collapsed drawer's width: with a
        // drawer 56 px wide, the heading needs X ≥ 56.
        Assert.True((await titre.BoundingBoxAsync()).X >= (await tiroir.BoundingBoxAsync()).Width);

        // Hovering expands the drawer so its labelled groups can be located.
        await tiroir.HoverAsync();
        await Expect(tiroir.GetByRole(AriaRole.Button, new() { Name = "Administration" })).ToBeVisibleAsync();
        await Expect(tiroir.GetByRole(AriaRole.Button, new() { Name = "Application" })).ToHaveCountAsync(0);
        await tiroir.GetByRole(AriaRole.Button, new() { Name = "Parapheur" }).ClickAsync();
        // The chip on the link shows the item count, here 0.
        await Expect(tiroir.GetByRole(AriaRole.Link, new() { Name = "Circuits de validation" }).Locator(".mud-chip")).ToHaveTextAsync("0");
        // Opens the Facture group first, then follows its Facture link.
        await tiroir.GetByRole(AriaRole.Button, new() { Name = "Facture" }).ClickAsync();
        await tiroir.GetByRole(AriaRole.Link, new() { Name = "Facture" }).ClickAsync();
        await Expect(page).ToHaveURLAsync(new Regex("/facture$"));
        await Expect(page.GetByRole(AriaRole.Heading, new() { Name = "Facture" })).ToBeVisibleAsync();

        // A second user, logged in on a separate page, sees a profile link but no Administration
        // group.
        var simple = await application.Connecter("utilisateur", "Utilisateur@1");
        await simple.Locator(".mud-drawer").HoverAsync();
        await Expect(simple.Locator(".mud-drawer").GetByRole(AriaRole.Link, new() { Name = "Mon Profil" })).ToBeVisibleAsync();
        await Expect(simple.Locator(".mud-drawer").GetByRole(AriaRole.Button, new() { Name = "Administration" })).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task LeThemeDeLOptionDeLUtilisateurSApplique()
    {
        var anne = Magasin.TrouverUtilisateur("utilisateur");
        // Gives the user the theme option "sombre"; the finally block empties the options again so
        // other tests see no theme option.
        anne.Options = [new Serveur.CleValeur { Cle = "theme", Valeur = "sombre" }];
        try
        {
            var page = await application.Connecter("utilisateur", "Utilisateur@1");
            // \b keeps "dark" from matching inside a longer class name.
            await Expect(page.Locator(".mud-layout")).ToHaveClassAsync(new Regex(@"\bdark\b"));
            await Expect(page.Locator("html")).ToHaveAttributeAsync("data-bs-theme", "dark");
            // The exact colour string the browser computes for the top bar under the dark theme.
            await Expect(page.Locator(".mud-appbar")).ToHaveCSSAsync("background-color", "rgb(30, 30, 30)");
        }
        finally
        {
            anne.Options = [];
        }

        // Sans option : le thème de Parametres:Theme.
        var admin = await application.Connecter("admin", "Admin@1234");
        // The user with no option gets the light layout and the default top-bar colour.
        await Expect(admin.Locator(".mud-layout")).ToHaveClassAsync(new Regex(@"\blight\b"));
        await Expect(admin.Locator(".mud-appbar")).ToHaveCSSAsync("background-color", "rgb(25, 118, 210)");
    }

    [Fact]
    public async Task ChangerDOrganisation()
    {
        // A user with a single organisation gets a message instead of a choice dialog.
        var seul = await application.Connecter("admin", "Admin@1234");
        await Bouton(seul, "Organisation Mairie de Valbourg").ClickAsync();
        await Expect(seul.GetByText("Aucune autre organisation disponible")).ToBeVisibleAsync();

        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        await Bouton(page, "Organisation Mairie de Valbourg").ClickAsync();
        var dialogue = page.Locator(".mud-dialog");
        var lignes = dialogue.Locator("tr.e-row");
        // The grid lists only the other organisations, never the current one.
        await Expect(lignes).ToHaveTextAsync(["Communauté de communes du Lac"]);
        // PressSequentiallyAsync types one character at a time, firing the search filter; "valb"
        // matches only the current organisation, which is excluded, so no rows remain.
        await dialogue.GetByPlaceholder("Rechercher").PressSequentiallyAsync("valb");
        await Expect(lignes).ToHaveCountAsync(0);
        await dialogue.GetByPlaceholder("Rechercher").FillAsync("lac");
        // "lac" leaves a single row, so clicking the locator stays unambiguous.
        await lignes.ClickAsync();

        // Switching organisations leads to the profile page and picks up that organisation's
        // service.
        await Expect(page).ToHaveURLAsync(new Regex("/profil$"));
        await Expect(Bouton(page, "Organisation Communauté de communes du Lac")).ToBeVisibleAsync();
        await Expect(Bouton(page, "Service Finances")).ToBeVisibleAsync();
        // Le menu suit l'organisation : pas de module Helios dans la seconde.
        await page.Locator(".mud-drawer").HoverAsync();
        await Expect(page.Locator(".mud-drawer").GetByRole(AriaRole.Button, new() { Name = "Facture" })).ToBeVisibleAsync();
        await Expect(page.Locator(".mud-drawer").GetByRole(AriaRole.Button, new() { Name = "Helios" })).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task ChangerDeService()
    {
        // As for organisations, a single service gives a message instead of a dialog.
        var seul = await application.Connecter("admin", "Admin@1234");
        await Bouton(seul, "Service Direction générale").ClickAsync();
        await Expect(seul.GetByText("Aucun autre service disponible")).ToBeVisibleAsync();

        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        await Bouton(page, "Service Ressources humaines").ClickAsync();
        // Picks the row by its text, so the row's position in the grid does not matter.
        await page.Locator(".mud-dialog tr.e-row", new() { HasText = "Paie" }).ClickAsync();

        await Expect(page).ToHaveURLAsync(new Regex("/profil$"));
        await Expect(Bouton(page, "Service Paie")).ToBeVisibleAsync();
        // The reload shows the chosen service persists beyond the page's memory.
        await page.ReloadAsync();
        await Expect(Bouton(page, "Service Paie")).ToBeVisibleAsync();
    }

    [Fact]
    public async Task UneErreurDuServeurFermeLeChoixDOrganisationEtDeService()
    {
        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        // Answers 500 for both lookups; the pattern matches "api/organisations/3" and
        // "api/services/5/utilisateur/2" and nothing after them.
        await page.RouteAsync(new Regex(@"api/(organisations/\d+|services/\d+/utilisateur/\d+)$"), r => r.FulfillAsync(new() { Status = 500 }));
        await Bouton(page, "Organisation Mairie de Valbourg").ClickAsync();
        await Expect(page.GetByText("Aucune autre organisation disponible")).ToBeVisibleAsync();
        await Bouton(page, "Service Ressources humaines").ClickAsync();
        await Expect(page.GetByText("Aucun autre service disponible")).ToBeVisibleAsync();
        // A server error must show the same empty-choice messages, with no generic error text.
        await Expect(page.GetByText("Une erreur est survenue", new() { Exact = false })).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task UneNotificationDUnAdministrateurSAfficheAuxMembres()
    {
        try
        {
            var admin = await application.Connecter("admin", "Admin@1234");
            await admin.GetByRole(AriaRole.Button, new() { Name = "créer une notification" }).ClickAsync();
            var dialogue = admin.Locator(".mud-dialog");
            // Submitting with no text is refused with an error.
            await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
            await Expect(admin.GetByText("Impossible d'envoyer la notification")).ToBeVisibleAsync();
            await dialogue.Locator("textarea").FillAsync("Réunion de service lundi à 9 h");
            await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
            await Expect(admin.GetByText("Notification envoyée avec succès")).ToBeVisibleAsync();

            // Another user sees the notification in a dialog at login and has no button to create
            // one.
            var membre = await application.Connecter("utilisateur", "Utilisateur@1");
            var avertissement = membre.Locator(".mud-dialog");
            await Expect(avertissement).ToContainTextAsync("Informations");
            await Expect(avertissement).ToContainTextAsync("Réunion de service lundi à 9 h");
            await Expect(membre.GetByRole(AriaRole.Button, new() { Name = "créer une notification" })).ToHaveCountAsync(0);
            await membre.ReloadAsync();
            await Expect(avertissement).ToContainTextAsync("Réunion de service lundi à 9 h");
            // After one second there must still be exactly one dialog, so a second copy opening
            // late would fail the test.
            await membre.WaitForTimeoutAsync(1000);
            await Expect(avertissement).ToHaveCountAsync(1);
        }
        finally
        {
            // Clears the notifications in the shared store, so later logins open with no dialog.
            Magasin.Notifications.Clear();
        }
    }

    [Fact]
    public async Task UnCheminSansPageEtLAdministrationPassentALaV4()
    {
        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        // An unknown path goes to V4 with its query kept and the user's name appended as
        // utilisateur.
        await page.GotoAsync("dossiers/42?onglet=2");
        await Expect(page).ToHaveURLAsync(new Regex("/v4/"));
        await Expect(page.Locator("#chemin")).ToHaveTextAsync("dossiers/42?onglet=2&utilisateur=utilisateur");

        var admin = await application.Connecter("admin", "Admin@1234");
        var tiroir = admin.Locator(".mud-drawer");
        await tiroir.HoverAsync();
        // The Administration V4 link passes the path "administration" and the user to V4 the same
        // way.
        await tiroir.GetByRole(AriaRole.Link, new() { Name = "Administration V4" }).ClickAsync();
        await Expect(admin).ToHaveURLAsync(new Regex("/v4/"));
        await Expect(admin.Locator("#chemin")).ToHaveTextAsync("administration?utilisateur=admin");
    }

    [Fact]
    public async Task UnePageRefuseeMeneAuProfil()
    {
        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        // A page this user may not open sends them to the profile page.
        await page.GotoAsync("administration/utilisateurs");
        await Expect(page).ToHaveURLAsync(new Regex("/profil$"));
    }
}

/// <summary>
/// Choix des thèmes (Factory).
/// </summary>
public class ThemesTests
{
    [Fact]
    public void ChaqueThemeProposeSeRetrouveParSonNom()
    {
        // Every theme the factory lists must be found again by its name.
        var themes = Factory.CreerInstances().ToList();
        Assert.Contains(themes, t => t.Nom == "sombre");
        // Lookup ignores case: each name in upper case resolves to the same theme.
        Assert.All(themes, t => Assert.Equal(t.Nom, Factory.CreerInstance(t.Nom.ToUpperInvariant()).Nom));
    }

    [Fact]
    public void UnNomInconnuDonneLeThemeParDefaut()
    {
        // Any unknown name falls back to the theme named "defaut".
        Assert.Equal("defaut", Factory.CreerInstance("inconnu").Nom);
    }

    [Fact]
    public void LeThemeSombrePorteSesCouleursDansLaPaletteClaire()
    {
        // MainLayout ne règle pas IsDarkMode : MudBlazor n'emploie que PaletteLight.
        var palette = Factory.CreerInstance("sombre").PaletteLight;
        // L is the colour's lightness from 0 to 1: the background stays below 0.2 and the main
        // text above 0.8.
        Assert.True(palette.Background.L < 0.2);
        Assert.True(palette.TextPrimary.L > 0.8);
    }
}
