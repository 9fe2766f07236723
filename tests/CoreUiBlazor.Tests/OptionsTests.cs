/*
 * Exercises, as super administrator in a browser, the application options page and the host
 * customisation page: saving, reloading and resetting options, then adding, renaming and deleting
 * hosts and editing their texts, images and information messages. Each change is checked on the
 * admin page and again on the login page of the affected host, opened in a separate page. Ouvrir
 * logs in and navigates, Ligne finds a table row by its first cell, Choisir picks a value from a
 * MudBlazor select, and OuvrirConnexionSecondaire opens the secondary host's login and closes its
 * message. Changes the page cannot undo are restored directly in the store inside finally blocks,
 * because the fixture is shared.
 */
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Options de l'application (/application/options) et personnalisation des hôtes (/application/personnalisationHote),
/// en super administrateur.
/// </summary>
public class OptionsTests(Application application) : IClassFixture<Application>
{
    /// <summary>Un PNG d'un pixel.</summary>
    private const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==";

    [Fact]
    public async Task LesOptionsDeLApplicationSontEnregistreesPuisReinitialisees()
    {
        // The page first shows the defaults: a free username format and a duration of 10.
        var page = await Ouvrir("application/options");
        await Assertions.Expect(Ligne(page, "Format du nom d'utilisateur utilisé dans l'application")).ToContainTextAsync("Libre");
        await Assertions.Expect(Ligne(page, "Durée (en unité de temps)").Locator("input")).ToHaveValueAsync("10");

        // Sets the captcha to "true" and the asynchronous attempt count to 7, then saves both
        // together.
        await Choisir(page, Ligne(page, "Captcha actif"), "true");
        await Ligne(page, "Nombre de tentative de connexion en asynchrone").Locator("input").FillAsync("7");
        await page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement des options réussi")).ToBeVisibleAsync();

        // After a reload both values persist, and a separate login page now shows the captcha, so
        // the saved option takes effect.
        await page.ReloadAsync();
        await Assertions.Expect(Ligne(page, "Captcha actif").Locator("input").First).ToHaveValueAsync("true");
        await Assertions.Expect(Ligne(page, "Nombre de tentative de connexion en asynchrone").Locator("input")).ToHaveValueAsync("7");
        var connexion = await application.NouvellePage();
        await connexion.GotoAsync("");
        await Assertions.Expect(connexion.Locator(".dnt-captcha-texte")).ToBeVisibleAsync();

        // Resetting asks for confirmation and brings back the defaults, false and 3, which also
        // turns the captcha off again for later tests.
        await page.GetByRole(AriaRole.Button, new() { Name = "Réinitialiser" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement des options réussi")).ToBeVisibleAsync();
        await Assertions.Expect(Ligne(page, "Captcha actif").Locator("input").First).ToHaveValueAsync("false");
        await Assertions.Expect(Ligne(page, "Nombre de tentative de connexion en asynchrone").Locator("input")).ToHaveValueAsync("3");
        await page.ReloadAsync();
        // The reload confirms the defaults were saved, including the trace level.
        await Assertions.Expect(Ligne(page, "Niveau de trace à renvoyer au serveur de log").Locator("input")).ToHaveValueAsync("Warning");
    }

    [Fact]
    public async Task UnHoteEstAjouteModifiePuisSupprime()
    {
        var page = await Ouvrir("application/personnalisationHote");
        // The URL field holds the query that selects the host on the login page.
        await AjouterHote(page, "Annexe", "hote=annexe");
        var dialogue = page.Locator(".mud-dialog");
        await Assertions.Expect(page.GetByText("Hôte enregistré")).ToBeVisibleAsync();

        // Host entries read "Name : url"; a new host's welcome text is "Bienvenue", while the
        // default host has a longer text.
        await ChoisirHote(page, "Annexe : hote=annexe");
        await Assertions.Expect(TexteBienvenue(page)).ToHaveValueAsync("Bienvenue");
        // The edit dialog opens with the host's current URL filled in.
        await page.GetByRole(AriaRole.Button, new() { Name = "Modifier" }).ClickAsync();
        await Assertions.Expect(dialogue.GetByLabel("Url")).ToHaveValueAsync("hote=annexe");
        await dialogue.GetByLabel("Nom").FillAsync("Annexe Nord");
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        // The renamed host stays selected under its new label.
        await Assertions.Expect(page.Locator(".select-hote input").First).ToHaveValueAsync("Annexe Nord : hote=annexe");

        // After confirmation the host is gone and the selection falls back to the default host
        // with its own texts.
        await page.GetByRole(AriaRole.Button, new() { Name = "Supprimer" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.GetByText("L'hôte Annexe Nord a bien été supprimé")).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator(".select-hote input").First).ToHaveValueAsync("Par défaut");
        await Assertions.Expect(TexteBienvenue(page)).ToHaveValueAsync("Bienvenue sur le portail");
        await page.Locator(".select-hote div.mud-select").First.ClickAsync();
        // Opening the select lists only the default host and the secondary host.
        await Assertions.Expect(page.Locator(".mud-popover-open .mud-list-item")).ToHaveTextAsync(["Par défaut", "Secondaire : hote=secondaire"]);

        // Le dernier hôte supprimé, un hôte par défaut le remplace comme au chargement.
        var magasin = application.Serveur.Services.GetRequiredService<Serveur.Magasin>();
        // Copies the list before it changes, so the finally block can refill it.
        var hotes = magasin.Hotes.ToList();
        try
        {
            // Leaves only the secondary host, so deleting it from the page removes the last host.
            magasin.Hotes.RemoveAll(h => h.Url != "hote=secondaire");
            await page.ReloadAsync();
            await Assertions.Expect(page.Locator(".select-hote input").First).ToHaveValueAsync("Secondaire : hote=secondaire");
            await page.GetByRole(AriaRole.Button, new() { Name = "Supprimer" }).ClickAsync();
            await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
            await Assertions.Expect(page.Locator(".select-hote input").First).ToHaveValueAsync("Par défaut");
            // The store now holds one host, the default one created in its place.
            Assert.Equal(["Par défaut"], magasin.Hotes.Select(h => h.Nom));
        }
        finally
        {
            // Refills the store's list with the saved hosts, replacing the generated default.
            magasin.Hotes.Clear();
            magasin.Hotes.AddRange(hotes);
        }
    }

    [Fact]
    public async Task LesTextesDUnHoteSontEnregistresPuisReinitialises()
    {
        var page = await Ouvrir("application/personnalisationHote");
        await ChoisirHote(page, "Secondaire : hote=secondaire");
        // A new welcome text for the secondary host, saved and then seen as the heading of that
        // host's login page.
        await TexteBienvenue(page).FillAsync("Bonjour à l'annexe");
        await page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement des textes réussi")).ToBeVisibleAsync();
        var connexion = await OuvrirConnexionSecondaire();
        await Assertions.Expect(connexion.GetByRole(AriaRole.Heading, new() { Name = "Bonjour à l'annexe" })).ToBeVisibleAsync();
        // La notification suivante ne se confond pas avec celle de l'enregistrement.
        await Assertions.Expect(page.GetByText("Enregistrement des textes réussi")).ToBeHiddenAsync();

        // Resetting needs confirmation and brings back "Bienvenue".
        await page.GetByRole(AriaRole.Button, new() { Name = "Réinitialiser" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement des textes réussi")).ToBeVisibleAsync();
        await Assertions.Expect(TexteBienvenue(page)).ToHaveValueAsync("Bienvenue");
        // Après un changement d'onglet, les textes réinitialisés restent affichés.
        await Onglet(page, "Images").ClickAsync();
        await Onglet(page, "Textes").ClickAsync();
        await Assertions.Expect(TexteBienvenue(page)).ToHaveValueAsync("Bienvenue");
        // Reuses the same login page, which GotoAsync loads again.
        await OuvrirConnexionSecondaire(connexion);
        // Exact = true, because "Bienvenue" is also part of longer welcome texts.
        await Assertions.Expect(connexion.GetByRole(AriaRole.Heading, new() { Name = "Bienvenue", Exact = true })).ToBeVisibleAsync();
    }

    [Fact]
    public async Task LImageDUnHoteEstEnvoyeePuisReinitialisee()
    {
        var page = await Ouvrir("application/personnalisationHote");
        await ChoisirHote(page, "Secondaire : hote=secondaire");
        await Onglet(page, "Images").ClickAsync();
        var ligne = Ligne(page, "Logo barre navigation");
        // The decoded bytes are uploaded through the row's file input; the preview then shows the
        // same bytes as a data URI.
        await ligne.Locator("input[type=file]").SetInputFilesAsync(new FilePayload { Name = "logo.png", MimeType = "image/png", Buffer = Convert.FromBase64String(Png) });
        await Assertions.Expect(ligne.Locator("img")).ToHaveAttributeAsync("src", "data:image/png;base64," + Png);
        var connexion = await OuvrirConnexionSecondaire();
        // The secondary host's login page shows the uploaded logo.
        await Assertions.Expect(connexion.Locator("img[alt='Logo beltaRia']")).ToHaveAttributeAsync("src", "data:image/png;base64," + Png);

        // Resetting the row's image brings back the default file path, on the admin page and on
        // the login page.
        await ligne.GetByRole(AriaRole.Button, new() { Name = "Réinitialiser" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(ligne.Locator("img")).ToHaveAttributeAsync("src", "/_images/logo/beltaria.png");
        await OuvrirConnexionSecondaire(connexion);
        await Assertions.Expect(connexion.Locator("img[alt='Logo beltaRia']")).ToHaveAttributeAsync("src", "/_images/logo/beltaria.png");
    }

    [Fact]
    public async Task LImageEnvoyeePourLHoteDeLAdresseSAfficheDansLeMenu()
    {
        // The admin page itself is opened for the secondary host, so its own menu uses that host's
        // images.
        var page = await Ouvrir("application/personnalisationHote?hote=secondaire");
        try
        {
            // Les images de l'hôte choisi sont chargées avant l'envoi (sinon leur rechargement remplace la ligne envoyée) :
            // le message d'information se charge après elles.
            await page.RunAndWaitForResponseAsync(() => ChoisirHote(page, "Secondaire : hote=secondaire"), new Regex(@"Options/Information\?idHote=2$"));
            await Onglet(page, "Images").ClickAsync();
            var ligne = Ligne(page, "Logo barre navigation minifié");
            // The upload goes to the minified logo, the image the collapsed menu shows.
            await ligne.Locator("input[type=file]").SetInputFilesAsync(new FilePayload { Name = "mini.png", MimeType = "image/png", Buffer = Convert.FromBase64String(Png) });
            await Assertions.Expect(ligne.Locator("img")).ToHaveAttributeAsync("src", "data:image/png;base64," + Png);
            // Le menu se redessine à l'entrée de la souris.
            await page.Locator(".mud-drawer").HoverAsync();
            await Assertions.Expect(page.Locator(".navmenu-logo img")).ToHaveAttributeAsync("src", "data:image/png;base64," + Png);
        }
        finally
        {
            // Removes the uploaded image straight from the store, since the test resets nothing
            // through the page.
            application.Serveur.Services.GetRequiredService<Serveur.Magasin>().Hotes.First(h => h.Url == "hote=secondaire").Images.Remove("navbar_mini.logo");
        }
    }

    [Fact]
    public async Task LesImagesDUnNouvelHoteSAffichentMemeSurUnReseauLent()
    {
        // A second one-pixel PNG, different from Png, so the two image slots can be told apart.
        const string Vert = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC";
        var page = await Ouvrir("application/personnalisationHote");
        // A fresh host, so its images exist only from the uploads below; the finally block removes
        // it.
        await AjouterHote(page, "Nord", "hote=nord");
        try
        {
            await ChoisirHote(page, "Nord : hote=nord");
            await Onglet(page, "Images").ClickAsync();
            // Uploads one image per slot, each checked in its preview before the next.
            foreach (var (libelle, png) in new[] { ("Image d'accueil", Vert), ("Logo barre navigation", Png) })
            {
                var ligne = Ligne(page, libelle);
                await ligne.Locator("input[type=file]").SetInputFilesAsync(new FilePayload { Name = "image.png", MimeType = "image/png", Buffer = Convert.FromBase64String(png) });
                await Assertions.Expect(ligne.Locator("img")).ToHaveAttributeAsync("src", "data:image/png;base64," + png);
            }

            // Réseau lent : la mise en page principale, démarrée sur la page de connexion aussi, recharge les images tant que
            // les textes ne sont pas arrivés ; la page de connexion s'affiche pendant ce second chargement.
            var connexion = await application.NouvellePage();
            // Delays each matching request by one second before letting it through; the pattern
            // covers the texts file, text requests and image requests.
            await connexion.RouteAsync(new Regex(@"(textes\.json|Options/Textes\?|Options/Image\?)"), async r => { await Task.Delay(1000); await r.ContinueAsync(); });
            await connexion.GotoAsync("?hote=nord");
            // Both images must show despite the delay, with the data URIs matching the uploads.
            await Assertions.Expect(connexion.Locator("img[alt='Image principale']")).ToHaveAttributeAsync("src", "data:image/png;base64," + Vert);
            await Assertions.Expect(connexion.Locator("img[alt='Logo beltaRia']")).ToHaveAttributeAsync("src", "data:image/png;base64," + Png);
        }
        finally
        {
            // Removes the added host from the store.
            application.Serveur.Services.GetRequiredService<Serveur.Magasin>().Hotes.RemoveAll(h => h.Url == "hote=nord");
        }
    }

    [Fact]
    public async Task LeMessageDInformationDUnHoteEstEnregistrePuisReinitialise()
    {
        var page = await Ouvrir("application/personnalisationHote");
        await Onglet(page, "Informations").ClickAsync();
        // L'onglet ouvert suit le changement d'hôte : la période amorcée de l'hôte « Secondaire » s'affiche.
        await ChoisirHote(page, "Secondaire : hote=secondaire");
        // The seeded period is displayed as text once the host is chosen.
        await Assertions.Expect(page.GetByText("du 01/01/2024 au 31/12/2099")).ToBeVisibleAsync();
        // Une date effacée dans le sélecteur modifiable est refusée à l'enregistrement.
        var dates = page.Locator(".date-range-informations input");
        await dates.First.FillAsync("");
        // Tab leaves the field, so the cleared value is taken before saving.
        await dates.First.PressAsync("Tab");
        await page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement du message d'information impossible : dates incomplètes")).ToBeVisibleAsync();

        await page.Locator("textarea.e-content").FillAsync("<p>Fermeture exceptionnelle lundi</p>");
        await page.GetByText("Une fois").ClickAsync();
        // Jour(-1) is yesterday and Jour(1) tomorrow, in the day/month/year format the inputs
        // expect, so the period contains today.
        string Jour(int jours) => DateTime.Today.AddDays(jours).ToString("dd/MM/yyyy");
        await dates.First.FillAsync(Jour(-1));
        await dates.Last.FillAsync(Jour(1));
        await dates.Last.PressAsync("Tab");
        await page.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement du message d'information réussi")).ToBeVisibleAsync();
        await page.ReloadAsync();
        await ChoisirHote(page, "Secondaire : hote=secondaire");
        await Onglet(page, "Informations").ClickAsync();
        // After a reload and choosing the host again, the summary shows the saved frequency and
        // period.
        await Assertions.Expect(page.GetByText($"visible à chaque fois, du {Jour(-1)} au {Jour(1)}.")).ToBeVisibleAsync();

        // « Toujours » : le message revient à chaque visite.
        var connexion = await application.NouvellePage();
        // Two visits in a row must each show the message, proving it is not hidden after the first
        // acknowledgement.
        for (var i = 0; i < 2; i++)
        {
            await connexion.GotoAsync("?hote=secondaire");
            var message = connexion.Locator(".mud-dialog");
            await Assertions.Expect(message).ToContainTextAsync("Fermeture exceptionnelle lundi");
            await message.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        }

        // Resetting empties the message, and a reloaded login page shows no dialog.
        await page.GetByRole(AriaRole.Button, new() { Name = "Réinitialiser" }).ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.GetByText("Enregistrement du message d'information réussi")).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator("textarea.e-content")).ToHaveValueAsync("");
        await connexion.ReloadAsync();
        await Assertions.Expect(connexion.Locator("#login")).ToBeVisibleAsync();
        await Assertions.Expect(connexion.Locator(".mud-dialog")).ToHaveCountAsync(0);
    }

    /// <summary>Se connecte en super administrateur et ouvre la page.</summary>
    private async Task<IPage> Ouvrir(string chemin)
    {
        // All pages here need super administrator rights.
        var page = await application.Connecter("superadmin", "Super@dmin1");
        await page.GotoAsync(chemin);
        return page;
    }

    /// <summary>Ajoute un hôte par la boîte du bouton « Ajouter ».</summary>
    private static async Task AjouterHote(IPage page, string nom, string url)
    {
        await page.GetByRole(AriaRole.Button, new() { Name = "Ajouter" }).ClickAsync();
        var dialogue = page.Locator(".mud-dialog");
        await dialogue.GetByLabel("Nom").FillAsync(nom);
        await dialogue.GetByLabel("Url").FillAsync(url);
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Enregistrer" }).ClickAsync();
    }

    /// <summary>
    /// Ouvre la page de connexion de l'hôte « Secondaire » et ferme son message d'information (amorcé) s'il s'affiche.
    /// </summary>
    private async Task<IPage> OuvrirConnexionSecondaire(IPage page = null)
    {
        // Opens a new page only when none is given, so a test can reload an existing login page.
        page ??= await application.NouvellePage();
        await page.GotoAsync("?hote=secondaire");
        var message = page.Locator(".mud-dialog");
        // Or waits until either the form or the message is visible, whichever shows first.
        await Assertions.Expect(page.Locator("#login").Or(message)).ToBeVisibleAsync();
        // IsVisibleAsync checks once without waiting; the message is closed only when it is
        // already showing.
        if (await message.IsVisibleAsync()) await message.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        return page;
    }

    /// <summary>La ligne de tableau dont la première cellule porte ce libellé.</summary>
    private static ILocator Ligne(IPage page, string libelle)
        => page.Locator("tr", new() { Has = page.Locator("td").First.GetByText(libelle, new() { Exact = true }) });

    /// <summary>
    /// HasText matches tabs whose title contains the text, not only equal titles.
    /// </summary>
    private static ILocator Onglet(IPage page, string titre) => page.Locator(".mud-tab", new() { HasText = titre });

    /// <summary>
    /// The welcome text's input, found by its row label "bienvenue".
    /// </summary>
    private static ILocator TexteBienvenue(IPage page) => Ligne(page, "bienvenue").Locator("input");

    /// <summary>Ouvre une liste de choix et prend la valeur.</summary>
    private static async Task Choisir(IPage page, ILocator conteneur, string valeur)
    {
        // Opens the first select inside the container, then picks from the popover that is open.
        await conteneur.Locator("div.mud-select").First.ClickAsync();
        // First keeps the click strict when several entries contain the value.
        await page.Locator(".mud-popover-open .mud-list-item", new() { HasText = valeur }).First.ClickAsync();
    }

    /// <summary>
    /// The host select lives under the .select-hote container.
    /// </summary>
    private static Task ChoisirHote(IPage page, string hote) => Choisir(page, page.Locator(".select-hote"), hote);
}
