// Stand-in de Blazor.Extensions.Logging : la journalisation console de WebAssembly (déjà ajoutée par l'hôte).
using Microsoft.Extensions.Logging;

namespace Blazor.Extensions.Logging
{
    /// <summary>Journalisation dans la console du navigateur.</summary>
    public static class LoggingBuilderExtensions
    {
        /// <summary>WebAssemblyHostBuilder inscrit déjà le journal de la console du navigateur : rien d'autre à ajouter.</summary>
        public static ILoggingBuilder AddBrowserConsole(this ILoggingBuilder builder) => builder;
    }
}
