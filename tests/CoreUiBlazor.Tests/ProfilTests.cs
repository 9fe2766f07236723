/*
 * Exercises the profile page and its tabs in a browser: profile fields, password change, avatar,
 * certificates, theme, navigation mode, API key, notifications, device info and the module tab. It
 * also covers the virtual printer setup page and unit-tests the password rules of CreerMotDePasse.
 * Tests read and seed the server's Magasin directly. Modifier changes the store only while holding
 * its Verrou semaphore, and Attendre polls the store for saves the page does not wait for. The
 * Application fixture and its data are shared by every test in the class, so tests that change a
 * password, a notification choice or a message type restore it in a finally block.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using CoreUiBlazor.Composants.Profil;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;
using MudBlazor;
using Serveur;
using static Microsoft.Playwright.Assertions;
using Resources = CoreUiBlazor.Shared.Resources;

namespace CoreUiBlazor.Tests;

/// <summary>
/// La page du profil (ses onglets, le mot de passe, l'avatar) et la page de l'imprimante virtuelle, jouées dans le
/// navigateur contre le serveur de stand-in ; puis les règles du nouveau mot de passe.
/// </summary>
public class ProfilTests(Application application) : IClassFixture<Application>
{
    /// <summary>
    /// Resolved on every access from the running server's services, so each assertion sees the
    /// server's data at that moment.
    /// </summary>
    private Magasin Magasin => application.Serveur.Services.GetRequiredService<Magasin>();

    /// <summary>Modifie les données du serveur sous son verrou.</summary>
    private async Task Modifier(Action<Magasin> modification)
    {
        await Magasin.Verrou.WaitAsync();
        // Release is in finally so that a throwing modification never leaves the semaphore held,
        // which would block every later Modifier call.
        try { modification(Magasin); } finally { Magasin.Verrou.Release(); }
    }

    /// <summary>Attend que les données du serveur vérifient la condition (enregistrements non attendus par le client).</summary>
    private async Task Attendre(Func<Magasin, bool> condition)
    {
        // The loop polls at most 100 times, 100 ms apart, so it waits about ten seconds. The
        // assertion evaluates the condition once more, so a timeout fails here instead of passing
        // silently.
        for (var i = 0; i < 100 && !condition(Magasin); i++) await Task.Delay(100);
        Assert.True(condition(Magasin));
    }

    /// <summary>Se connecte, ouvre le profil et, s'il est donné, l'onglet nommé.</summary>
    private async Task<IPage> Profil(string nom, string motDePasse, string onglet = null)
    {
        var page = await application.Connecter(nom, motDePasse);
        await page.GotoAsync("profil");
        // With no tab named, the page stays on the profile's default tab.
        if (onglet != null) await Onglet(page, onglet).ClickAsync();
        return page;
    }

    private static ILocator Onglet(IPage page, string nom) => page.Locator(".profil-tab-panel", new() { HasTextString = nom });

    /// <summary>
    /// Matches an input carrying the id itself or an input inside an element carrying it. For
    /// example, Champ(page, "x") becomes "input#x, #x input", which covers components that put the
    /// id on their wrapper.
    /// </summary>
    private static ILocator Champ(IPage page, string id) => page.Locator($"input#{id}, #{id} input");

    /// <summary>
    /// Exact naming keeps a button name from matching a longer button name that contains it.
    /// </summary>
    private static ILocator Bouton(IPage page, string nom) => page.GetByRole(AriaRole.Button, new() { Name = nom, Exact = true });

    [Fact]
    public async Task MonProfilEnregistreLesChampsEtRefuseUnNomVide()
    {
        var page = await Profil("jdupont", "Dupont@2024");
        await Expect(Champ(page, "monprofil-input-nom")).ToHaveValueAsync("Dupont");
        await Expect(Champ(page, "monprofil-input-email")).ToHaveValueAsync("jean.dupont@valbourg.example");

        await Champ(page, "monprofil-input-nom").FillAsync("");
        // Leaving the field triggers validation, which makes the required message appear.
        await Champ(page, "monprofil-input-nom").BlurAsync();
        await Expect(page.GetByText(Resources.SaisieObligatoire)).ToBeVisibleAsync();
        await Expect(Bouton(page, Resources.Sauvegarder)).ToBeDisabledAsync();
        // The save button is disabled, so the server must still hold the original name.
        Assert.Equal("Dupont", Magasin.TrouverUtilisateur("jdupont").Nom);

        await Champ(page, "monprofil-input-nom").FillAsync("Durand");
        await Champ(page, "monprofil-input-prenom").FillAsync("Jeanne");
        await Champ(page, "monprofil-input-telmob").FillAsync("06 11 22 33 44");
        await Champ(page, "monprofil-input-telfixe").FillAsync("01 44 33 22 11");
        await Champ(page, "monprofil-input-email").FillAsync("jeanne.durand@valbourg.example");
        await Bouton(page, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText(Resources.SuccesSauvegarde)).ToBeVisibleAsync();

        // Reloading proves the fields are read back from the server, and the store is then checked
        // field by field.
        await page.ReloadAsync();
        await Expect(Champ(page, "monprofil-input-nom")).ToHaveValueAsync("Durand");
        await Expect(Champ(page, "monprofil-input-telfixe")).ToHaveValueAsync("01 44 33 22 11");
        var u = Magasin.TrouverUtilisateur("jdupont");
        // Comparing tuples checks all five stored fields in one assertion and reports every field
        // on failure.
        Assert.Equal(("Durand", "Jeanne", "06 11 22 33 44", "01 44 33 22 11", "jeanne.durand@valbourg.example"),
            (u.Nom, u.Prenom, u.TelephoneMobile, u.TelephoneFixe, u.Email));
    }

    [Fact]
    public async Task UnAvatarRogneRemplaceLAvatarPuisLeDefautRevient()
    {
        var page = await Profil("admin", "Admin@1234");
        // Une image PNG dessinée par le navigateur.
        var png = Convert.FromBase64String(await page.EvaluateAsync<string>(
            "(() => { const c = document.createElement('canvas'); c.width = 120; c.height = 80; const g = c.getContext('2d');"
            + " g.fillStyle = '#e53935'; g.fillRect(0, 0, 120, 80); return c.toDataURL('image/png').split(',')[1]; })()"));
        // The file is given as an in-memory buffer, so no file is written to disk.
        await page.Locator("input[type=file]").SetInputFilesAsync(new FilePayload { Name = "avatar.png", MimeType = "image/png", Buffer = png });

        var dialogue = page.Locator(".mud-dialog");
        // Choosing a file opens a cropping dialog, and validating it is required before the avatar
        // can be saved.
        await Expect(dialogue.Locator(".cropper-container")).ToBeVisibleAsync();
        await dialogue.GetByRole(AriaRole.Button, new() { Name = Resources.Valider }).ClickAsync();
        await Expect(dialogue).ToHaveCountAsync(0);
        await Bouton(page, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText(Resources.SuccesModificationAvatar)).ToBeVisibleAsync();
        await Expect(page.GetByText(Resources.SuccesSauvegarde)).ToBeVisibleAsync();
        var avatar = Magasin.TrouverUtilisateur("admin").Avatar;
        // A PNG was uploaded but the store holds image/jpeg, so the cropped image is saved in a
        // different format from the upload.
        Assert.Equal("image/jpeg", avatar?.Type);
        // The image URL gains a "?v=1" suffix once a custom avatar is saved, and loses it again
        // after the reset below.
        await Expect(page.Locator(".person-card img")).ToHaveAttributeAsync("src", new Regex("Avatar/Image/2\\?v=1$"));

        await Bouton(page, Resources.Reinitialiser).ClickAsync();
        await Bouton(page, Resources.Sauvegarder).ClickAsync();
        await Expect(page.Locator(".person-card img")).ToHaveAttributeAsync("src", new Regex("Avatar/Image/2$"));
        // Reset followed by save leaves the user with no stored avatar.
        Assert.Null(Magasin.TrouverUtilisateur("admin").Avatar);
    }

    [Fact]
    public async Task LeMotDePasseSeChangeApresSesControles()
    {
        try
        {
            var page = await Profil("jdupont", "Dupont@2024");
            await Bouton(page, "Modifier le mot de passe").ClickAsync();
            var dialogue = page.Locator(".mud-dialog");
            await Expect(dialogue).ToContainTextAsync(Resources.TitreModifierMotdePasse);
            await dialogue.GetByRole(AriaRole.Button, new() { Name = Resources.Annuler }).ClickAsync();
            await Expect(dialogue).ToHaveCountAsync(0);

            // Obligatoire : pas de bouton Annuler.
            await page.GotoAsync("profil?mdp=true");
            await Expect(dialogue).ToContainTextAsync(Resources.TitreModifierMotdePasse);
            await Expect(dialogue.GetByRole(AriaRole.Button, new() { Name = Resources.Annuler })).ToHaveCountAsync(0);
            var champs = dialogue.Locator("input");
            // Fills old password, new password and confirmation in that order, then saves. Last
            // picks the latest match when the same message text appears more than once on the
            // page.
            async Task Essayer(string ancien, string nouveau, string ressaisie, string message)
            {
                await champs.Nth(0).FillAsync(ancien);
                await champs.Nth(1).FillAsync(nouveau);
                await champs.Nth(2).FillAsync(ressaisie);
                await dialogue.GetByRole(AriaRole.Button, new() { Name = Resources.Sauvegarder }).ClickAsync();
                await Expect(page.GetByText(message, new() { Exact = true }).Last).ToBeVisibleAsync();
            }
            // Reusing the old password, mismatched new entries and a wrong old password must each
            // be refused with their own message. The store check afterwards proves none of them
            // changed the password.
            await Essayer("Dupont@2024", "Dupont@2024", "Dupont@2024", Resources.ErreurNouveauMotDePasse);
            await Essayer("Dupont@2024", "nouveau2025x", "nouveau2025y", Resources.ErreurNouveauEtRessaisieMotDePasse);
            await Essayer("mauvais", "nouveau2025x", "nouveau2025x", Resources.ErreurModificationMotDePasse);
            Assert.Equal("Dupont@2024", Magasin.TrouverUtilisateur("jdupont").MotDePasse);
            await Essayer("Dupont@2024", "nouveau2025x", "nouveau2025x", Resources.SuccesModificationMotDePasse);
            await Expect(dialogue).ToHaveCountAsync(0);

            // A fresh login with the new password lands on /parapheur, which proves the server
            // accepted it.
            var suivante = await application.Connecter("jdupont", "nouveau2025x");
            await Expect(suivante).ToHaveURLAsync(new Regex("/parapheur$"));
        }
        finally
        {
            // The seeded password is written back directly in the store, so later tests can still
            // sign in with it.
            await Modifier(m => m.TrouverUtilisateur("jdupont").MotDePasse = "Dupont@2024");
        }
    }

    [Fact]
    public async Task LesCertificatsDuServeurSeListentSAjoutentEtSeRetirent()
    {
        // The certificate is seeded before the page opens, so the list must show data the page
        // read from the server.
        await Modifier(m => m.TrouverUtilisateur("superadmin").Certificats.Add(new Certificat
            { Identifiant = 90, Sujet = "CN=Ancien certificat", Emetteur = "CN=Autorité", DateExpiration = "31/12/2030" }));
        var page = await Profil("superadmin", "Super@dmin1", "Certificats");
        await Expect(page.GetByRole(AriaRole.Cell, new() { Name = "CN=Ancien certificat", Exact = true })).ToBeVisibleAsync();

        // Generates a 2048-bit RSA key and a self-signed certificate valid for one year. It is
        // uploaded in DER form as a .cer file.
        using var cle = RSA.Create(2048);
        var demande = new CertificateRequest("CN=Certificat du profil", cle, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificat = demande.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddYears(1));
        await page.Locator("input[type=file]").SetInputFilesAsync(new FilePayload
            { Name = "profil.cer", MimeType = "application/pkix-cert", Buffer = certificat.Export(X509ContentType.Cert) });
        // First is needed because issuer and subject are the same in a self-signed certificate, so
        // the subject text fills two cells.
        await Expect(page.GetByRole(AriaRole.Cell, new() { Name = "CN=Certificat du profil", Exact = true }).First).ToBeVisibleAsync();

        // Each remove button's accessible name is "Retirer " followed by the certificate subject.
        await page.GetByRole(AriaRole.Button, new() { Name = "Retirer CN=Ancien certificat" }).ClickAsync();
        await Expect(page.GetByRole(AriaRole.Cell, new() { Name = "CN=Ancien certificat", Exact = true })).ToHaveCountAsync(0);
        // Afterwards the store must hold only the uploaded certificate.
        Assert.Equal(["CN=Certificat du profil"], Magasin.TrouverUtilisateur("superadmin").Certificats.Select(c => c.Sujet));
    }

    [Fact]
    public async Task LeThemeChoisiSAppliqueEtResteApresUneNouvelleConnexion()
    {
        // The computed body background colour expected while the dark theme is active.
        const string fondSombre = "rgb(18, 18, 18)";
        var page = await Profil("superadmin", "Super@dmin1", "Thèmes");
        await page.Locator("div:has(> span:text-is('Sombre')) > .flex-container").ClickAsync();
        await Expect(page.Locator("body")).ToHaveCSSAsync("background-color", fondSombre);
        // The theme choice is saved without the page waiting for it, so the store is polled until
        // the theme option holds "sombre".
        await Attendre(m => m.TrouverUtilisateur("superadmin").Options.Any(o => o.Cle == "theme" && o.Valeur == "sombre"));

        // A new login in another page must pick the theme up from the stored options.
        var suivante = await application.Connecter("superadmin", "Super@dmin1");
        await Expect(suivante.Locator("body")).ToHaveCSSAsync("background-color", fondSombre);
    }

    [Fact]
    public async Task LeTypeDeMessageChoisiEstGarde()
    {
        var page = await Profil("admin", "Admin@1234", "Options de navigation");
        await page.Locator(".mud-select").First.ClickAsync();
        await page.Locator(".mud-popover-open .mud-list-item", new() { HasTextString = "Test" }).ClickAsync();
        await Expect(page.GetByText("Le mode de navigation a bien été modifié")).ToBeVisibleAsync();
        // Choosing "Test" stores TypeMessage 2. Another test restores 1 afterwards, which is the
        // seeded value.
        Assert.Equal(2, Magasin.TrouverUtilisateur("admin").TypeMessage);

        var suivante = await Profil("admin", "Admin@1234", "Options de navigation");
        await Expect(suivante.Locator(".mud-select").First).ToContainTextAsync("Test");
    }

    [Fact]
    public async Task LaCleApiSAfficheSeRegenereEtSeCopie()
    {
        var page = await Profil("utilisateur", "Utilisateur@1", "API");
        // Both clipboard permissions are needed for the copy button and for readText below.
        await page.Context.GrantPermissionsAsync(["clipboard-read", "clipboard-write"]);
        var champ = page.Locator("input#password");
        // The key must be 32 lowercase hexadecimal characters.
        await Expect(champ).ToHaveValueAsync(new Regex("^[0-9a-f]{32}$"));
        var ancienne = await champ.InputValueAsync();
        Assert.Equal(Magasin.TrouverUtilisateur("utilisateur").JetonApi, ancienne);

        await page.GetByRole(AriaRole.Button, new() { Name = Resources.GenererJeton }).ClickAsync();
        await page.Locator(".mud-dialog").GetByRole(AriaRole.Button, new() { Name = Resources.OuiGenerer }).ClickAsync();
        await Expect(page.GetByText(Resources.NouveauJetonGenere)).ToBeVisibleAsync();
        // The negated assertion retries until the field shows a value different from the old key.
        await Expect(champ).Not.ToHaveValueAsync(ancienne);
        var nouvelle = await champ.InputValueAsync();
        Assert.Equal(Magasin.TrouverUtilisateur("utilisateur").JetonApi, nouvelle);

        await page.GetByRole(AriaRole.Button, new() { Name = Resources.CopierJeton }).ClickAsync();
        await Expect(page.GetByText(Resources.JetonCopie)).ToBeVisibleAsync();
        Assert.Equal(nouvelle, await page.EvaluateAsync<string>("navigator.clipboard.readText()"));

        // Opening the root with ?token= signs in with an API key. The old key must leave the login
        // form showing, while the new key must reach /parapheur.
        var refusee = await application.NouvellePage();
        await refusee.GotoAsync("?token=" + ancienne);
        await Expect(refusee.Locator("#login")).ToBeVisibleAsync();
        var acceptee = await application.NouvellePage();
        await acceptee.GotoAsync("?token=" + nouvelle);
        await Expect(acceptee).ToHaveURLAsync(new Regex("/parapheur$"));
        // The refused page's URL is checked last, after the accepted page has finished
        // redirecting, so any redirect on the refused page has had at least that long to happen.
        Assert.DoesNotContain("parapheur", refusee.Url);
    }

    [Fact]
    public async Task LeRefusDesNotificationsEstGardeEtSupprimeLAvertissement()
    {
        try
        {
            var page = await Profil("utilisateur", "Utilisateur@1", "Notifications");
            var interrupteur = page.Locator(".mud-switch input");
            await Expect(interrupteur).ToBeCheckedAsync();
            // Clicking the label toggles the switch and triggers a save that the page does not
            // wait for.
            await page.GetByText(Resources.RecevoirNotificationsLabel).ClickAsync();
            await Attendre(m => !m.TrouverUtilisateur("utilisateur").Notification);
            await page.ReloadAsync();
            await Onglet(page, "Notifications").ClickAsync();
            await Expect(interrupteur).Not.ToBeCheckedAsync();

            // A notification is added for organisation 1. With notifications refused, the next
            // login must show no dialog. The fixed one-second wait is needed because Playwright
            // cannot await something that never appears.
            await Modifier(m => m.Notifications.Add(new Notification { IdOrganisation = 1, Libelle = "Réunion annulée", DateHeure = DateTime.Now }));
            var suivante = await application.Connecter("utilisateur", "Utilisateur@1");
            await Expect(suivante.GetByRole(AriaRole.Heading, new() { Name = "Parapheur" })).ToBeVisibleAsync();
            await suivante.WaitForTimeoutAsync(1000);
            await Expect(suivante.Locator(".mud-dialog")).ToHaveCountAsync(0);
        }
        finally
        {
            // Clears the added notifications and turns the user's notifications back on, so later
            // tests see the seeded state.
            await Modifier(m => { m.Notifications.Clear(); m.TrouverUtilisateur("utilisateur").Notification = true; });
        }
    }

    [Fact]
    public async Task LOngletDesNotificationsQuitteNeRelitPlusLeChoix()
    {
        try
        {
            var page = await Profil("jdupont", "Dupont@2024");
            // The click is paired with waiting for the notifications response, so the tab has
            // really loaded its choice before it is left.
            await page.RunAndWaitForResponseAsync(() => Onglet(page, "Notifications").ClickAsync(), "**/api/utilisateur/notifications");
            await page.WaitForTimeoutAsync(500);
            await Onglet(page, "Options de navigation").ClickAsync();
            var lectures = 0;
            // The handler is attached only after leaving the tab, so it counts only reads
            // triggered by the mode change.
            page.Request += (_, requete) => { if (requete.Url.Contains("api/utilisateur/notifications")) lectures++; };
            // Le changement de mode change l'état de l'authentification.
            await page.Locator(".mud-select").First.ClickAsync();
            await page.Locator(".mud-popover-open .mud-list-item", new() { HasTextString = "Test" }).ClickAsync();
            await Expect(page.GetByText("Le mode de navigation a bien été modifié")).ToBeVisibleAsync();
            await page.WaitForTimeoutAsync(1000);
            // Zero reads means the notifications tab, once left, no longer reloads the choice when
            // authentication state changes.
            Assert.Equal(0, lectures);
        }
        finally
        {
            // Restores message type 1 for the account whose mode was changed above.
            await Modifier(m => m.TrouverUtilisateur("jdupont").TypeMessage = 1);
        }
    }

    [Fact]
    public async Task DeviceInfoMontreLeNavigateurEtLeSysteme()
    {
        var page = await Profil("utilisateur", "Utilisateur@1", "Device Info");
        // Takes the major version from the user agent; for example, "Chrome/120.0..." gives "120",
        // so the browser row must read "Chrome 120.".
        var version = Regex.Match(await page.EvaluateAsync<string>("navigator.userAgent"), @"Chrome/(\d+)").Groups[1].Value;
        // Finds the table row whose header contains the label and returns its value cell.
        ILocator Ligne(string libelle) => page.Locator("tr", new() { Has = page.Locator("th", new() { HasTextString = libelle }) }).Locator("td");
        await Expect(Ligne("Navigateur")).ToHaveTextAsync(new Regex($"Chrome {version}\\."));
        await Expect(Ligne("Système")).ToContainTextAsync("Linux");
        await Expect(Ligne("Architecture")).ToHaveTextAsync(new Regex("x86|arm", RegexOptions.IgnoreCase));
    }

    [Fact]
    public async Task LOngletDuModuleSuitLesOngletsDuProfil()
    {
        var page = await Profil("utilisateur", "Utilisateur@1");
        // The module tab must come after the seven profile tabs, in exactly this order.
        await Expect(page.Locator(".profil-tab-panel")).ToHaveTextAsync(
            ["Mon profil", "Certificats", "Thèmes", "Options de navigation", "API", "Notifications", "Device Info", "Parapheur"]);
        await Onglet(page, "Parapheur").ClickAsync();
        await Expect(page.GetByText("Options du module Parapheur (stand-in).")).ToBeVisibleAsync();
    }

    [Fact]
    public async Task LImprimanteVirtuelleRattacheLUtilisateurAUneDemandeConnue()
    {
        // The request id must already exist in the store's DemandesImprimante, because the
        // assertion below reads that entry.
        const string demande = "6f1c2a9e-3b7d-4e58-9a21-0c4d8e7f5b13";
        var page = await application.Connecter("utilisateur", "Utilisateur@1");
        await page.GotoAsync("configuration-imprimante-virtuelle/" + demande);
        await Expect(page.GetByText("Votre imprimante virtuelle a été configurée", new() { Exact = false })).ToBeVisibleAsync();
        // Configuring the printer links the request to the signed-in user, whose id is 3.
        Assert.Equal(3, Magasin.DemandesImprimante[demande]?.IdUtilisateur);

        // A random id matches no known request, so the page must show the failure message.
        await page.GotoAsync("configuration-imprimante-virtuelle/" + Guid.NewGuid());
        await Expect(page.GetByText("Echec dans la configuration automatique", new() { Exact = false })).ToBeVisibleAsync();
    }

    [Fact]
    public void LaForceDuNouveauMotDePasseSeColoreParPaliers()
    {
        // "abc" is coloured Error. "abcdefgh1" scores 2 and is Warning. "Abcdefgh1234!" scores 5
        // and is Success.
        var creer = new CreerMotDePasse { NouveauMotDePasse = "abc" };
        Assert.Equal(Color.Error, creer.ForceCouleur);
        creer.NouveauMotDePasse = "abcdefgh1";
        Assert.Equal((2, Color.Warning), (creer.Force, creer.ForceCouleur));
        creer.NouveauMotDePasse = "Abcdefgh1234!";
        Assert.Equal((5, Color.Success), (creer.Force, creer.ForceCouleur));
    }

    [Fact]
    public void LeNouveauMotDePasseVeutDixCaracteresUneMinusculeEtUnChiffre()
    {
        // Ten characters with a lowercase letter and a digit pass. Nine characters, no lowercase
        // letter or no digit each fail.
        var creer = new CreerMotDePasse { NouveauMotDePasse = "abcdefgh12" };
        Assert.True(creer.IsValid());
        creer.NouveauMotDePasse = "abcdefgh1";
        Assert.False(creer.IsValid());
        creer.NouveauMotDePasse = "ABCDEFGH12";
        Assert.False(creer.IsValid());
        creer.NouveauMotDePasse = "abcdefghij";
        Assert.False(creer.IsValid());
    }
}
