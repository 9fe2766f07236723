/*
 * Runs the sign-in page. On first render it builds the theme and loads the host's texts, images,
 * an optional notice and the browser dimensions. It then tries automatic sign-in in a fixed order:
 * V4 ticket, URL token, URL ticket, then the stored key. If none of these succeeds, it shows the
 * form or jumps to a single external method. Every successful sign-in goes through
 * ObtenirUrlAccueil, which picks the destination from the first-connection rule, the validated
 * ReturnUrl or Url query values, a per-user stored link or the first top menu entry. The
 * query-bound properties are shared state: VerifierSecuriteUrlsRedirection may blank ReturnUrl and
 * Url, and AuthentificationLocalStorage overwrites Token.
 */
using Authentification.Service;
using Authentification.Store;
using Blazored.LocalStorage;
using beltaRia.Inter.Authentification;
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;
using CoreUiBlazor.Shared;
using CoreUiBlazor.Themes;
using DNTCaptcha.Blazor;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Module.Core;
using Module.Core.Services;
using MudBlazor;
using MudBlazor.Utilities;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Textes = CoreUiBlazor.Services.Textes;

namespace CoreUiBlazor.Pages
{
    public partial class Index : FluxorComponent
    {
        [Inject]
        CoreUiBlazor.Services.Authentification Auth { get; set; }
        [Inject]
        Compatibilite.V4 V4 { get; set; }
        [Inject]
        private NavigationManager NavigationManager { get; set; }
        [Inject]
        private Informations Informations { get; set; }
        [Inject]
        private Images Images { get; set; }
        [Inject]
        private Textes Textes { get; set; }
        [Inject]
        private Hotes Hotes { get; set; }
        [Inject]
        private OptionsWeb Options { get; set; }
        [Inject]
        private BrowserService BrowserService { get; set; }
        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        [Inject]
        private ISnackbar Snackbar { get; set; }
        [Inject]
        private HttpClient HttpClient { get; set; }
        [Inject]
        private ILocalStorageService LocalStorage { get; set; }
        [Inject]
        private IAuthService AuthService { get; set; }
        [Inject]
        private IDialogService DialogService { get; set; }
        [Inject]
        private NavigationManager Navigation { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        private MudForm form;
        private MudTheme theme;
        private string[] erreurs = Array.Empty<string>();

        public string Captcha { get; set; }
        public bool CaptchaAffiche { get; set; }
        public string CaptchaAttendu { get; set; }
        public bool Chargement { get; set; }
        public bool ConnexionEnCours { get; set; }
        public bool ConserverSessionActive { get; set; }

        /// <summary>
        /// Starts with the password method so the credentials form is still offered when
        /// InitMethodeAuth returns early, for example with Slug "beltaria"; otherwise
        /// InitMethodeAuth replaces the whole list.
        /// </summary>
        public List<MethodeAuthentification> MethodesAuth { get; set; } = new()
        {
            // La methode d'authentification de base (à ne surtout pas retirer)
            new() { Type = "password" },
        };

        /// <summary>
        /// Bound from the "ticket" query value, but Connexion also sends it as the typed password,
        /// which is why OnInitializedAsync clears it after the URL ticket attempt.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "ticket")]
        public string MotdePasse { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "usr")]
        public string NomUtilisateur { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "origin")]
        public string Origin { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
        public string ReturnUrl { get; set; }
        [Parameter]
        public string Slug { get; set; }
        /// <summary>
        /// Filled from the "token" query value, or by AuthentificationLocalStorage with the API key
        /// saved at an earlier sign-in.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "token")]
        public string Token { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "url")]
        public string Url { get; set; }
        /// <summary>
        /// Only the value "1" is checked, by InitMethodeAuth, to stop the automatic jump to a
        /// single external method; NoAutoconnect works the same way.
        /// </summary>
        [Parameter, SupplyParameterFromQuery(Name = "invalid")]
        public string InvalideSso { get; set; }
        [Parameter, SupplyParameterFromQuery(Name = "noautoconnect")]
        public string NoAutoconnect { get; set; }



