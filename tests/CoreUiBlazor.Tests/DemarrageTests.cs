using Microsoft.Playwright;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Le programme démarre : page de connexion avec les textes de l'hôte, page 404 pour un chemin inconnu.
/// </summary>
public class DemarrageTests(Application application) : IClassFixture<Application>
{
    [Fact]
    public async Task LaPageDeConnexionAfficheLesTextesDeLHote()
    {
        var page = await application.NouvellePage();
        await page.GotoAsync("");

        // Texte propre à l'hôte par défaut (donnees.json), à la place de celui de textes.json.
        await Assertions.Expect(page.GetByRole(AriaRole.Heading, new() { Name = "Bienvenue sur le portail" })).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator("#login")).ToBeVisibleAsync();
        await Assertions.Expect(page.GetByRole(AriaRole.Button, new() { Name = "Connexion", Exact = true })).ToBeVisibleAsync();
        await Assertions.Expect(page.Locator("#blazor-error-ui")).ToBeHiddenAsync();
        await Assertions.Expect(page.Locator("img[alt='Logo beltaRia']")).ToHaveAttributeAsync("src", new System.Text.RegularExpressions.Regex("^data:image/png;base64,|_images/logo/"));
    }

    [Fact]
    public async Task UnCheminInconnuAfficheLaPage404()
    {
        var page = await application.NouvellePage();
        await page.GotoAsync("nulle-part");

        await Assertions.Expect(page.Locator("link[href='css/404.css']")).ToHaveCountAsync(1);
        await Assertions.Expect(page.Locator("div.main.h-100 svg")).Not.ToHaveCountAsync(0);
    }
}
