// Stand-in de Syncfusion.Licensing, Syncfusion.Blazor (services, localisation, Operator) : licence toujours refusée.
using System.Resources;
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Licensing
{
    /// <summary>Contrôle de licence : toute clé est refusée (aucune clé n'est fournie ici).</summary>
    public static class SyncfusionLicenseProvider
    {
        /// <summary>Vrai seulement pour une licence acceptée : jamais dans ce stand-in.</summary>
        internal static bool Valide { get; private set; }

        /// <summary>Enregistre la clé : elle est refusée, les composants afficheront un avis.</summary>
        public static void RegisterLicense(string licence)
        {
            Valide = false;
            Console.WriteLine("licence Syncfusion non valide");
        }
    }
}

namespace Syncfusion.Blazor
{
    /// <summary>Opérateurs de recherche.</summary>
    public enum Operator { Contains }

    /// <summary>Fournit les textes des composants.</summary>
    public interface ISyncfusionStringLocalizer
    {
        /// <summary>Texte d'une clé.</summary>
        string GetText(string key);

        /// <summary>Ressources des textes.</summary>
        ResourceManager ResourceManager { get; }
    }

    /// <summary>Enregistrement des services.</summary>
    public static class SyncfusionBlazorExtensions
    {
        /// <summary>Rien à enregistrer : les composants de ce stand-in n'utilisent aucun service.</summary>
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services) => services;
    }

    /// <summary>Avis affiché par les composants sans licence valide.</summary>
    internal static class AvisLicence
    {
        internal static void Ecrire(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder b, int seq)
        {
            if (Licensing.SyncfusionLicenseProvider.Valide) return;
            b.AddMarkupContent(seq, "<div class=\"e-licence\" style=\"font-size:12px;color:#b00020\">licence Syncfusion non valide</div>");
        }
    }
}
