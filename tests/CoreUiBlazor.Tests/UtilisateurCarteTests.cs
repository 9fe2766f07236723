/*
 * Runs browser scenarios through Playwright against a shared test application: an administrator
 * opens the user dialog from the users page and creates, edits, deactivates, uploads and changes
 * passwords. Each browser result is then checked against the server's in-memory Magasin. Helpers
 * build locators for the table, the dialog and nested dialogs, produce PNG files drawn by the
 * browser, and perform form logins. Any direct change to the store is made under the store's lock.
 * The last tests leave the browser: they drive the dialog component through reflection with a stub
 * HTTP handler to check its save and validation rules.
 */
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;
using CoreUiBlazor.Composants.Profil;
using CoreUiBlazor.Pages.Administration.Utilisateurs;
using Microsoft.Playwright;
using MudBlazor;
using Partage.Helpers.Modeles;
using Utilisateur = Partage.Helpers.Modeles.Utilisateur;
using Serveur;
using static Microsoft.Playwright.Assertions;
using Resources = CoreUiBlazor.Shared.Resources;

namespace CoreUiBlazor.Tests;

/// <summary>
/// La fiche d'un utilisateur (DialogUtilisateur) ouverte depuis /administration/utilisateurs par l'administrateur :
/// création, modification, désactivation, avatar, droits, certificats, image de signature et mot de passe ; puis les
/// règles sur lesquelles ces parcours reposent.
/// </summary>
public class UtilisateurCarteTests(Application application) : IClassFixture<Application>
{
    /// <summary>
    /// The static constructor runs once, before the class is first used, and raises the default
    /// wait of every Expect assertion to 30 seconds.
    /// </summary>
    static UtilisateurCarteTests() => SetDefaultExpectTimeout(30000);

    /// <summary>
    /// Resolved from the test server's services on every access, so the tests read and change the
    /// same store the pages use.
    /// </summary>
    private Magasin Magasin => application.Serveur.Services.GetRequiredService<Magasin>();

    /// <summary>Modifie les données du serveur sous son verrou.</summary>
    private async Task Modifier(Action<Magasin> modification)
    {
        // The release sits in finally, so the lock is freed even when the change throws.
        await Magasin.Verrou.WaitAsync();
        try { modification(Magasin); } finally { Magasin.Verrou.Release(); }
    }

    /// <summary>Se connecte en administrateur et ouvre la page des utilisateurs.</summary>
    private async Task<IPage> PageUtilisateurs()
    {
        // Returns a page already logged in as the administrator.
        var page = await application.Connecter("admin", "Admin@1234");
        await page.GotoAsync("administration/utilisateurs");
        // Waits until the table shows a known row, so later clicks act on loaded data.
        await Expect(Cellule(page, "jdupont")).ToBeVisibleAsync();
        return page;
    }

    /// <summary>Ouvre la fiche d'un utilisateur en cliquant sa ligne.</summary>
    private static async Task<ILocator> Fiche(IPage page, string nomUtilisateur)
    {
        await Cellule(page, nomUtilisateur).ClickAsync();
        // The user dialog is the first one opened. Nested dialogs such as cropping or the password
        // dialog open after it, which is why they are found with Last.
        var fiche = page.Locator(".mud-dialog").First;
        await Expect(fiche).ToContainTextAsync("Fiche utilisateur : " + nomUtilisateur);
        return fiche;
    }

    /// <summary>
    /// An exact name match stops a search such as utilisateur from also matching longer cell texts
    /// that contain it.
    /// </summary>
    private static ILocator Cellule(IPage page, string texte) => page.GetByRole(AriaRole.Cell, new() { Name = texte, Exact = true });

    private static ILocator Bouton(ILocator zone, string nom) => zone.GetByRole(AriaRole.Button, new() { Name = nom, Exact = true });

    /// <summary>Éléments de la liste déroulante ouverte contenant le texte.</summary>
    private static ILocator Choix(IPage page, string texte) => page.Locator(".mud-popover-open .mud-list-item", new() { HasTextString = texte });

    private static ILocator Onglet(ILocator fiche, string nom) => fiche.Locator(".mud-tab", new() { HasTextString = nom });