        protected override async Task OnInitializedAsync()
        {
            // Stays true for the whole initialization and is reset in the finally block, so it is
            // cleared even when a step throws.
            ConnexionEnCours = true;

            // Instanciation du composant de style
            var nomTheme = Configuration.ObtenirTheme();
            theme = Factory.CreerInstance(nomTheme);
            // Overrides the factory theme's primary colour with the configured value.
            theme.PaletteLight.Primary = new MudColor(Configuration["Parametres:Couleur"]);

            try
            {
                var captcha = await Options.Obtenir("Captcha");
                CaptchaAffiche = captcha == "true";

                var hote = await Hotes.ObtenirHoteParUrl();
                // Texts, images and the notice depend only on the host identifier, so they run
                // concurrently with the two browser queries added below.
                var taches = new List<Task>()
                {
                    Textes.Initialiser(hote.Identifiant),
                    Images.Initialiser(hote.Identifiant),
                    ChargerAvertissement(hote.Identifiant)
                };

                var taskDimensions = BrowserService.GetDimensions();
                var taskEstTablette = BrowserService.IsTablet();
                taches.Add(taskDimensions);
                taches.Add(taskEstTablette);

                await Task.WhenAll(taches);

                // Both tasks were awaited by WhenAll, so reading Result here does not block.
                Ui.Dimensions = taskDimensions.Result;
                Ui.EstTablette = taskEstTablette.Result;

                Cache.InitialiserElementsMenu();

                var ticket = await Auth.ObtenirTicketViaConnexionV4();
                
                
                // Connexion automatique avec le ticket V4
                if (!string.IsNullOrEmpty(ticket))
                {
                    var nom = await Auth.ObtenirNomUtilisateurViaConnexionV4();
                    // A successful login has already navigated away, so initialization ends; a
                    // missing name or a failed login falls through to the next method.
                    if (!string.IsNullOrEmpty(nom) && await AuthentificationTicket(nom, ticket)) return;
                }

                // Sinon, déconnexion de la V4 car l'utilisateur est sur la page de connexion
                var authentification = await Options.Obtenir("authentification");
                // Reached whenever the V4 ticket sign-in did not complete.
                await V4.Deconnexion(authentification, false);
                
                // Connexion automatique avec l'API key de l'URL
                if (await AuthentificationToken()) return;
                
                // Connexion automatique avec le ticket de l'URL
                if (await AuthentificationTicket()) return;

                // Clears the URL ticket so it is not reused as the password that Connexion sends.
                MotdePasse = string.Empty;
                if (await AuthentificationLocalStorage()) return;

                // Only reached when no automatic sign-in succeeded.
                await InitMethodeAuth();
            }
            finally
            {
                ConnexionEnCours = false;
            }
        }

        /// <summary>
        /// Reuses the API key that Connexion saved when ConserverSessionActive was set. Overwriting
        /// Token is harmless here, because the query token has already failed or was empty.
        /// </summary>
        private async Task<bool> AuthentificationLocalStorage()
        {
            var cle = await LocalStorage.GetItemAsync<string>("connexion");
            if (string.IsNullOrEmpty(cle)) return false;

            Token = cle;
            return await AuthentificationToken();
        }

        private async Task<bool> AuthentificationTicket()
        {
            return await AuthentificationTicket(NomUtilisateur, MotdePasse);
        }

        private async Task<bool> AuthentificationTicket(string nomUtilisateur, string motDePasse)
        {
            // Both values are required; if either is empty, the method returns false without
            // calling the service.
            if (string.IsNullOrEmpty(nomUtilisateur) || string.IsNullOrEmpty(motDePasse)) return false;
            if (!await AuthService.Login(nomUtilisateur, motDePasse)) return false;

            // Passes the user name so ObtenirUrlAccueil can make V4 redirections for this user.
            var url = await ObtenirUrlAccueil(nomUtilisateur);
            Navigation.NavigateTo(url);

            return true;
        }

        private async Task<bool> AuthentificationToken()
        {
            if (string.IsNullOrEmpty(Token))
                return false;

            // No user name is known on this path, so ObtenirUrlAccueil receives null for its V4
            // redirections.
            if (!await AuthService.LoginAvecApiKey(Token)) return false;

            var url = await ObtenirUrlAccueil();
            Navigation.NavigateTo(url);

            return true;
        }

        private async Task AuthOnKeyUp(KeyboardEventArgs e)
        {
            // Lets the Enter key submit through Connexion and all of its checks.
            if(e.Key == "Enter")
            {
                await Connexion();
            }
        }

