/*
 * Starts the Blazor WebAssembly client. It registers the code-page encodings, mounts App on the
 * #app element, and fills the container with logging, the Fluxor store, browser storage,
 * authentication, UI libraries and application services. Modules found by AssemblyScanning then
 * add their own services and have their ClientApiBase subclasses registered before the host runs.
 * Module registrations come after the core ones, so a module registering the same service type
 * wins when that type is resolved singly.
 */
using System.Globalization;
using System.Text;
using Authentification.Store;
using Blazor.Extensions.Logging;
using Blazored.LocalStorage;
using Blazored.SessionStorage;
using Compatibilite;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using MudBlazor.Services;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using Plk.Blazor.DragDrop;
using Syncfusion.Blazor;
using Syncfusion.Licensing;
using CacheSession = Module.Core.CacheSession;
using Module.Core;
using Module.Core.Services;
using Authentification.Service;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using Scrutor;
using CoreUiBlazor.Extensibilite;

namespace CoreUiBlazor
{
    
    /// <summary>
    /// The attribute declares an onmouseleave event carrying MouseEventArgs and allows
    /// stopPropagation and preventDefault on it in markup; the class needs no members because only
    /// the attribute is read.
    /// </summary>
    [EventHandler("onmouseleave", typeof(MouseEventArgs), enableStopPropagation: true, enablePreventDefault: true)]
    public class EventHandlers
    {
    }
    public class Program
    {

        /// <summary>
        /// Point d'entrée.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Task Main(string[] args)
        {
            // Enregistrement de la licence du composant Syncfusion
            SyncfusionLicenseProvider.RegisterLicense(
                "YOUR_SYNCFUSION_LICENSE_KEY");

            // Ajout support pour l'encodage WIN-1252 => ANSI
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            // Build de base blazor
            var builder = WebAssemblyHostBuilder.CreateDefault(args);
            // The string is a CSS selector, so the host page needs an element with id app for App
            // to render into.
            builder.RootComponents.Add<App>("#app");

            #region Logging

            // Messages go to the browser console; Debug and Trace entries fall below the
            // Information minimum and are dropped.
            builder.Services.AddLogging(loggingBuilder =>
            {
                loggingBuilder.AddBrowserConsole().SetMinimumLevel(LogLevel.Information);
            });

            #endregion Logging

            // Features, reducers and effects are discovered in this assembly and in the one
            // holding Reducers; the store only starts once App renders StoreInitializer.
            builder.Services.AddFluxor(options =>
            {
                options.ScanAssemblies(typeof(Program).Assembly, typeof(Reducers).Assembly);
            });

            builder.Services.AddBlazoredLocalStorage();
            builder.Services.AddBlazoredSessionStorage();

            // Memory Cache
            builder.Services.AddMemoryCache();

            builder.Services.AddAuthorizationCore();

            // Replaces the default authentication state provider, so the state cascaded by App
            // comes from this implementation; in WebAssembly, scoped services live for the whole
            // app session.
            builder.Services
                .AddScoped<AuthenticationStateProvider, Authentification.Service.ApiAuthenticationStateProvider>();
            builder.Services.AddScoped<IAuthService, AuthService>(); // Service d'authentification coeur
            builder.Services.AddScoped<BrowserService>();
            builder.Services.AddScoped<CertificatService>();
            builder.Services.AddScoped<Avatar>();
            builder.Services.AddScoped<ResourcesHelper>();

            // HttpClient ne contenant pas encore le jeton d'authentification pour l'envoi des premières requêtes
            builder.Services.AddScoped(_ =>
                new HttpClient { BaseAddress = new Uri(builder.Configuration.ObtenirUrlSocleWeb()), Timeout = TimeSpan.FromHours(1) });

            builder.Services.AddScoped<InitHttpClientService>(); // Service de setup du httpclient avec jeton d'authent
            builder.Services.AddScoped<InitWebsocketSession>();
            builder.Services.AddScoped<WebsocketFactory>();// Class de génération de connexion webscoket
            builder.Services.AddScoped<V4>(); // Compatilité
            builder.Services.AddScoped<CacheSession>(); // Gestion du cache applicatif

            // Mudblazor Service

            AddMudServices(builder);
            builder.Services.AddScoped<Services.ClipboardService>();
            builder.Services.AddScoped<OptionsWeb>();
            builder.Services.AddScoped<ProfilRecherche>();
            builder.Services.AddScoped<Utilisateur>();
            builder.Services.AddScoped<ServicesFonctions>();
            builder.Services.AddScoped<Services.Textes>();
            builder.Services.AddScoped<Services.Images>();
            builder.Services.AddScoped<Services.Hotes>();
            builder.Services.AddScoped<Services.Informations>();
            builder.Services.AddScoped<Services.Authentification>();
            builder.Services.AddScoped<Responsive>();
            builder.Services.AddScoped<BrowserDetectService>();

            builder.Services.AddBlazorDragDrop();

            builder.Services.AddSyncfusionBlazor();

            TraductionSyncfusion(builder);
            InjecterDependancesSpecifiquesModules(builder);
            InjecterDependancesClientsApi(builder);

            // The returned task runs for the lifetime of the app, so Main does not complete until
            // the host stops.
            return builder.Build().RunAsync();
        }

