using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.Playwright;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Le serveur de stand-in démarré dans le processus des tests (port libre de la boucle locale, données neuves) et
/// le Chromium de Debian piloté par Playwright.
/// </summary>
public sealed class Application : IAsyncLifetime
{
    private IPlaywright playwright;

    public WebApplication Serveur { get; private set; }

    public string Url { get; private set; }

    public IBrowser Navigateur { get; private set; }

    public async Task InitializeAsync()
    {
        // Le programme WebAssembly met souvent plus des 5 s par défaut à se charger.
        Assertions.SetDefaultExpectTimeout(30000);
        Serveur = global::Serveur.Hote.Creer(["--urls", "http://127.0.0.1:0", "--environment", "Development"]);
        await Serveur.StartAsync();
        Url = Serveur.Urls.First().TrimEnd('/') + "/";
        playwright = await Playwright.CreateAsync();
        Navigateur = await playwright.Chromium.LaunchAsync(new()
        {
            ExecutablePath = "/usr/bin/chromium",
            Args = ["--no-sandbox", "--disable-gpu", "--disable-background-networking", "--disable-component-update", "--disable-sync"]
        });
    }

    /// <summary>
    /// Une page dans un contexte neuf (stockages vides).
    /// </summary>
    public async Task<IPage> NouvellePage()
    {
        var contexte = await Navigateur.NewContextAsync(new() { BaseURL = Url });
        contexte.SetDefaultTimeout(30000);
        return await contexte.NewPageAsync();
    }

    /// <summary>
    /// Ouvre la page de connexion et se connecte avec le formulaire.
    /// </summary>
    public async Task<IPage> Connecter(string nom, string motDePasse)
    {
        var page = await NouvellePage();
        await page.GotoAsync("");
        await page.Locator("#login").FillAsync(nom);
        await page.Locator("#password").FillAsync(motDePasse);
        await page.GetByRole(AriaRole.Button, new() { Name = "Connexion", Exact = true }).ClickAsync();
        await Assertions.Expect(page).ToHaveURLAsync(new Regex("[^/]$|profil"));
        return page;
    }

    public async Task DisposeAsync()
    {
        await Navigateur.DisposeAsync();
        playwright.Dispose();
        await Serveur.StopAsync();
        await Serveur.DisposeAsync();
    }
}
