/*
 * End-to-end browser tests drive the user administration page through Playwright against the
 * fixture's running server, then read the server's in-memory store through its service provider to
 * check what each action saved. Every UI test starts with OuvrirPage, which logs in and leaves the
 * root service expanded. The tests then find tree nodes by exact label, open their context menu
 * and fill dialogs through the small helpers below. Because xUnit creates one Application per
 * class, store changes made by one test persist for later tests in the class, including
 * assignments a test seeds before opening the page. A second class tests the tree model and the
 * table helper directly, without a browser.
 */
using CoreUiBlazor.Pages.Administration.Modeles;
using CoreUiBlazor.Pages.Administration.Utilisateurs;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Administration des utilisateurs : arbre des services et fonctions, listes d'utilisateurs, services, fonctions,
/// droits d'un service et affectations.
/// </summary>
public class UtilisateursTests(Application application) : IClassFixture<Application>
{
    /// <summary>
    /// Resolved from the server's container on every access. The assertions rely on the page
    /// writing to the same object returned here, and seeding it before OuvrirPage changes what the
    /// page loads.
    /// </summary>
    private Serveur.Magasin Magasin => application.Serveur.Services.GetRequiredService<Serveur.Magasin>();

    /// <summary>
    /// The assignment list under Dans(1) for the given user. Tests add to it to seed an assignment
    /// and read it after a UI action. Neither call's result is checked, so an unknown user fails
    /// here rather than in an assertion.
    /// </summary>
    private List<Serveur.Affectation> Affectations(int idUtilisateur) => Magasin.TrouverUtilisateur(idUtilisateur).Dans(1).Services;

    /// <summary>
    /// Matches every tree row whose content holds a text exactly equal to the label. A label shared
    /// by several nodes, such as each service's Fonctions group, therefore yields several matches,
    /// and callers choose one with Nth.
    /// </summary>
    private static ILocator Noeud(IPage page, string libelle) =>
        page.Locator(".mud-treeview-item-content").Filter(new() { Has = page.GetByText(libelle, new() { Exact = true }) });

    private static ILocator Lignes(IPage page) => page.Locator(".all-utilisateurs tr.e-row");

    /// <summary>
    /// The exact name match keeps a button like "Valider" from also matching a longer label that
    /// contains it.
    /// </summary>
    private static ILocator Bouton(ILocator dans, string nom) => dans.GetByRole(AriaRole.Button, new() { Name = nom, Exact = true });

    /// <summary>Déplie un noeud et attend la fin de l'animation d'ouverture (les noeuds suivants ne bougent plus).</summary>
    private static async Task Deplier(ILocator noeud)
    {
        await noeud.Locator(".mud-treeview-item-expand-button").ClickAsync();
        // The collapse sibling gains mud-collapse-entered only once the opening transition has
        // finished. Waiting for it keeps the next click from landing on rows that are still
        // moving.
        await Expect(noeud.Locator("xpath=following-sibling::div[contains(@class,'mud-collapse-entered')]")).ToHaveCountAsync(1);
    }

    private static async Task Menu(IPage page, ILocator noeud, string entree)
    {
        // The node's menu button is taken to be its last button, after the expand button when one
        // exists. The entry is then searched only inside the open popover, so a tree label with
        // the same text cannot match.
        await noeud.Locator("button").Last.ClickAsync();
        await page.Locator(".mud-popover-open").GetByText(entree, new() { Exact = true }).ClickAsync();
    }

    private static async Task Saisir(IPage page, string champ, string valeur)
    {
        // The dialog locator must match a single open dialog, otherwise Playwright's strict mode
        // rejects the click.
        await page.GetByLabel(champ).FillAsync(valeur);
        await Bouton(page.Locator(".mud-dialog"), "Enregistrer").ClickAsync();
    }

    /// <summary>Connexion de l'administrateur puis page des utilisateurs par le menu.</summary>
    private async Task<IPage> OuvrirPage()
    {
        var page = await application.Connecter("admin", "Admin@1234");
        await page.Locator(".mud-drawer").HoverAsync();
        await page.Locator(".mud-drawer").GetByRole(AriaRole.Link, new() { Name = "Utilisateurs", Exact = true }).ClickAsync();
        // Waits until the users grid has rendered at least one row before touching the tree.
        await Expect(Lignes(page)).Not.ToHaveCountAsync(0);
        await Deplier(Noeud(page, "Service racine"));
        return page;
    }