    /// <summary>Une image PNG dessinée par le navigateur.</summary>
    private static async Task<FilePayload> Image(IPage page, string couleur) => new()
    {
        Name = "image.png", MimeType = "image/png", Buffer = Convert.FromBase64String(await page.EvaluateAsync<string>(
            "c => { const t = document.createElement('canvas'); t.width = 120; t.height = 80; const g = t.getContext('2d');"
            + " g.fillStyle = c; g.fillRect(0, 0, 120, 80); return t.toDataURL('image/png').split(',')[1]; }", couleur))
    };

    /// <summary>Rogne l'image choisie dans la boîte de rognage, qui se ferme (après une pause, au rythme d'une personne).</summary>
    private static async Task Rogner(IPage page, int pause = 0)
    {
        // The crop dialog stacks on top of the user dialog, so it is the last .mud-dialog.
        var rognage = page.Locator(".mud-dialog").Last;
        await Expect(rognage.Locator(".cropper-container")).ToBeVisibleAsync();
        await Task.Delay(pause);
        await Bouton(rognage, Resources.Valider).ClickAsync();
        // Exactly one dialog left means the crop dialog has closed and the user dialog is still
        // open.
        await Expect(page.Locator(".mud-dialog")).ToHaveCountAsync(1);
    }

    /// <summary>Tente une connexion par le formulaire ; vrai si elle aboutit.</summary>
    private async Task<bool> Connexion(string nom, string motDePasse)
    {
        // A fresh page with no session, so the login form is shown.
        var page = await application.NouvellePage();
        await page.GotoAsync("");
        await page.Locator("#login").FillAsync(nom);
        await page.Locator("#password").FillAsync(motDePasse);
        await Bouton(page.Locator("body"), "Connexion").ClickAsync();
        var refus = page.GetByText("Problème lors de la connexion");
        // Waits for whichever comes first, the refusal message or the person card, so the count
        // below reflects a finished attempt.
        await Expect(refus.Or(page.Locator(".person-card"))).ToBeVisibleAsync();
        return await refus.CountAsync() == 0;
    }

