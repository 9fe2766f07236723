// Stand-in de la bibliothèque partagée de l'éditeur Partage.Helpers.Services : navigateur (socle.js), détection et affichage.
using Microsoft.JSInterop;
using PSC.Blazor.Components.BrowserDetect;

namespace Partage.Helpers.Services
{
    /// <summary>Dimensions de la fenêtre (px).</summary>
    public class Dimensions
    {
        /// <summary>Largeur.</summary>
        public int Largeur { get; set; }
        /// <summary>Hauteur.</summary>
        public int Hauteur { get; set; }
    }

    /// <summary>Mesures du navigateur (fonctions de socle.js).</summary>
    public class BrowserService(IJSRuntime js)
    {
        /// <summary>Dimensions de la fenêtre.</summary>
        public async Task<Dimensions> GetDimensions() => await js.InvokeAsync<Dimensions>("socle.dimensions");

        /// <summary>Vrai sur tablette.</summary>
        public async Task<bool> IsTablet() => await js.InvokeAsync<bool>("socle.estTablette");

        /// <summary>Écrit dans la variable CSS la hauteur disponible (fenêtre, ou élément de classe <paramref name="classeConteneur"/>) moins les éléments des classes données et la marge.</summary>
        public Task SetCssHeightVariable(string variableCss, List<string> classesADeduire, int marge = 0, string classeConteneur = "")
            => SetCssHeightVariable(classeConteneur, variableCss, classesADeduire, marge);

        /// <summary>Écrit dans la variable CSS la hauteur de l'élément de classe <paramref name="classeConteneur"/> moins les éléments des classes données et la marge.</summary>
        public async Task SetCssHeightVariable(string classeConteneur, string variableCss, List<string> classesADeduire, int marge)
        {
            if (!string.IsNullOrEmpty(variableCss)) await js.InvokeVoidAsync("socle.hauteurCss", classeConteneur ?? "", variableCss, classesADeduire ?? [], marge);
        }
    }

    /// <summary>Informations détectées sur l'appareil (onglet « Device Info »).</summary>
    public class BrowserDetectService
    {
        /// <summary>Architecture du processeur.</summary>
        public string Cpu { get; private set; }
        /// <summary>Version du système.</summary>
        public string Os { get; private set; }
        /// <summary>Informations du navigateur.</summary>
        public BrowserInfo Info { get; private set; }

        /// <summary>Retient l'architecture du processeur.</summary>
        public void SetCPUInfo(string cpu) => Cpu = cpu;
        /// <summary>Retient la version du système.</summary>
        public void SetOSInfo(string version) => Os = version;
        /// <summary>Retient les informations du navigateur.</summary>
        public void SetBrowserInfo(BrowserInfo info) => Info = info;
    }

    /// <summary>Service d'affichage adaptatif (injecté, sans usage ici).</summary>
    public class Responsive { }
}