    [Fact]
    public async Task LaPageOuvreLArbreEtLesUtilisateursDeLOrganisation()
    {
        var page = await OuvrirPage();

        await Expect(Noeud(page, "Tous les utilisateurs")).ToBeVisibleAsync();
        // Four users are seeded, and with no node selected the grid lists all of them.
        await Expect(Lignes(page)).ToHaveCountAsync(4);
        foreach (var nom in new[] { "utilisateur", "jdupont", "admin", "superadmin" })
            await Expect(Lignes(page).Filter(new() { HasText = nom })).Not.ToHaveCountAsync(0);
        // Seul jdupont n'a aucun service.
        await Expect(Noeud(page, "Aucun service").Locator(".mud-badge")).ToHaveTextAsync("1");
    }

    [Fact]
    public async Task UnNoeudDeplieMontreSesEnfantsEtListeSesUtilisateurs()
    {
        var page = await OuvrirPage();
        await Deplier(Noeud(page, "Ressources humaines"));
        await Expect(Noeud(page, "Paie")).ToBeVisibleAsync();
        // With the root and Ressources humaines expanded, two Fonctions groups are on screen, and
        // Nth(1) takes the second one in document order.
        await Deplier(Noeud(page, "Fonctions").Nth(1));
        await Deplier(Noeud(page, "Responsable RH"));
        await Noeud(page, "Gestionnaire RH").GetByText("Gestionnaire RH").ClickAsync();

        await Expect(Lignes(page)).ToHaveCountAsync(1);
        await Expect(Lignes(page)).ToContainTextAsync("anne.martin@valbourg.example");
        var fil = page.Locator("#service-fonction-breadcrumb");
        // The trail skips the Fonctions group node: it goes root, service, parent function,
        // function.
        await Expect(fil.GetByRole(AriaRole.Button)).ToHaveTextAsync(["Service racine", "Ressources humaines", "Responsable RH", "Gestionnaire RH"]);

        await fil.GetByText("Ressources humaines").ClickAsync();
        // Clicking a crumb cuts the trail after it, leaving two buttons, and moves the tree
        // selection to that service.
        await Expect(fil.GetByRole(AriaRole.Button)).ToHaveCountAsync(2);
        await Expect(Noeud(page, "Ressources humaines").Locator(".mud-selected-item")).ToBeVisibleAsync();
        await Expect(Noeud(page, "Gestionnaire RH").Locator(".mud-selected-item")).ToHaveCountAsync(0);
    }

    [Fact]
    public async Task UnServiceSAjouteSeRenommeEtSeSupprime()
    {
        var page = await OuvrirPage();
        await Menu(page, Noeud(page, "Service racine"), "Ajouter un service");
        await Saisir(page, "Nom du service", "Culture");
        await Expect(Noeud(page, "Culture")).ToBeVisibleAsync();
        // Keeps the store object itself. Later asserts check that the rename edits this object in
        // place and that deletion removes this exact reference.
        var service = Magasin.Services.Single(s => s.Libelle == "Culture");
        // -1 is the root's identifier, the same value given to Racine in ServiceFonctionTreeTests.
        Assert.Equal(-1, service.IdentifiantParent);

        await Menu(page, Noeud(page, "Culture"), "Éditer");
        await Saisir(page, "Nom du service", "Culture et sports");
        await Expect(Noeud(page, "Culture et sports")).ToBeVisibleAsync();
        await Expect(page.Locator(".mud-snackbar", new() { HasText = "Service modifié avec succès" })).ToBeVisibleAsync();
        Assert.Equal("Culture et sports", service.Libelle);

        await Menu(page, Noeud(page, "Culture et sports"), "Supprimer");
        await Bouton(page.Locator(".mud-dialog"), "Valider").ClickAsync();
        await Expect(Noeud(page, "Culture et sports")).ToHaveCountAsync(0);
        Assert.DoesNotContain(service, Magasin.Services);

        // Le service racine s'édite sans créer de service ni faire d'erreur.
        var nombre = Magasin.Services.Count;
        await Menu(page, Noeud(page, "Service racine"), "Éditer");
        var dialogue = page.Locator(".mud-dialog");
        await Expect(dialogue).ToContainTextAsync("Édition service : Service racine");
        // Saving the root leaves its dialog open, which is why Annuler is clicked next and the
        // dialog is then expected to be gone.
        await Bouton(dialogue, "Enregistrer").ClickAsync();
        await Bouton(dialogue, "Annuler").ClickAsync();
        await Expect(dialogue).ToHaveCountAsync(0);
        Assert.Equal(nombre, Magasin.Services.Count);
        await Expect(page.Locator("#blazor-error-ui")).ToBeHiddenAsync();
    }

