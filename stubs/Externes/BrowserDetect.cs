// Stand-in de PSC.Blazor.Components.BrowserDetect : lit navigator par JS (externes.js) et publie BrowserInfo.
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace PSC.Blazor.Components.BrowserDetect
{
    /// <summary>Informations sur le navigateur et l'appareil.</summary>
    public class BrowserInfo
    {
        /// <summary>Nom du navigateur.</summary>
        public string BrowserName { get; set; }
        /// <summary>Version du navigateur.</summary>
        public string BrowserVersion { get; set; }
        /// <summary>Système d'exploitation.</summary>
        public string OSName { get; set; }
        /// <summary>Version du système.</summary>
        public string OSVersion { get; set; }
        /// <summary>Architecture du processeur (vide si inconnue).</summary>
        public string OSArchitecture { get; set; }
        /// <summary>Plate-forme déclarée par le navigateur.</summary>
        public string Platform { get; set; }
        /// <summary>Chaîne User-Agent.</summary>
        public string UserAgent { get; set; }
        /// <summary>Langue du navigateur.</summary>
        public string Language { get; set; }
        /// <summary>Largeur de l'écran (px).</summary>
        public int ScreenWidth { get; set; }
        /// <summary>Hauteur de l'écran (px).</summary>
        public int ScreenHeight { get; set; }
        /// <summary>Téléphone.</summary>
        public bool IsMobile { get; set; }
        /// <summary>Tablette.</summary>
        public bool IsTablet { get; set; }
    }

    /// <summary>Détecte le navigateur après le premier rendu (rien n'est affiché).</summary>
    public class BrowserDetect : ComponentBase
    {
        [Inject] private IJSRuntime JS { get; set; }

        /// <summary>Reçoit l'architecture du processeur.</summary>
        [Parameter] public EventCallback<string> OSArchitectureUpdate { get; set; }
        /// <summary>Reçoit la version du système.</summary>
        [Parameter] public EventCallback<string> OSVersionUpdate { get; set; }
        /// <summary>Informations détectées.</summary>
        [Parameter] public BrowserInfo BrowserInfo { get; set; }
        /// <summary>Publie les informations détectées.</summary>
        [Parameter] public EventCallback<BrowserInfo> BrowserInfoChanged { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (!firstRender) return;
            BrowserInfo = await JS.InvokeAsync<BrowserInfo>("externes.navigateur");
            await OSArchitectureUpdate.InvokeAsync(BrowserInfo.OSArchitecture);
            await OSVersionUpdate.InvokeAsync(BrowserInfo.OSVersion);
            await BrowserInfoChanged.InvokeAsync(BrowserInfo);
        }
    }
}