        /// <summary>
        /// Ajout Mudservices
        /// </summary>
        /// <param name="builder"></param>
        private static void AddMudServices(WebAssemblyHostBuilder builder)
        {
            // Snackbars appear at the bottom right, with the newest below older ones, and
            // duplicates are allowed; with 500 ms to show, 3000 ms visible and 500 ms to hide,
            // each stays about 4 seconds unless closed with its icon.
            builder.Services.AddMudServices(config =>
            {
                config.SnackbarConfiguration.PositionClass = Defaults.Classes.Position.BottomRight;

                config.SnackbarConfiguration.PreventDuplicates = false;
                config.SnackbarConfiguration.NewestOnTop = false;
                config.SnackbarConfiguration.ShowCloseIcon = true;
                config.SnackbarConfiguration.VisibleStateDuration = 3000;
                config.SnackbarConfiguration.HideTransitionDuration = 500;
                config.SnackbarConfiguration.ShowTransitionDuration = 500;
                config.SnackbarConfiguration.SnackbarVariant = Variant.Filled;
            });
        }

        /// <summary>
        /// Each module instance is added to Cache, then its assembly is scanned for subclasses of
        /// ClientApiBase. Each one is registered under its own concrete type with a new instance
        /// per resolution, so consumers inject the concrete client class rather than an interface.
        /// </summary>
        private static void InjecterDependancesClientsApi(WebAssemblyHostBuilder builder)
        {
            foreach (var module in AssemblyScanning.GetInstances<IModule>())
            {
                Cache.Ajouter(module); // Instanciation de l'assemblée pour initialiser l'identifiant du module
                builder.Services.Scan(a => a.FromAssembliesOf(module.GetType()).AddClasses(c => c.Where(cc =>
                        cc.IsSubclassOf(typeof(ClientApiBase))))
                    .AsSelf().WithTransientLifetime());
            }
        }

        /// <summary>
        /// Each IWebAssemblyHostBuilder found by scanning receives the builder itself to add
        /// services; this runs after the core registrations and before the API clients are scanned.
        /// </summary>
        private static void InjecterDependancesSpecifiquesModules(WebAssemblyHostBuilder builder)
        {
            foreach (var module in AssemblyScanning.GetInstances<IWebAssemblyHostBuilder>())
            {
                module.InjecterDependances(builder);
            }
        }

        /// <summary>
        /// The Syncfusion localizer is one shared instance, and the default thread cultures become
        /// fr-FR, so numbers format with a comma: 1.5 displays as 1,5.
        /// </summary>
        private static void TraductionSyncfusion(WebAssemblyHostBuilder builder)
        {
            builder.Services.AddSingleton(typeof(ISyncfusionStringLocalizer), typeof(Traduction.SyncfusionLocalizer));
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("fr-FR");
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo("fr-FR");
        }
    }
}