    [Fact]
    public async Task UneFonctionSAjouteSeRenommeEtSeSupprime()
    {
        var page = await OuvrirPage();
        await Deplier(Noeud(page, "Direction générale"));
        // Locators are evaluated lazily, so groupe resolves again to the second Fonctions node
        // each time it is used after the tree is rebuilt.
        var groupe = Noeud(page, "Fonctions").Nth(1);
        await Deplier(groupe);
        await Menu(page, groupe, "Ajouter une fonction");
        await Saisir(page, "Nom de la fonction", "Assistant");
        await Menu(page, Noeud(page, "Assistant"), "Éditer");
        await Saisir(page, "Nom de la fonction", "Assistante");
        // Le groupe, reconstruit depuis ses fonctions, garde le nouveau libellé.
        await Menu(page, groupe, "Ajouter une fonction");
        await Saisir(page, "Nom de la fonction", "Chef de cabinet");
        await Expect(Noeud(page, "Chef de cabinet")).ToBeVisibleAsync();
        await Expect(Noeud(page, "Assistante")).ToBeVisibleAsync();
        // The new function belongs to the service the group sits under, here identifier 1.
        Assert.Contains(Magasin.Fonctions, f => f.Libelle == "Assistante" && f.IdentifiantService == 1);

        await Menu(page, Noeud(page, "Directeur général"), "Ajouter une fonction");
        await Saisir(page, "Nom de la fonction", "Adjoint");
        // The sub-function only appears once its parent function is expanded.
        await Deplier(Noeud(page, "Directeur général"));
        await Menu(page, Noeud(page, "Adjoint"), "Éditer");
        await Saisir(page, "Nom de la fonction", "Directeur adjoint");
        await Expect(Noeud(page, "Directeur adjoint")).ToBeVisibleAsync();
        // The sub-function is stored under the function it was added to, which this assertion
        // shows has identifier 1.
        Assert.Equal(1, Magasin.Fonctions.Single(f => f.Libelle == "Directeur adjoint").IdentifiantParent);

        await Menu(page, Noeud(page, "Directeur adjoint"), "Supprimer");
        await Bouton(page.Locator(".mud-dialog"), "Valider").ClickAsync();
        await Expect(Noeud(page, "Directeur adjoint")).ToHaveCountAsync(0);
        Assert.DoesNotContain(Magasin.Fonctions, f => f.Libelle == "Directeur adjoint");
    }

    [Fact]
    public async Task UnUtilisateurSeRetireDuServiceDepuisSaBoiteDeDialogue()
    {
        var page = await OuvrirPage();
        await Deplier(Noeud(page, "Ressources humaines"));
        await Menu(page, Noeud(page, "Paie"), "Éditer");
        var anne = page.Locator(".mud-dialog tr.e-row", new() { HasText = "anne.martin@valbourg.example" });
        await Expect(anne).ToHaveCountAsync(1);

        await page.GetByRole(AriaRole.Button, new() { Name = "Retirer Anne Martin" }).ClickAsync();
        // The confirmation opens on top of the edit dialog, so the last dialog is the one holding
        // Valider.
        await Bouton(page.Locator(".mud-dialog").Last, "Valider").ClickAsync();
        await Expect(anne).ToHaveCountAsync(0);
        // The removal must reach the store, so user 3 must no longer hold an assignment to service
        // 3.
        Assert.DoesNotContain(Affectations(3), a => a.IdentifiantService == 3);
    }

