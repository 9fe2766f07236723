// Stand-in de Plk.Blazor.DragDrop : enregistrement des services (aucun n'est utilisé).
using Microsoft.Extensions.DependencyInjection;

namespace Plk.Blazor.DragDrop
{
    /// <summary>Enregistrement des services.</summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>N'enregistre rien : aucun fichier n'utilise le glisser-déposer.</summary>
        public static IServiceCollection AddBlazorDragDrop(this IServiceCollection services) => services;
    }
}
