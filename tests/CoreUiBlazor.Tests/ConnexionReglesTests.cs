/*
 * Tests the login page's rules without a browser. Each test builds the page object directly, sets
 * its non-public injected services through reflection and calls its non-public methods by name.
 * Page sets up a navigation manager rooted at the portal host, a fixed authentication with one
 * connection, and an options service whose HTTP calls all answer with the JSON given.
 */
using System.Net;
using System.Reflection;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Core.Services;
using PageConnexion = CoreUiBlazor.Pages.Index;

namespace CoreUiBlazor.Tests;

/// <summary>
/// Règles de la page de connexion sans navigateur : destination après connexion, sûreté des redirections,
/// adresse des boutons des méthodes de connexion.
/// </summary>
public class ConnexionReglesTests
{
    private sealed class Navigation : NavigationManager
    {
        /// <summary>
        /// Base and current address are both the portal root, so the page resolves relative
        /// redirections against this host.
        /// </summary>
        public Navigation() => Initialize("http://portail.example/", "http://portail.example/");
    }

    private sealed class Etat(AuthentificationState valeur) : IState<AuthentificationState>
    {
        public AuthentificationState Value => valeur;
        /// <summary>
        /// The empty accessors drop any subscription, so the state never reports a change.
        /// </summary>
        public event EventHandler StateChanged { add { } remove { } }
    }

    private sealed class Reponse(string json) : HttpMessageHandler
    {
        /// <summary>
        /// Every request gets status 200 and the same body, whatever its address or method.
        /// </summary>
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage r, CancellationToken c)
            => Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(json) });
    }

    /// <summary>La page avec ses services (options web servies par <paramref name="options"/>) et ses paramètres d'URL.</summary>
    private static PageConnexion Page(string options = "[]", int idLdap = 0, string returnUrl = null, string origin = null, string url = null)
    {
        var page = new PageConnexion { ReturnUrl = returnUrl, Origin = origin, Url = url };
        var authentification = new Authentification.Modeles.Authentification { ApiKey = "cle" };
        // The first test pairs this count of 1 with the option ChangerMotdePassePremiereConnexion
        // and expects the password page.
        authentification.Utilisateur.NombreConnexions = 1;
        authentification.Utilisateur.IdentifiantLdap = idLdap;
        // HttpClient needs a base address to send requests with relative addresses.
        Injecter(page, "Options", new OptionsWeb(new HttpClient(new Reponse(options)) { BaseAddress = new Uri("http://portail.example/") }));
        Injecter(page, "AuthentificationState", new Etat(new AuthentificationState(authentification)));
        Injecter(page, "Navigation", new Navigation());
        return page;
    }

    /// <summary>
    /// If the name matches no non-public instance property, GetProperty gives null and the call
    /// throws, so the test fails instead of running with a missing service.
    /// </summary>
    private static void Injecter(object o, string nom, object valeur)
        => o.GetType().GetProperty(nom, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(o, valeur);

    /// <summary>
    /// Invoke returns the method's result boxed, or null for a void method.
    /// </summary>
    private static object Appeler(object o, string nom, params object[] arguments)
        => o.GetType().GetMethod(nom, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(o, arguments);

    [Fact]
    public async Task LaPremiereConnexionMeneAuMotDePasseSaufPourUnCompteLdap()
    {
        const string options = "[{\"Cle\":\"ChangerMotdePassePremiereConnexion\",\"Valeur\":\"true\"}]";

        // [null] is an array holding one null argument. A bare null would be taken as the argument
        // array itself.
        Assert.Equal("profil?mdp=true", await (Task<string>)Appeler(Page(options, returnUrl: "parapheur", origin: "v5"), "ObtenirUrlAccueil", [null]));
        // Compte LDAP : le retour demandé par RedirectToLogin (origin=v5) l'emporte.
        Assert.Equal("parapheur", await (Task<string>)Appeler(Page(options, idLdap: 3, returnUrl: "parapheur", origin: "v5"), "ObtenirUrlAccueil", [null]));
    }

    [Fact]
    public void UneRedirectionVersUnAutreHoteEstOubliee()
    {
        var ailleurs = Page(returnUrl: "//ailleurs.example/piege", url: "parapheur");
        Appeler(ailleurs, "VerifierSecuriteUrlsRedirection");
        // Concatenating two nulls gives "", so this passes when both addresses are null or empty,
        // including the relative Url "parapheur".
        Assert.Equal("", ailleurs.ReturnUrl + ailleurs.Url);

        // The host differs from the base only in case, and the address is kept unchanged.
        var ici = Page(url: "http://PORTAIL.example/profil");
        Appeler(ici, "VerifierSecuriteUrlsRedirection");
        Assert.Equal("http://PORTAIL.example/profil", ici.Url);
    }

    [Fact]
    public void LeBoutonDUneMethodeTransmetLaPageDeRetour()
    {
        Assert.Equal("sso/demo/sso", Appeler(Page(), "GetRealRelativeUrl", "sso/demo/sso"));
        // ReturnUrl wins over Url, and it is passed URL-encoded in the url parameter without its
        // leading slash.
        Assert.Equal("sso/demo/sso?url=profil%3Fonglet%3D2", Appeler(Page(returnUrl: "/profil?onglet=2", url: "autre"), "GetRealRelativeUrl", "sso/demo/sso"));
    }
}