    [Fact]
    public async Task LesDroitsDUnServiceSAppliquentASesUtilisateurs()
    {
        // Sophie Leroy rejoint Paie, sous-service des ressources humaines.
        Affectations(1).Add(new() { IdentifiantService = 3 });
        var page = await OuvrirPage();
        await Menu(page, Noeud(page, "Ressources humaines"), "Éditer");
        await page.Locator(".mud-dialog .mud-tab", new() { HasText = "Droits" }).ClickAsync();
        // Sans module choisi, l'enregistrement est refusé.
        await Bouton(page.Locator(".mud-dialog"), "Enregistrer").ClickAsync();
        await Expect(page.Locator(".mud-snackbar", new() { HasText = "Sélectionnez un module" })).ToBeVisibleAsync();
        await page.GetByLabel("Modules disponibles").ClickAsync();
        await page.Locator(".mud-popover-open").GetByText("Parapheur", new() { Exact = true }).ClickAsync();
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "websignature avancée" }).ClickAsync();
        await page.GetByLabel("Étendre les droits aux utilisateurs des services enfants").ClickAsync();
        await page.GetByLabel("Fusionner les droits avec ceux existant").ClickAsync();
        await Bouton(page.Locator(".mud-dialog"), "Enregistrer").ClickAsync();

        // The success message is checked only after this warning is dismissed with OK.
        var avertissement = page.Locator(".mud-dialog", new() { HasText = "Vous venez d’attribuer des droits sur le module Websignature." });
        await Bouton(avertissement, "OK").ClickAsync();
        await Expect(page.Locator(".mud-snackbar", new() { HasText = "Droits enregistrés" })).ToBeVisibleAsync();
        // Flattens every family stored under the key "1:1". Single throws if the named right is
        // missing or listed twice, which fails the test.
        bool Droit(int id, string nom) => Magasin.TrouverUtilisateur(id).Droits["1:1"].SelectMany(f => f.Droits).Single(d => d.Nom == nom).Valeur;
        Assert.True(Droit(3, "websignature avancée"));
        // Sans fusion, les droits remplacent ceux d'Anne Martin.
        Assert.False(Droit(3, "websignature simple"));
        Assert.True(Droit(1, "websignature avancée"));
    }

    [Fact]
    public async Task AffecterDesUtilisateursAUnServiceDeplaceOuAjoute()
    {
        var page = await OuvrirPage();
        await Noeud(page, "Direction générale").GetByText("Direction générale").ClickAsync();
        // The expected count comes from the store. The null-conditional call with "== true" counts
        // a user whose Dans(1) is null as not being in service 1.
        await Expect(Lignes(page)).ToHaveCountAsync(Magasin.Utilisateurs.Count(u => u.Dans(1)?.Services.Any(a => a.IdentifiantService == 1) == true));
        await page.GetByRole(AriaRole.Button, new() { Name = "Affecter un utilisateur" }).ClickAsync();
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "Choisir Anne Martin" }).CheckAsync();
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "Choisir Sophie Leroy" }).CheckAsync();
        await Bouton(page.Locator(".mud-dialog"), "Valider").ClickAsync();
        // Each prompt is found by its user's name, and the click waits for that prompt to appear,
        // so the tuples must follow the order in which the page asks. Affecter adds an assignment,
        // while Déplacer replaces the existing ones.
        foreach (var (nom, choix) in new[] { ("Marc Bernard", "Affecter"), ("Sophie Leroy", "Déplacer"), ("Anne Martin", "Affecter") })
            await Bouton(page.Locator(".mud-dialog", new() { HasText = $"\"{nom}\" est déjà affecté" }), choix).ClickAsync();

        await Expect(Lignes(page).Filter(new() { HasText = "anne.martin" })).ToContainTextAsync("Direction générale");
        // The row text must end with the service just added.
        await Expect(Lignes(page).Filter(new() { HasText = "superadmin" })).ToHaveTextAsync(new System.Text.RegularExpressions.Regex("Direction générale$"));
        // Affecter kept user 3's earlier assignment to service 2.
        Assert.Contains(Affectations(3), a => a.IdentifiantService == 2);
        // Déplacer left user 1 with service 1 only, dropping every other assignment, including one
        // seeded by an earlier test in the class.
        Assert.Equal(new[] { 1 }, Affectations(1).Select(a => a.IdentifiantService));
    }

    [Fact]
    public async Task AffecterDesUtilisateursAUneFonctionDemandeAvantDeDeplacer()
    {
        // Seeded in service 1 before the page loads, so the tree shows the function without going
        // through the UI.
        Magasin.Fonctions.Add(new() { Identifiant = 90, Libelle = "Chargé de mission", IdentifiantService = 1, IdentifiantOrganisation = 1 });
        var page = await OuvrirPage();
        await Deplier(Noeud(page, "Direction générale"));
        await Deplier(Noeud(page, "Fonctions").Nth(1));
        await Noeud(page, "Chargé de mission").GetByText("Chargé de mission").ClickAsync();
        await page.GetByRole(AriaRole.Button, new() { Name = "Affecter un utilisateur" }).ClickAsync();
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "Choisir Anne Martin" }).CheckAsync();
        await page.GetByRole(AriaRole.Checkbox, new() { Name = "Choisir Marc Bernard" }).CheckAsync();
        await Bouton(page.Locator(".mud-dialog"), "Valider").ClickAsync();
        // Seul Marc Bernard occupe déjà une fonction (Directeur général) dans ce service.
        await Bouton(page.Locator(".mud-dialog", new() { HasText = "\"Marc Bernard\" occupe déjà une fonction" }), "Valider").ClickAsync();

        // Both chosen users are now listed for the function, whether or not they were asked to
        // confirm.
        await Expect(Lignes(page)).ToHaveCountAsync(2);
        await Expect(Lignes(page).Filter(new() { HasText = "anne.martin" })).ToContainTextAsync("Direction générale (Chargé de mission)");
        Assert.Contains(Affectations(3), a => a.IdentifiantService == 1 && a.IdentifiantFonction == 90);
        Assert.Contains(Affectations(2), a => a.IdentifiantService == 1 && a.IdentifiantFonction == 90);
    }
}