        private async Task ChargerAvertissement(int idHote)
        {
            var information = await Informations.ObtenirInformation(idHote);
            // Missing, blank or whitespace-only content shows nothing.
            var contenu = information.Contenu?.Trim();

            if (string.IsNullOrEmpty(contenu))
            {
                return;
            }

            var hachage = SHA512.HashData(Encoding.UTF8.GetBytes(contenu));
            // SHA-512 gives 64 bytes, which BitConverter writes as "AB-12-...". Removing the
            // dashes leaves 128 uppercase hex characters that identify this exact notice text.
            var hashString = BitConverter.ToString(hachage).Replace("-", string.Empty);

            // For one-time notices, the dialog is skipped when the stored hash matches; any change
            // to the content changes the hash, so the notice is shown again.
            if (information.Frequence == (int)TypeFrequence.UneFois)
            {
                var hash = await LocalStorage.GetItemAsync<string>("informations");
                if (!string.IsNullOrEmpty(hash) && hash == hashString)
                {
                    return;
                }
            }

            // With ActiverDate, the notice shows only between DateDebut and DateFin inclusive,
            // compared in local time.
            if (information.ActiverDate && (DateTime.Now < information.DateDebut || DateTime.Now > information.DateFin))
            {
                return;
            }

            var parametres = new DialogParameters() { { "Contenu", contenu } };
            var options = new DialogOptions()
            {
                MaxWidth = MaxWidth.ExtraLarge,
                BackdropClick = false
            };

            // Because BackdropClick is false, the dialog closes only through its own actions;
            // awaiting Result holds the hash write until it closes.
            var dialog = await DialogService.ShowAsync<AvertissementAccueilDialog>("Informations", parametres, options);
            await dialog.Result;

            // Written for every frequency, so the key always holds the hash of the last notice
            // shown.
            await LocalStorage.SetItemAsync<string>("informations", hashString);
        }

        private async Task Connexion()
        {
            // Validation fills erreurs, and any entry stops the sign-in.
            await form.Validate();

            if (erreurs.Any())
            {
                return;
            }

            // A captcha mismatch only shows a warning and leaves the user on the form.
            if (CaptchaAffiche && CaptchaAttendu != Captcha)
            {
                Snackbar.Add(Resources.CodeSecuriteInvalide, Severity.Warning);
                return;
            }

            // Covers the login and the redirection; the finally block resets it after the early
            // return and after an exception too.
            Chargement = true;

            try
            {
                if (!await AuthService.Login(NomUtilisateur, MotdePasse))
                {
                    Snackbar.Add(Resources.ConnexionImpossible, Severity.Warning);
                    return;
                }

                // Conservation de la session (donc ApiKey) si demandé
                if (ConserverSessionActive)
                {
                    // The key comes from the authentication state; AuthentificationLocalStorage
                    // reads it back on a later visit.
                    await LocalStorage.SetItemAsync("connexion", AuthentificationState.Value.Authentification.ApiKey);
                }

                var url = await ObtenirUrlAccueil(NomUtilisateur);
                Navigation.NavigateTo(url);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and written to the console, not rethrown.
                Snackbar.Add(ex.Message, Severity.Error);
                Console.WriteLine(ex);
            }
            finally
            {
                Chargement = false;
            }
        }

        /// <summary>
        /// Si un ReturnUrl existe déjà, on ajoute la redirection URL, sinon on le créé
        /// </summary>
        /// <param name="relativeUrl"></param>
        /// <returns></returns>
        private string GetRealRelativeUrl(string relativeUrl)
        {
            // ReturnUrl takes priority over Url. Example: ReturnUrl "/dossiers/12" with
            // relativeUrl "auth/carte" gives "auth/carte?url=dossiers%2F12": the leading slash is
            // trimmed and the rest escaped.
            var redirectionUrl = ReturnUrl;
            if (string.IsNullOrEmpty(redirectionUrl))
            {
                redirectionUrl = Url;
            }
            if (string.IsNullOrEmpty(redirectionUrl))
            {
                return relativeUrl;
            }
            redirectionUrl = redirectionUrl.TrimStart('/');

            return relativeUrl + "?url=" + Uri.EscapeDataString(redirectionUrl);
        }

        private async Task InitMethodeAuth()
        {
            // With this slug, the list is not loaded and the default password method stays.
            if (Slug == "beltaria") return;

            var slug = string.IsNullOrEmpty(Slug) ? "default" : Slug;
            var methods = await Auth.ListerMethodes(slug);
            // Replaces the default list, so the password method remains only if the service
            // returns it.
            MethodesAuth = methods.ToList();

            // Au moins une méthode avec les identifiants sont disponible.
            if (MethodesAuth.Any(m => m.Type == "password")) return;

            // Sinon, il faut au moins 1 méthode de connexion. S'il y a trop de choix
            if (MethodesAuth.Count != 1) return;

            // Si on revient d'une redirection SSO invalide, on ne prend pas la méthode unique
            if (InvalideSso == "1") return;
            // Either query flag keeps the user on the page with the single method shown, instead
            // of redirecting.
            if (NoAutoconnect == "1") return;

            // Redirection directe sur la méthode d'auth disponible (cas de la carte à puce uniquement)
            var url = MethodesAuth.First().UrlRelative;
            // Passing true reloads the page from the server instead of routing inside the app, and
            // ReturnUrl or Url is carried along in the url query.
            Navigation.NavigateTo(GetRealRelativeUrl(url), true);
        }

