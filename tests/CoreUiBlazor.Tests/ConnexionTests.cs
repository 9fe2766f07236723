/*
 * Drives the login page in a real browser through Playwright, against the server hosted by the
 * shared Application fixture. It covers the password form, the captcha, the kept session and
 * logout, keys and tickets in the URL, slug methods, forgotten password, the host information
 * message, the first-login redirect, return URLs, V4 tickets and reloads. Tests reach the server's
 * Magasin through its service provider to read or seed data, and every change goes through
 * Modifier under the store's lock. Any option or record a test changes is restored in a finally
 * block, because all tests of the class share one fixture and run against the same data.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;
using Serveur;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Les façons d'entrer que la page de connexion offre, jouées dans le navigateur contre le serveur de stand-in.
/// </summary>
public class ConnexionTests : IClassFixture<Application>
{
    /// <summary>
    /// One fixture instance is shared by every test in the class, as xUnit does for IClassFixture,
    /// so server data changed here is seen by the tests that follow.
    /// </summary>
    private readonly Application application;

    public ConnexionTests(Application application)
    {
        this.application = application;
    }

    /// <summary>
    /// Resolved from the running server's container on each access, so the tests read and change
    /// the same store whose data the pages show, which the assertions after each change rely on.
    /// </summary>
    private Magasin Magasin => application.Serveur.Services.GetRequiredService<Magasin>();

    /// <summary>Modifie les données du serveur sous son verrou.</summary>
    private async Task Modifier(Action<Magasin> modification)
    {
        // Waits on the store's lock before running the action, so the change does not interleave
        // with request handling that takes the same lock; the release sits in finally, so a
        // throwing action never leaves the lock held.
        await Magasin.Verrou.WaitAsync();
        try { modification(Magasin); } finally { Magasin.Verrou.Release(); }
    }

    /// <summary>
    /// First throws if no option has that key; the value is the raw string, so
    /// DefinirOption("Captcha", "true") and the matching "false" in finally are the exact texts the
    /// server reads.
    /// </summary>
    private Task DefinirOption(string cle, string valeur) => Modifier(m => m.Options.First(o => o.Cle == cle).Valeur = valeur);

    /// <summary>Clé d'API d'une connexion faite par l'API.</summary>
    private async Task<string> CleApi(string nom, string motDePasse)
    {
        // A throwaway client, disposed when the method returns, whose base address lets the
        // relative API path resolve under the application's URL.
        using var client = new HttpClient { BaseAddress = new Uri(application.Url) };
        var reponse = await client.PostAsJsonAsync("api/authentification/connexion", new { NomUtilisateur = nom, MotDePasse = motDePasse });
        // EnsureSuccessStatusCode throws on a non-success status, so a refused login fails the
        // test here instead of returning a missing key; the key is the string property "ApiKey" of
        // the JSON body.
        return JsonDocument.Parse(await reponse.EnsureSuccessStatusCode().Content.ReadAsStringAsync()).RootElement.GetProperty("ApiKey").GetString();
    }

    /// <summary>
    /// Exact = true keeps the locator to the button whose accessible name is exactly "Connexion",
    /// so other controls whose names only contain the word are not matched.
    /// </summary>
    private static ILocator BoutonConnexion(IPage page) => page.GetByRole(AriaRole.Button, new() { Name = "Connexion", Exact = true });

    /// <summary>
    /// Le clic de souris d'une personne sur l'élément, sans attendre qu'il soit actif : le temps d'y aller (500 ms, plus que
    /// les 300 ms après lesquelles le formulaire réévalue ses erreurs), puis le bouton pressé 100 ms.
    /// </summary>
    private static async Task ClicDeSouris(IPage page, ILocator element)
    {
        // The fixed wait runs before the box is measured, so the click lands where the button sits
        // after the form has re-rendered.
        await page.WaitForTimeoutAsync(500);
        var boite = await element.BoundingBoxAsync();
        // Clicks the centre of the box; for a box at X = 100 with Width = 80, the pointer goes to
        // 140. Mouse.ClickAsync skips Playwright's actionability checks, so a button that is still
        // disabled simply ignores the click.
        await page.Mouse.ClickAsync(boite.X + boite.Width / 2, boite.Y + boite.Height / 2, new() { Delay = 100 });
    }

    private static async Task Remplir(IPage page, string nom, string motDePasse)
    {
        // Fields are found by their ids; FillAsync replaces any previous content, so calling
        // Remplir again overwrites rather than appends.
        await page.Locator("#login").FillAsync(nom);
        await page.Locator("#password").FillAsync(motDePasse);
    }

    /// <summary>
    /// Empty form, wrong password, then correct password submitted with Enter: client validation,
    /// the server's refusal and the keyboard submission path, in that order, all on one page.
    /// </summary>
    [Fact]
    public async Task LeMotDePasseConnecteParLeBoutonOuEntreeEtRefuseLesErreurs()
    {
        var page = await application.NouvellePage();
        var envois = 0;
        // Registered before navigation so every request to the login endpoint is counted,
        // including any sent while the page loads.
        page.Request += (_, r) => { if (r.Url.EndsWith("api/authentification/connexion")) envois++; };
        await page.GotoAsync("");

        await BoutonConnexion(page).ClickAsync();
        await Assertions.Expect(page.GetByText("Ce champs est obligatoire").First).ToBeVisibleAsync();
        // The visible message alone could come after a round trip; a count of zero proves
        // client-side validation stopped the form before any POST.
        Assert.Equal(0, envois);

        await Remplir(page, "admin", "mauvais");
        await BoutonConnexion(page).ClickAsync();
        // Here the request does reach the server, and the refusal shows as a message on the form.
        await Assertions.Expect(page.GetByText("Problème lors de la connexion")).ToBeVisibleAsync();

        await page.Locator("#password").FillAsync("Admin@1234");
        // Enter in the password field submits the form without the button.
        await page.Locator("#password").PressAsync("Enter");
        // Première entrée du menu haut du module Parapheur donnée par le serveur.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
    }

    [Fact]
    public async Task LeCaptchaDemandeLeNombreEcritEnLettres()
    {
        // Turns the captcha on for every page of the server; the finally block turns it back off
        // so the login tests that follow see no captcha.
        await DefinirOption("Captcha", "true");
        try
        {
            var page = await application.NouvellePage();
            await page.GotoAsync("");
            // Each word sits at the index equal to its value, so IndexOf turns the displayed word
            // into its number.
            string[] nombres = ["zéro", "un", "deux", "trois", "quatre", "cinq", "six", "sept", "huit", "neuf", "dix"];
            var texte = await page.Locator(".dnt-captcha-texte").InnerTextAsync();
            var nombre = Array.IndexOf(nombres, texte.Trim());
            // IndexOf returns -1 for an unknown word, and the range also rejects "zéro", so the
            // test fails if the captcha shows anything outside 1 to 10.
            Assert.InRange(nombre, 1, 10);
            var saisie = page.GetByLabel("Saisissez le nombre affiché");

            // Le captcha a le focus au chargement : quitté vide, il signale sa saisie obligatoire ; le nombre saisi, le
            // bouton est actif sous le premier clic.
            await Assertions.Expect(saisie).ToBeFocusedAsync();
            await Remplir(page, "admin", "Admin@1234");
            // nombre % 10 + 1 always differs from nombre within 1 to 10: 3 gives 4 and 10 gives 1,
            // so this entry is wrong.
            await saisie.FillAsync((nombre % 10 + 1).ToString());
            // ClicDeSouris gives the form time to re-evaluate after the input, as a person's click
            // would, so the outcome reflects the validation of the value just typed.
            await ClicDeSouris(page, BoutonConnexion(page));
            await Assertions.Expect(page.GetByText("Le code sécurité est invalide")).ToBeVisibleAsync();

            // The right number, typed into the same field, now passes and the same human-paced
            // click logs in.
            await saisie.FillAsync(nombre.ToString());
            await ClicDeSouris(page, BoutonConnexion(page));
            await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
        }
        finally
        {
            await DefinirOption("Captcha", "false");
        }
    }

    /// <summary>Connexion de l'administrateur par le formulaire, « Conserver la session » coché.</summary>
    private async Task<IPage> ConnecterEnConservantLaSession()
    {
        var page = await application.NouvellePage();
        await page.GotoAsync("");
        await Remplir(page, "admin", "Admin@1234");
        // Clicking the label text toggles the associated checkbox.
        await page.GetByText("Conserver la session").ClickAsync();
        await BoutonConnexion(page).ClickAsync();
        // Waiting for the redirect makes sure the login has finished before callers read browser
        // storage.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
        return page;
    }

    [Fact]
    public async Task ConserverLaSessionReconnecteAUneNouvelleVisite()
    {
        var page = await ConnecterEnConservantLaSession();
        // The stored value comes back as a JSON string with its quotes, hence Trim('"') before
        // comparing it with the server's session keys.
        var cle = await page.EvaluateAsync<string>("localStorage.getItem('connexion')");
        Assert.Contains(cle.Trim('"'), Magasin.Sessions.Keys);

        // Nouvel onglet : stockage de session vide, la clé conservée connecte.
        var autre = await page.Context.NewPageAsync();
        // The new page belongs to the same browser context, so it shares localStorage and thus the
        // kept key.
        await autre.GotoAsync("");
        await Assertions.Expect(autre).ToHaveURLAsync(new Regex("/parapheur$"));
    }

    [Fact]
    public async Task SeDeconnecterDepuisLaBarreOublieLaConnexion()
    {
        var page = await ConnecterEnConservantLaSession();
        var deconnexion = page.GetByRole(AriaRole.Button, new() { Name = "Se déconnecter" });
        var dialogue = page.Locator(".mud-dialog");
        // Reads an entry through page script; getItem yields null for a missing key, which the
        // Null assertions after logout rely on.
        Task<string> Stocke(string stockage, string cle) => page.EvaluateAsync<string>($"{stockage}.getItem('{cle}')");

        await deconnexion.ClickAsync();
        await Assertions.Expect(dialogue.Locator(".mud-dialog-title")).ToHaveTextAsync("Déconnexion");
        await Assertions.Expect(dialogue).ToContainTextAsync("Confirmez vous la déconnexion ?");
        // Cancelling must close the dialog and leave the user on the page, with both stored
        // entries intact.
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Annuler" }).ClickAsync();
        await Assertions.Expect(dialogue).ToHaveCountAsync(0);
        Assert.EndsWith("/parapheur", page.Url);
        Assert.NotNull(await Stocke("sessionStorage", "authentification"));
        Assert.NotNull(await Stocke("localStorage", "connexion"));

        await deconnexion.ClickAsync();
        // Confirming clears both the session entry and the kept key, and returns to the login
        // form.
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
        Assert.Null(await Stocke("sessionStorage", "authentification"));
        Assert.Null(await Stocke("localStorage", "connexion"));
        // Ni un rechargement, ni un nouvel onglet sur une page protégée ne reconnectent.
        await page.ReloadAsync();
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
        var autre = await page.Context.NewPageAsync();
        // A protected path opened in a fresh tab must land on the login form rather than the page
        // itself.
        await autre.GotoAsync("profil");
        await Assertions.Expect(autre.Locator("#login")).ToBeVisibleAsync();
        Assert.DoesNotContain("/profil", new Uri(autre.Url).AbsolutePath);

        // After logging out, the form logs in normally again.
        await Remplir(page, "admin", "Admin@1234");
        await BoutonConnexion(page).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
    }

    [Fact]
    public async Task LaCleOuLeTicketDeLUrlConnectentSansFormulaire()
    {
        var page = await application.NouvellePage();
        // A key obtained through the API, passed as the token query parameter, logs in without the
        // form.
        await page.GotoAsync("?token=" + await CleApi("admin", "Admin@1234"));
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));

        string ticket = null;
        // The ticket is created inside the lock and captured through the closure; a fresh page
        // keeps the earlier login from explaining the result.
        await Modifier(m => ticket = m.NouveauTicket(m.TrouverUtilisateur("admin")));
        page = await application.NouvellePage();
        await page.GotoAsync($"?usr=admin&ticket={ticket}");
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
    }

    [Fact]
    public async Task LesMethodesDuSlugSAffichentEtConnectent()
    {
        var page = await application.NouvellePage();
        // The slug "demo" offers both an SSO link and the password form on the same page.
        await page.GotoAsync("connexion/demo");
        var bouton = page.GetByRole(AriaRole.Link, new() { Name = "Connexion SSO" });
        // Only the data-URI prefix is checked, proving the image is inlined as PNG data rather
        // than fetched by path.
        await Assertions.Expect(bouton.Locator("img")).ToHaveAttributeAsync("src", new System.Text.RegularExpressions.Regex("^data:image/png;base64,"));
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
        await bouton.ClickAsync();
        // Clicking the SSO link leads to a form asking only for a username, which then logs in.
        await page.GetByLabel("Nom d'utilisateur").FillAsync("admin");
        await page.GetByRole(AriaRole.Button, new() { Name = "Se connecter" }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));

        // Une seule méthode, sans mot de passe : elle est suivie d'office (la carte connecte « utilisateur »).
        page = await application.NouvellePage();
        await page.GotoAsync("connexion/sso");
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));

        page = await application.NouvellePage();
        // With invalid=1 the SSO attempt fails: the error is shown and the "Carte agent" link
        // stays on offer instead of being followed.
        await page.GotoAsync("connexion/sso?invalid=1");
        await Assertions.Expect(page.GetByText("La connexion SSO est impossible")).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByRole(AriaRole.Link, new() { Name = "Carte agent" })).ToBeVisibleAsync();
    }

    [Fact]
    public async Task LeMotDePasseOublieEnvoieUnCourrielAuBonCouple()
    {
        var page = await application.NouvellePage();
        await page.GotoAsync("");
        await page.GetByRole(AriaRole.Button, new() { Name = "Mot de passe oublié ?" }).ClickAsync();
        var dialogue = page.GetByRole(AriaRole.Dialog);
        // An unknown email paired with an existing username is refused, and the dialog stays open
        // for another try.
        await dialogue.GetByLabel("Adresse email").FillAsync("inconnu@valbourg.example");
        await dialogue.GetByLabel("Nom d'utilisateur").FillAsync("admin");
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        var erreur = page.GetByText("Problème lors de récupération de votre mot de passe", new() { Exact = false });
        await Assertions.Expect(erreur).ToBeVisibleAsync();
        await Assertions.Expect(dialogue).ToBeVisibleAsync();

        // Une coupure du réseau affiche le même message, une fois le précédent disparu.
        await Assertions.Expect(erreur).ToBeHiddenAsync();
        // Aborting every request to this route stands for a network failure; UnrouteAsync then
        // lifts it so the next submission reaches the server.
        await page.RouteAsync("**/Home/MotdePasseOublie", r => r.AbortAsync());
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(erreur).ToBeVisibleAsync();
        await Assertions.Expect(dialogue).ToBeVisibleAsync();
        await page.UnrouteAsync("**/Home/MotdePasseOublie");

        // The right email for that username closes the dialog, shows the sent state and leaves a
        // recorded mail for that address in the store.
        await dialogue.GetByLabel("Adresse email").FillAsync("marc.bernard@valbourg.example");
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(dialogue).ToBeHiddenAsync();
        await Assertions.Expect(page.GetByText("Envoyer")).ToBeVisibleAsync();
        Assert.Contains(Magasin.Courriels, c => c.Contains("marc.bernard@valbourg.example"));
    }

    [Fact]
    public async Task LeMessageDInformationSAfficheUneFoisDansSaPeriode()
    {
        // Le message de l'hôte « secondaire » (fréquence « une fois », période en cours).
        var page = await application.NouvellePage();
        await page.GotoAsync("?hote=secondaire");
        var dialogue = page.GetByRole(AriaRole.Dialog);
        await Assertions.Expect(dialogue.GetByText("Maintenance prévue samedi")).ToBeVisibleAsync();
        await dialogue.GetByRole(AriaRole.Button, new() { Name = "Valider" }).ClickAsync();
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();

        // After the message has been acknowledged once, a reload must not show it again.
        await page.ReloadAsync();
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
        await Assertions.Expect(dialogue).ToHaveCountAsync(0);

        // Host 2 is the one served for ?hote=secondaire; the end date is saved so the finally
        // block can put it back.
        var information = Magasin.Hotes.First(h => h.Identifiant == 2).Information;
        var fin = information.DateFin;
        // An end date of yesterday puts today outside the period, so a new visit shows no dialog.
        await Modifier(_ => information.DateFin = DateTime.Now.AddDays(-1));
        try
        {
            page = await application.NouvellePage();
            await page.GotoAsync("?hote=secondaire");
            await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
            await Assertions.Expect(page.GetByRole(AriaRole.Dialog)).ToHaveCountAsync(0);

            // Sans période activée, les dates enregistrées ne comptent pas.
            await Modifier(_ => information.ActiverDate = false);
            page = await application.NouvellePage();
            await page.GotoAsync("?hote=secondaire");
            await Assertions.Expect(page.GetByRole(AriaRole.Dialog).GetByText("Maintenance prévue samedi")).ToBeVisibleAsync();
        }
        finally
        {
            // Restores both the date and the flag together, since the test changed both.
            await Modifier(_ => { information.DateFin = fin; information.ActiverDate = true; });
        }
    }

    [Fact]
    public async Task LaPremiereConnexionMeneAuChangementDeMotDePasse()
    {
        // Enables the option and sets the user's connection count to 0, so this login counts as
        // the first.
        await DefinirOption("ChangerMotdePassePremiereConnexion", "true");
        await Modifier(m => m.TrouverUtilisateur("jdupont").NombreConnexions = 0);
        try
        {
            var page = await application.Connecter("jdupont", "Dupont@2024");
            // The ? is escaped and the pattern anchored, so only the profile page opened in
            // password-change mode matches.
            await Assertions.Expect(page).ToHaveURLAsync(new Regex(@"/profil\?mdp=true$"));
        }
        finally
        {
            await DefinirOption("ChangerMotdePassePremiereConnexion", "false");
        }
    }

    [Fact]
    public async Task UnePageProtegeeRevientApresLaConnexion()
    {
        var page = await application.NouvellePage();
        // L'adresse garde sa propre requête, à plusieurs paramètres.
        await page.GotoAsync("profil?onglet=2&vue=1");
        // The login page's address carries the requested path as returnUrl.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("returnUrl=profil"));
        await Remplir(page, "admin", "Admin@1234");
        await BoutonConnexion(page).ClickAsync();
        // After login the user returns to the full original address, with both query parameters
        // and their order kept.
        await Assertions.Expect(page).ToHaveURLAsync(new Regex(@"/profil\?onglet=2&vue=1$"));
    }

    [Fact]
    public async Task LaV4ConnecteParSonTicketEtAccueilleSesOrganisations()
    {
        // Une session V4 ouverte (page V4 visitée par admin) donne un ticket qui connecte.
        var page = await application.NouvellePage();
        // Visiting the V4 page as admin opens a V4 session; the root page then logs in from it
        // with no form.
        await page.GotoAsync("v4/accueil?utilisateur=admin");
        await page.GotoAsync("");
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));

        // Sans session V4, la page demande la déconnexion de la V4.
        page = await application.NouvellePage();
        // Starts the navigation and waits for the POST to the V4 logout endpoint; it fails on
        // timeout if the page never sends it.
        await page.RunAndWaitForRequestAsync(() => page.GotoAsync(""), r => r.Method == "POST" && r.Url.EndsWith("api/v4/deconnexion"));

        // Organisation en connexion V4 : l'utilisateur simple est envoyé à la page V4.
        using var client = new HttpClient { BaseAddress = new Uri(application.Url) };
        // Calls made with admin's API key, taken from a real login.
        client.DefaultRequestHeaders.Add("ApiKey", await CleApi("admin", "Admin@1234"));
        async Task DefinirType(string type) =>
            (await client.PostAsync("api/connexion/organisation/1/type/" + Uri.EscapeDataString(type), null)).EnsureSuccessStatusCode();
        await DefinirType("Gestion des connexions V4");
        try
        {
            page = await application.NouvellePage();
            await page.GotoAsync("");
            await Remplir(page, "utilisateur", "Utilisateur@1");
            await BoutonConnexion(page).ClickAsync();
            await Assertions.Expect(page).ToHaveURLAsync(new Regex("/v4/accueil"));
            await Assertions.Expect(page.Locator("#utilisateur")).ToHaveTextAsync("utilisateur");
        }
        finally
        {
            // Puts organisation 1 back on the V5 type, so later tests log in normally.
            await DefinirType("Gestion des connexions V5");
        }
    }

    [Fact]
    public async Task UnRechargementGardeLUtilisateurConnecte()
    {
        var page = await application.Connecter("admin", "Admin@1234");
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("/parapheur$"));
        await page.ReloadAsync();
        // The module text proves the page rendered after the reload, and the URL check shows the
        // user stayed on it.
        await Assertions.Expect(page.GetByText("Module Parapheur (stand-in)", new() { Exact = false })).ToBeVisibleAsync();
        Assert.EndsWith("/parapheur", page.Url);
    }
}