/// <summary>
/// Règles de l'arbre des services et fonctions et de la liste des utilisateurs.
/// </summary>
public class ServiceFonctionTreeTests
{
    /// <summary>
    /// Shared by every test in the class. Its identifier -1 matches the parent identifier that
    /// top-level services carry.
    /// </summary>
    private static readonly ServiceFonctionTree Racine = new("Service racine", TypeTreeItem.ServiceRacine) { IdentifiantService = -1 };

    [Fact]
    public void LesFonctionsDUnGroupeDeviennentDesNoeudsDeLeurService()
    {
        // ConvertirDepuisServices makes one node per service and attaches each node to the given
        // root.
        var service = ServiceFonctionTree.ConvertirDepuisServices(Racine, [new Service { Identifiant = 7, Libelle = "RH", IdentifiantParent = -1, NombreEnfants = 2 }]).Single();
        service.Fonctions = [new Fonction { Identifiant = 4, Libelle = "Secrétaire", IdentifiantService = 7, IdentifiantParent = -1, NombreEnfants = 1 }];
        // A group built from a service takes that service's Fonctions list rather than a copy.
        var groupe = new ServiceFonctionTree("Fonctions", service);

        // ConvertirDepuisFonctions turns the group's functions into nodes whose parent is the
        // group and whose service identifier is the group's service.
        var fonction = ServiceFonctionTree.ConvertirDepuisFonctions(groupe).Single();

        Assert.Equal((TypeTreeItem.Service, 7, Racine), (service.TypeTreeItem, service.IdentifiantService, service.Parent));
        Assert.Equal((TypeTreeItem.Fonction, 4, 7, 1, groupe), (fonction.TypeTreeItem, fonction.IdentifiantFonction, fonction.IdentifiantService, fonction.NombreEnfants, fonction.Parent));
        // Le groupe partage la liste de son service : une fonction ajoutée à l'un apparaît dans l'autre.
        groupe.Fonctions.Add(new Fonction { Identifiant = 5 });
        Assert.Equal(2, service.Fonctions.Count);
    }

    [Fact]
    public void LeServiceParentSeTrouveAuDessusDesFonctionsEtDesGroupes()
    {
        var groupe = new ServiceFonctionTree("Fonctions", Racine);
        // The chain is built by hand through Parent: group, then function, then sub-function, all
        // under the root.
        var fonction = new ServiceFonctionTree(new Fonction { Identifiant = 4, IdentifiantService = -1 }) { Parent = groupe };
        var sousFonction = new ServiceFonctionTree(new Fonction { Identifiant = 9, IdentifiantParent = 4, IdentifiantService = -1 }) { Parent = fonction };

        // ObtenirServiceParent climbs past function and group nodes until it reaches a service,
        // here the root.
        Assert.Same(Racine, sousFonction.ObtenirServiceParent());
        Assert.Same(Racine, groupe.ObtenirServiceParent());
    }

    [Fact]
    public void LesUtilisateursDuTableauGardentLeurEtatEtLeurAvatar()
    {
        // The in-memory configuration supplies the base address that Avatar reads under
        // Parametres:UrlSocleWeb.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Parametres:UrlSocleWeb"] = "http://serveur/" }).Build();
        var avatar = new Partage.Helpers.Avatar(configuration);
        var modeles = UtilisateurHelper.ObtenirModelesPourTableau([
            new() { Identifiant = 5, NomUtilisateur = "pmoreau", Nom = "Moreau", Prenom = "Paul", Type = 3, Avatar = "/Images/Avatar.png" },
            new() { Identifiant = 6, Avatar = "http://serveur/Avatar/Image/6?v=2" }]);

        // ToString gives the first name followed by the last name, for example "Paul Moreau".
        Assert.Equal((5, "pmoreau", "Paul Moreau", 3), (modeles[0].Identifiant, modeles[0].NomUtilisateur, modeles[0].ToString(), modeles[0].Type));
        // The default image path is replaced by an address built from the configured base and the
        // user's identifier.
        Assert.Equal("http://serveur/Avatar/Image/5", modeles[0].ObtenirAvatar(avatar));
        // An avatar address that already points at the server is returned unchanged, including its
        // query string.
        Assert.Equal("http://serveur/Avatar/Image/6?v=2", modeles[1].ObtenirAvatar(avatar));
    }
}