        private async Task<string> ObtenirUrlAccueil(string nomUtilisateur = null)
        {
            var redirectionObligatoire = await Options.Obtenir("ChangerMotdePassePremiereConnexion");
            // Users with at most one connection and no positive IdentifiantLdap must change their
            // password first. This check comes before every other target, so the redirection
            // values are not even examined in that case.
            if(redirectionObligatoire == "true" && AuthentificationState.Value.Authentification.Utilisateur.NombreConnexions <= 1 && 
                AuthentificationState.Value.Authentification.Utilisateur.IdentifiantLdap <= 0)
            {
                return $"profil?mdp=true";
            }

            // May blank ReturnUrl and Url when they point to another host, so the checks below
            // only see same-host values.
            VerifierSecuriteUrlsRedirection();

            // With Origin "v5", the ReturnUrl is returned for direct navigation.
            if (!string.IsNullOrEmpty(ReturnUrl) && Origin == "v5")
            {
                return ReturnUrl;
            }

            if (!string.IsNullOrEmpty(ReturnUrl) )
            {
                var relative = ReturnUrl;
                // Drops one leading slash before handing the path to V4, which performs the
                // redirection; the caller receives an empty string.
                if (relative[0] == '/') relative = relative[1..];
                await V4.Redirection(nomUtilisateur, relative);
                return string.Empty;
            }

            // Super administrators skip the organisation's home page.
            if(!AuthentificationState.Value.Authentification.Roles.Contains("SuperAdministrateur"))
            {
                var urlAccueil = await V4.ObtenirUrlAccueil(AuthentificationState.Value.Authentification.Organisation.Identifiant);
                if(!string.IsNullOrEmpty(urlAccueil))
                {
                    await V4.Redirection(nomUtilisateur, urlAccueil);
                    return string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(Url))
            {
                return Url;
            }

            var url = await LocalStorage.GetItemAsStringAsync($"lien-{AuthentificationState.Value.Authentification.Utilisateur.Identifiant}");
            // The raw stored string can carry JSON quotes, which are removed before use.
            url = url?.Replace("\"", "");
            if (!string.IsNullOrEmpty(url))
            {
                // Also saved under "urlRetour", as is the menu entry below.
                await LocalStorage.SetItemAsync("urlRetour", url);
                return url;
            }

            // Returns the first top-menu entry of the first module that has one, trying modules in
            // the order Cache returns them.
            var modules = Cache.ObtenirModules();
            foreach (var module in modules)
            {
                var elementsMenu = await Cache.ObtenirNavigation(module, HttpClient, AuthentificationState.Value.Authentification);
                elementsMenu = elementsMenu.Where(n => n.Menu == Module.Core.Menu.Haut);
                if (elementsMenu.Any())
                {
                    url = elementsMenu.First().Url;
                    await LocalStorage.SetItemAsync("urlRetour", url);
                    return url;
                }
            }

            // Fallback when no other target is found.
            return "profil";
        }

        private async Task OpenMotDePasseOublie()
        {
            var options = new DialogOptions()
            {
                BackdropClick = false
            };

            // Waits until the password recovery dialog is closed.
            var dialog = await DialogService.ShowAsync<RecuperationMotDePasse>(Resources.MotDePasseOublie, options);
            await dialog.Result;
        }

        private void VerifierSecuriteUrlsRedirection()
        {
            // Checks ReturnUrl when present and Url otherwise, the same priority as in
            // ObtenirUrlAccueil.
            var redirectionUrl = string.IsNullOrEmpty(ReturnUrl) ? Url : ReturnUrl;
            if (string.IsNullOrEmpty(redirectionUrl)) return;

            // Relative values are resolved against the current page, so "/dossiers" keeps the
            // current host and passes, while "//autre-hote/page" resolves to autre-hote and fails.
            // Only the host is compared, case-insensitively; scheme and port are not compared.
            var baseUri = new Uri(Navigation.Uri);

            // Cas valide : redirection (relative ou absolue) vers le même hôte que l'application actuelle
            if (Uri.TryCreate(baseUri, redirectionUrl, out var redirectionUri) &&
                Uri.Compare(baseUri, redirectionUri,
                    UriComponents.Host, UriFormat.SafeUnescaped,
                    StringComparison.OrdinalIgnoreCase) == 0)
            {
                return;
            }

            // On effectue des remises à la normale des propriétés dans le cas où l'utilisateur a tenté de rediriger vers un autre hôte
            // Cela permet d'éviter les redirections non autorisées vers des hôtes externes et dans le cas inverse la mise à zéro permettra 
            // simplement de passer dans le process habituel
            ReturnUrl = string.Empty;
            // Both values are cleared even if only one was set, so ObtenirUrlAccueil goes on to
            // its default targets.
            Url = string.Empty;

            // The rejection is only logged to the console; the user sees no message.
            Console.WriteLine(Resources.SecuriteRedirectionImpossible);
        }
    }
}
