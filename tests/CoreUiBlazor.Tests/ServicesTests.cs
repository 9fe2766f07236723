/*
 * Tests the text, image and host services by giving each one an HttpClient whose handler answers
 * only from a fixed path-to-body table, plus a navigation manager placed at a chosen page address.
 * Each test builds a service, calls its initialisation or lookup, and checks the result it
 * produces from the default data and the host-specific data. A path missing from the table returns
 * 404, so a test only serves the requests it expects the service to make.
 */
using System.Net;
using System.Text;
using CoreUiBlazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Règles des services des hôtes sans navigateur : fusion des textes, choix des images, hôte choisi par l'URL.
/// </summary>
public class ServicesTests
{
    private const string Origine = "http://portail.example/";

    /// <summary>
    /// Concrete NavigationManager. The base is always the shared origin and the current address is
    /// the one given, so a test can put the page at any address under the origin.
    /// </summary>
    private sealed class Navigation : NavigationManager
    {
        public Navigation(string uri) => Initialize(Origine, uri);
    }

    /// <summary>Répond aux chemins connus (chemin et requête), 404 aux autres.</summary>
    private sealed class FauxServeur(Dictionary<string, byte[]> reponses) : HttpMessageHandler
    {
        /// <summary>
        /// Matching uses PathAndQuery, so the request must match a key exactly, including parameter
        /// order such as cle before idHote.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage r, CancellationToken c)
            => Task.FromResult(reponses.TryGetValue(r.RequestUri.PathAndQuery, out var octets)
                ? new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(octets) }
                : new HttpResponseMessage(HttpStatusCode.NotFound));
    }

    /// <summary>
    /// Each body is stored as UTF-8 bytes. The base address is the origin, so the relative paths
    /// the services request resolve to the table keys.
    /// </summary>
    private static HttpClient Client(Dictionary<string, string> reponses)
        => new(new FauxServeur(reponses.ToDictionary(r => r.Key, r => Encoding.UTF8.GetBytes(r.Value)))) { BaseAddress = new Uri(Origine) };

    [Fact]
    public async Task LesTextesDeLHoteCompletentLesTextesParDefaut()
    {
        // The default file defines bienvenue and connexion. Host 2 overrides bienvenue and adds a
        // key, autre, that has no default.
        var textes = new Textes(Client(new()
        {
            ["/_configurations/textes.json"] = """{"bienvenue":"Bienvenue","connexion":"Connexion"}""",
            ["/Options/Textes?idHote=2"] = """[{"Cle":"bienvenue","Valeur":"Bonjour"},{"Cle":"autre","Valeur":"Autre"}]"""
        }), new Navigation(Origine));

        await textes.Initialiser(2);

        Assert.Equal("Bonjour", textes.Obtenir("bienvenue"));
        Assert.Equal("Connexion", textes.Obtenir("connexion"));
        // A key found in neither source returns the fallback that was passed in.
        Assert.Equal("défaut", textes.Obtenir("inconnu", "défaut"));
        // autre is missing from the result, so host texts only replace keys that already exist in
        // the defaults; bienvenue becomes Bonjour and connexion keeps its default.
        Assert.Equal(new Dictionary<string, string> { ["bienvenue"] = "Bonjour", ["connexion"] = "Connexion" }, textes.ObtenirTextes());
    }

    [Fact]
    public async Task LImageDeLHotePasseAvantLImageParDefaut()
    {
        // Only Parametres:UrlSocleWeb is configured, set to the same origin the client uses.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string> { ["Parametres:UrlSocleWeb"] = Origine }).Build();
        var images = new Images(Client(new()
        {
            ["/Options/Images?idHote=2"] = """["accueil.logo"]""",
            ["/Options/Image?cle=accueil.logo&idHote=2"] = "PNG"
        }), new Navigation(Origine), configuration);

        await images.Initialiser(2);

        // The host image comes back as a PNG data URL built from the base64 of the raw bytes
        // served, here the three bytes of "PNG".
        Assert.Equal("data:image/png;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes("PNG")), images.Obtenir("accueil.logo"));
        // A key the host does not list falls back to a static path built from the key:
        // accueil.principale gives /_images/accueil/principale.svg.
        Assert.Equal("/_images/accueil/principale.svg", images.Obtenir("accueil.principale"));
    }

    /// <summary>
    /// Case 1: the address contains hote=secondaire, so host 2 wins even though host 1 with an
    /// empty Url comes first. Case 2: nothing matches, so the host with a null Url, 1, is used.
    /// Case 3: nothing matches and there is no such host, giving -1.
    /// </summary>
    [Theory]
    [InlineData("http://portail.example/?hote=secondaire", """[{"Identifiant":1,"Url":""},{"Identifiant":2,"Url":"hote=secondaire"}]""", 2)]
    [InlineData("http://portail.example/connexion/demo", """[{"Identifiant":2,"Url":"hote=secondaire"},{"Identifiant":1,"Url":null}]""", 1)]
    [InlineData("http://portail.example/", """[{"Identifiant":2,"Url":"hote=secondaire"}]""", -1)]
    public async Task LHoteEstChoisiParLAdresseDeLaPage(string adresse, string hotes, int attendu)
    {
        var service = new Hotes(Client(new() { ["/Hote/Obtenir"] = hotes }), new Navigation(adresse));

        Assert.Equal(attendu, (await service.ObtenirHoteParUrl()).Identifiant);
    }
}