    [Fact]
    public async Task UnUtilisateurCreeArriveDansLeTableauEtSeConnecte()
    {
        var page = await PageUtilisateurs();
        await Bouton(page.Locator("body"), "Créer un utilisateur").ClickAsync();
        var fiche = page.Locator(".mud-dialog");
        await Expect(fiche).ToContainTextAsync("Nouvel utilisateur");
        // Counts POSTs to the save endpoint, to prove that the blocked saves below send nothing.
        var envois = 0;
        page.Request += (_, r) => { if (r.Method == "POST" && r.Url.EndsWith("api/utilisateurs/1")) envois++; };
        var verifiez = page.GetByText("Vérifiez les champs obligatoires");
        var sansService = page.Locator(".mud-badge");
        // The badge reads 1 before creation and must read 2 after it, so the new user counts
        // toward it.
        await Expect(sansService).ToHaveTextAsync("1");

        await fiche.Locator("#utilisateur-input-nom-utilisateur").FillAsync("Admin");
        await fiche.Locator("#password").FillAsync("camille2025x");
        await fiche.Locator("#confirm-password").FillAsync("camille2025x");
        await fiche.GetByText("Madame", new() { Exact = true }).ClickAsync();
        await fiche.Locator("#utilisateur-input-nom").FillAsync("Roux");
        await fiche.Locator("#utilisateur-input-prenom").FillAsync("Camille");
        await fiche.Locator("#utilisateur-input-telmob").FillAsync("06 98 76 54 32");
        await fiche.Locator("#utilisateur-input-telfixe").FillAsync("01 98 76 54 32");
        await fiche.Locator("#utilisateur-input-email").FillAsync("camille.roux@valbourg.example");
        // "Admin" is reported as taken even though the stored account is "admin".
        await Expect(fiche.GetByText("Le nom d'utilisateur est déjà utilisé")).ToBeVisibleAsync();
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(verifiez).ToBeVisibleAsync();
        // The warning appears and then disappears, and the dialog stays open.
        await Expect(verifiez).ToHaveCountAsync(0);

        await fiche.Locator("#utilisateur-input-nom-utilisateur").FillAsync("croux");
        await Expect(fiche.GetByText("Le nom d'utilisateur est déjà utilisé")).ToHaveCountAsync(0);
        // With a free user name but an empty first name, saving is still refused.
        await fiche.Locator("#utilisateur-input-prenom").FillAsync("");
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(verifiez).ToBeVisibleAsync();
        // Neither refused save reached the server.
        Assert.Equal(0, envois);

        await fiche.Locator("#utilisateur-input-prenom").FillAsync("Camille");
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText("Utilisateur enregistré")).ToBeVisibleAsync();
        await Expect(fiche).ToHaveCountAsync(0);
        await Expect(Cellule(page, "croux")).ToBeVisibleAsync();
        await Expect(Cellule(page, "camille.roux@valbourg.example")).ToBeVisibleAsync();
        await Expect(sansService).ToHaveTextAsync("2");
        await Expect((await Fiche(page, "croux")).Locator("#utilisateur-input-prenom")).ToHaveValueAsync("Camille");
        var u = Magasin.TrouverUtilisateur("croux");
        // Choosing Madame stores Titre 1, and a new account gets Type 0.
        Assert.Equal((1, "Roux", "Camille", "06 98 76 54 32", "01 98 76 54 32", 0), (u.Titre, u.Nom, u.Prenom, u.TelephoneMobile, u.TelephoneFixe, u.Type));
        // The password typed at creation is the one that logs in.
        Assert.True(await Connexion("croux", "camille2025x"));
    }

    [Fact]
    public async Task UnNomDUtilisateurLaisseVideGardeLaFicheOuverte()
    {
        var page = await PageUtilisateurs();
        await Bouton(page.Locator("body"), "Créer un utilisateur").ClickAsync();
        var fiche = page.Locator(".mud-dialog");
        // Focuses the user name and leaves it empty before typing into the last name, to reach
        // save with a blank user name.
        await fiche.Locator("#utilisateur-input-nom-utilisateur").ClickAsync();
        await fiche.Locator("#utilisateur-input-nom").ClickAsync();
        await page.Keyboard.TypeAsync("Roux");

        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText("Vérifiez les champs obligatoires")).ToBeVisibleAsync();
        await Expect(fiche).ToContainTextAsync("Nouvel utilisateur");
        // An empty user name must show the validation warning, not the generic error.
        await Expect(page.GetByText("Une erreur est survenue")).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task UnUtilisateurModifieSeVoitDansLeTableauEtApresRechargement()
    {
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "utilisateur");
        await Expect(fiche.Locator("#utilisateur-input-nom")).ToHaveValueAsync("Martin");
        await Expect(fiche.Locator("#utilisateur-input-telmob")).ToHaveValueAsync("06 12 34 56 78");
        await Expect(fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Madame" })).ToBeCheckedAsync();

        // Le nom d'utilisateur, en lecture seule, prend puis perd le focus.
        await fiche.Locator("#utilisateur-input-nom-utilisateur").FocusAsync();
        // Moving focus away from the read-only user name must not trigger any change before
        // editing.
        await fiche.Locator("#utilisateur-input-nom").FocusAsync();
        await fiche.Locator("#utilisateur-input-nom").FillAsync("Martin-Roux");
        await fiche.Locator("#utilisateur-input-email").FillAsync("anne.martin-roux@valbourg.example");
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText("Utilisateur enregistré")).ToBeVisibleAsync();
        await Expect(Cellule(page, "Martin-Roux")).ToBeVisibleAsync();
        await Expect(Cellule(page, "anne.martin-roux@valbourg.example")).ToBeVisibleAsync();

        // After reload the values come from the server again, not from the page state.
        await page.ReloadAsync();
        fiche = await Fiche(page, "utilisateur");
        await Expect(fiche.Locator("#utilisateur-input-nom")).ToHaveValueAsync("Martin-Roux");
        Assert.Equal("Martin-Roux", Magasin.TrouverUtilisateur("utilisateur").Nom);
    }

    [Fact]
    public async Task UnCompteDesactiveNeSeConnectePlusPuisReactiveSeConnecte()
    {
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "jdupont");
        var desactive = fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Compte désactivé" });
        await Expect(desactive).Not.ToBeCheckedAsync();
        await desactive.ClickAsync();
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText("Utilisateur enregistré")).ToBeVisibleAsync();
        // Deactivation stores Type 3, and the account can no longer log in.
        Assert.Equal(3, Magasin.TrouverUtilisateur("jdupont").Type);
        Assert.False(await Connexion("jdupont", "Dupont@2024"));

        fiche = await Fiche(page, "jdupont");
        // desactive was built on the dialog locator, which is evaluated again on use, so it now
        // points at the checkbox in the reopened dialog.
        await Expect(desactive).ToBeCheckedAsync();
        await desactive.ClickAsync();
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(fiche).ToHaveCountAsync(0);
        // Reactivation restores Type 0.
        Assert.Equal(0, Magasin.TrouverUtilisateur("jdupont").Type);
        Assert.True(await Connexion("jdupont", "Dupont@2024"));
    }

    [Fact]
    public async Task LAvatarRogneSeVoitDansLeTableauEtSurLaCarteDeLUtilisateur()
    {
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "jdupont");
        await fiche.Locator("input[type=file]").SetInputFilesAsync(await Image(page, "#1e88e5"));
        await Rogner(page);
        // Before saving, the preview is the cropped image as a PNG data URL.
        await Expect(fiche.GetByRole(AriaRole.Img, new() { Name = "Avatar jdupont" })).ToHaveAttributeAsync("src", new Regex("^data:image/png"));
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(fiche).ToHaveCountAsync(0);
        Assert.Equal("image/png", Magasin.TrouverUtilisateur("jdupont").Avatar?.Type);
        // After saving, the table points at the server avatar address with a version query.
        await Expect(page.GetByRole(AriaRole.Img, new() { Name = "Avatar jdupont" })).ToHaveAttributeAsync("src", new Regex("Avatar/Image/4\\?v=1$"));
        // La fiche rouverte sans rechargement montre le nouvel avatar.
        fiche = await Fiche(page, "jdupont");
        // The dialog reopened without reloading the page uses the same server address.
        await Expect(fiche.GetByRole(AriaRole.Img, new() { Name = "Avatar jdupont" })).ToHaveAttributeAsync("src", new Regex("Avatar/Image/4\\?v=1$"));
        await Bouton(fiche, Resources.Annuler).ClickAsync();

        var sienne = await application.Connecter("jdupont", "Dupont@2024");
        // A separate login as the user shows the same avatar on the person card.
        await Expect(sienne.Locator(".person-card img")).ToHaveAttributeAsync("src", new Regex("Avatar/Image/4\\?v=1$"));
    }

    [Fact]
    public async Task LesDroitsDUnModuleSEnregistrentEtSeRelisent()
    {
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "jdupont");
        // Opens the rights tab and picks the Parapheur module, then checks that "Consulter les
        // circuits" starts checked.
        async Task Parapheur()
        {
            await Onglet(fiche, "Droits").ClickAsync();
            await fiche.GetByLabel("Modules disponibles").ClickAsync();
            await Choix(page, "Parapheur").ClickAsync();
            await Expect(fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Consulter les circuits" })).ToBeCheckedAsync();
        }
        // Sans module choisi, l'enregistrement est refusé.
        await Onglet(fiche, "Droits").ClickAsync();
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        // Saving with no module chosen gives a message instead of saving.
        await Expect(page.GetByText("Sélectionnez un module")).ToBeVisibleAsync();
        await Parapheur();
        // Turns create on and consult off, so the reread below proves both changed values were
        // stored.
        await fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Créer des circuits" }).ClickAsync();
        await fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Consulter les circuits" }).ClickAsync();
        await Bouton(fiche, Resources.Sauvegarder).ClickAsync();
        await Expect(page.GetByText("Droits enregistrés")).ToBeVisibleAsync();
        await Bouton(fiche, Resources.Annuler).ClickAsync();

        fiche = await Fiche(page, "jdupont");
        await Onglet(fiche, "Droits").ClickAsync();
        await fiche.GetByLabel("Modules disponibles").ClickAsync();
        await Choix(page, "Parapheur").ClickAsync();
        // Reopening and choosing the module again shows the saved state, not the defaults.
        await Expect(fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Créer des circuits" })).ToBeCheckedAsync();
        await Expect(fiche.GetByRole(AriaRole.Checkbox, new() { Name = "Consulter les circuits" })).Not.ToBeCheckedAsync();
    }

    [Fact]
    public async Task LesCertificatsSontCeuxDeLUtilisateurDeLaFiche()
    {
        // Adds a certificate to jdupont in the store before the page loads, so the tab must show
        // it.
        await Modifier(m => m.TrouverUtilisateur("jdupont").Certificats.Add(new Certificat
            { Identifiant = 91, Sujet = "CN=Jean Dupont", Emetteur = "CN=Autorité", DateExpiration = "31/12/2030" }));
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "jdupont");
        await Onglet(fiche, "Certificats").ClickAsync();
        await Expect(fiche.GetByRole(AriaRole.Cell, new() { Name = "CN=Jean Dupont", Exact = true })).ToBeVisibleAsync();

        // A self-signed certificate made in memory and exported as DER for the file input.
        using var cle = RSA.Create(2048);
        using var certificat = new CertificateRequest("CN=Certificat de la fiche", cle, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
            .CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddYears(1));
        await fiche.Locator("input[type=file]").SetInputFilesAsync(new FilePayload
            { Name = "fiche.cer", MimeType = "application/pkix-cert", Buffer = certificat.Export(X509ContentType.Cert) });
        // First is used because the subject may appear in more than one cell.
        await Expect(fiche.GetByRole(AriaRole.Cell, new() { Name = "CN=Certificat de la fiche", Exact = true }).First).ToBeVisibleAsync();
        // The upload is appended to the dialog's user, after the existing certificate, and not to
        // the logged-in administrator.
        Assert.Equal(["CN=Jean Dupont", "CN=Certificat de la fiche"], Magasin.TrouverUtilisateur("jdupont").Certificats.Select(c => c.Sujet));
        Assert.DoesNotContain(Magasin.TrouverUtilisateur("admin").Certificats, c => c.Sujet == "CN=Certificat de la fiche");
    }

    [Fact]
    public async Task LImageDeSignatureSeChargePourUnServiceDeLUtilisateur()
    {
        var page = await PageUtilisateurs();
        var fiche = await Fiche(page, "utilisateur");
        await Onglet(fiche, "Image de signature").ClickAsync();
        await fiche.GetByLabel("Services avec droits").ClickAsync();
        // Only the user's services with rights are offered, in this order.
        await Expect(page.Locator(".mud-popover-open .mud-list-item")).ToHaveTextAsync(["Ressources humaines", "Paie"]);
        await Choix(page, "Paie").ClickAsync();
        await fiche.Locator("input[type=file]").SetInputFilesAsync(await Image(page, "#43a047"));
        // L'adresse de l'image change avec l'heure à la seconde près : elle n'est relue qu'une seconde plus tard.
        await Rogner(page, 1100);
        await Expect(page.GetByText("Image modifiée")).ToBeVisibleAsync();
        // The store key and the image query carry the same identifiers, 1, 3 and 3.
        Assert.True(Magasin.Signatures.ContainsKey("1/3/3"));
        var image = fiche.GetByRole(AriaRole.Img, new() { Name = "Image de signature pour le service Paie" });
        await Expect(image).ToHaveAttributeAsync("src", new Regex("idOrganisation=1&idService=3&idUtilisateur=3"));
        // A nonzero naturalWidth shows the browser actually loaded the image, not only that src
        // was set.
        await page.WaitForFunctionAsync("() => [...document.querySelectorAll('.mud-dialog img')].some(i => i.src.includes('idService=3') && i.naturalWidth > 0)");
    }

    [Fact]
    public async Task ModifierLeMotDePasseDepuisLaFicheEnvoieMonProfilMotdePasse()
    {
        // finally restores the administrator password, which this test changes, so later logins in
        // this shared application still succeed.
        try
        {
            var page = await PageUtilisateurs();
            var fiche = await Fiche(page, "jdupont");
            await Bouton(fiche, "Modifier le mot de passe").ClickAsync();
            var dialogue = page.Locator(".mud-dialog").Last;
            await Expect(dialogue).ToContainTextAsync(Resources.TitreModifierMotdePasse);
            var champs = dialogue.Locator("input");
            await champs.Nth(0).FillAsync("Admin@1234");
            await champs.Nth(1).FillAsync("nouveau2025x");
            await champs.Nth(2).FillAsync("nouveau2025x");
            // Clicks save and waits for the request whose URL matches the glob, returning it for
            // the method check.
            var envoi = await page.RunAndWaitForRequestAsync(() => Bouton(dialogue, Resources.Sauvegarder).ClickAsync(), "**/MonProfil/MotdePasse");
            Assert.Equal("POST", envoi.Method);
            await Expect(page.GetByText(Resources.SuccesModificationMotDePasse)).ToBeVisibleAsync();
            // Only the user dialog remains, so the password dialog closed after success.
            await Expect(page.Locator(".mud-dialog")).ToHaveCountAsync(1);
            // Tel qu'il est écrit, le dialogue change le mot de passe de l'utilisateur connecté.
            Assert.Equal(("nouveau2025x", "Dupont@2024"), (Magasin.TrouverUtilisateur("admin").MotDePasse, Magasin.TrouverUtilisateur("jdupont").MotDePasse));
        }
        finally
        {
            await Modifier(m => m.TrouverUtilisateur("admin").MotDePasse = "Admin@1234");
        }
    }

    /// <summary>Répond à toute requête par le JSON donné et compte les requêtes.</summary>
    private sealed class Reponse(string json) : HttpMessageHandler
    {
        /// <summary>
        /// Counts calls so a test can tell whether the component contacted the server.
        /// </summary>
        public int Requetes { get; private set; }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage r, CancellationToken c)
        {
            Requetes++;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json) });
        }
    }

    /// <summary>
    /// Calls a private, parameterless instance method by name. If the name is absent, GetMethod
    /// returns null and the call fails.
    /// </summary>
    private static object Appeler(object o, string nom)
        => o.GetType().GetMethod(nom, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(o, null);

    /// <summary>
    /// Sets a private instance field by name, to set up the component without rendering it.
    /// </summary>
    private static void Definir(object o, string nom, object valeur)
        => o.GetType().GetField(nom, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(o, valeur);

    [Fact]
    public async Task LaFicheRendALaPageLUtilisateurEnregistreSousLeModeleDeLaPage()
    {
        var dialogues = new DialogService();
        var enregistre = new Utilisateur(new DetailsUtilisateur { Identifiant = 9, NomUtilisateur = "croux", Nom = "Roux", Prenom = "Camille", Email = "c@v.example" })
            { Avatar = "http://serveur/Avatar/Image/9?v=1" };
        // Each dialog is dismissed as soon as it is added, with an OK result, so Show returns
        // without any user action.
        dialogues.OnDialogInstanceAdded += r => r.Dismiss(DialogResult.Ok(enregistre));

        // The returned object must carry the dialog's result under the page's model, so every
        // compared field, avatar included, has to be copied.
        var retour = await DialogUtilisateur.Show(null, dialogues, 1);
        Assert.Equal((9, "croux", "Roux", "Camille", "c@v.example", "http://serveur/Avatar/Image/9?v=1"),
            (retour.Identifiant, retour.NomUtilisateur, retour.Nom, retour.Prenom, retour.Email, retour.Avatar));
    }

    [Fact]
    public async Task SeulLeNomDejaPrisDUnNouvelUtilisateurBloqueLEnregistrement()
    {
        // Le serveur répond « déjà utilisé » : c'est le cas du nom propre d'un utilisateur existant.
        var reponse = new Reponse("true");
        // Every request gets "true", the answer meaning the name is already used.
        var client = new CoreUiBlazor.Pages.Administration.ClientApi.Utilisateurs(new HttpClient(reponse) { BaseAddress = new Uri("http://serveur/") });
        async Task<bool> Valide(int identifiant)
        {
            var fiche = new DialogUtilisateur { Utilisateur = new Utilisateur { Identifiant = identifiant }, ClientUtilisateurs = client };
            // Gives the component a complete user and a matching pair of passwords, so the only
            // thing that can make it invalid is the name check.
            Definir(fiche, "details", new DetailsUtilisateur { Identifiant = identifiant, NomUtilisateur = "jdupont", Nom = "Dupont", Prenom = "Jean" });
            Definir(fiche, "creerMotDePasse", new CreerMotDePasse { NouveauMotDePasse = "abcdefgh12", RessaisieMotDePasse = "abcdefgh12" });
            // The name-change handler is asynchronous, so it is awaited before validity is read.
            await (Task)Appeler(fiche, "OnChangeNomUtilisateur");
            return (bool)Appeler(fiche, "IsDetailsUtilisateurValide");
        }

        // Identifier 4, an existing user, stays valid and sends no request.
        Assert.True(await Valide(4));
        Assert.Equal(0, reponse.Requetes);
        // Identifier 0, a new user, sends one request, receives "true" and is invalid.
        Assert.False(await Valide(0));
        Assert.Equal(1, reponse.Requetes);
    }
}
