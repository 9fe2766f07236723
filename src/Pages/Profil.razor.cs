/*
 * Builds the profile page: a strip of tabs listing profile sections and, next to it, the component
 * of the selected section. OnInitializedAsync fills profils with seven built-in sections and then
 * adds one section for each cached module that implements IProfil, assigning the list before
 * anything awaits. activePanelIndex holds the selected tab; the tab strip's change callback
 * updates it, and the render uses it to pick which section fragment to show. After the first
 * render the page subscribes itself to viewport changes. Each notification refreshes the stored
 * dimensions and tablet flag through BrowserService and re-renders, which switches the layout
 * between row and column.
 */
using Blazored.LocalStorage;
using BlazorAnimate;
using CoreUiBlazor.Services;
using CoreUiBlazor.Shared;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CoreUiBlazor.Pages
{
    [Authorize]
    [Route("/profil")]
    public partial class Profil : ComponentBase, IBrowserViewportObserver
    {
        /// <summary>
        /// Received from the enclosing layout and passed on to the selected section through a
        /// CascadingValue in the render tree.
        /// </summary>
        [CascadingParameter]
        private MainLayout MainLayout { get; set; } = null!;

        [Inject]
        private IBrowserViewportService BrowserViewportService { get; set; } = default!;

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null!;

        [Inject]
        private BrowserService BrowserService { get; set; } = null!;

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; } = null!;

        /// <summary>
        /// Filled from the query string key "mdp", for example /profil?mdp=true, and forwarded only
        /// to the MonProfil section.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "mdp")]
        public bool AfficherMotdePasse { get; set; }

        /// <summary>
        /// Each read builds a new Guid, so two reads never return the same value.
        /// </summary>
        public Guid Id => Guid.NewGuid();

        /// <summary>
        /// Index into profils; the default 0 selects the first built-in section, "Mon profil".
        /// </summary>
        private int activePanelIndex = 0;

        // List of Profile Panels here
        private List<Module.Core.Modeles.Profil> profils = null!;

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Subscription and the script call happen once, after the first render, when
            // JavaScript interop is available.
            if (firstRender)
            {
                // Subscribe to changes of the viewport component
                BrowserViewportService.SubscribeAsync(this, fireImmediately: true);

                // Set the accessibility tabs
                _ = JsRuntime.InvokeVoidAsync("setAccessibilityTabs");
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Called by the viewport service on each reported change. The two awaited BrowserService
        /// calls run one after the other, and StateHasChanged goes through InvokeAsync because the
        /// callback may arrive outside the renderer's context.
        /// </summary>
        public async Task NotifyBrowserViewportChangeAsync(BrowserViewportEventArgs browserViewportEventArgs)
        {
            Ui.Dimensions = await BrowserService.GetDimensions();
            Ui.EstTablette = await BrowserService.IsTablet();
            await InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Explicit interface implementation: resize reports are throttled to at most one every 500
        /// ms, and the initial event is not suppressed.
        /// </summary>
        ResizeOptions IBrowserViewportObserver.ResizeOptions { get; } = new ResizeOptions
        {
            ReportRate = 500,
            SuppressInitEvent = false
        };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Animate>(0);
            builder.AddComponentParameter(1, "Animation", Animations.FadeIn);
            builder.AddComponentParameter(2, "style", "height:100%");
            builder.AddComponentParameter(3, "Duration", TimeSpan.FromSeconds(1.2));
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudPaper>(5);
                // Evaluated on every render; in mobile or portrait mode the class ends with
                // "flex-column", which stacks the tab strip and the section card, otherwise
                // "flex-row" puts them side by side.
                contenu.AddComponentParameter(6, "Class", "h-100 profil-container d-flex " + (Ui.EstMobileOuPortrait() ? "flex-column" : "flex-row"));
                contenu.AddComponentParameter(7, "MaxWidth", "MaxWidth.False");
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(papier =>
                {
                    papier.OpenComponent<MudTabs>(9);
                    papier.AddComponentParameter(10, "Class", "profil-tab ml-2 mr-0 pr-0 flex-grow-0");
                    papier.AddComponentParameter(11, "HideSlider", true);
                    // Tabs move to the bottom in the stacked layout and stay on the left in the
                    // row layout.
                    papier.AddComponentParameter(12, "Position", Ui.EstMobileOuPortrait() ? Position.Bottom : Position.Left);
                    papier.AddComponentParameter(13, "Rounded", true);
                    papier.AddComponentParameter(14, "ApplyEffectsToContainer", true);
                    // ActivePanelIndex and ActivePanelIndexChanged together form a manual two-way
                    // binding: the callback writes the new index back, and the next render passes
                    // it back to MudTabs.
                    papier.AddComponentParameter(15, "ActivePanelIndex", activePanelIndex);
                    papier.AddComponentParameter(16, "ActivePanelIndexChanged", EventCallback.Factory.Create<int>(this, index => activePanelIndex = index));
                    papier.AddAttribute(17, "ChildContent", (RenderFragment)(onglets =>
                    {
                        // Each panel gets only an icon and a label, with no child content, so the
                        // panels act purely as tab headers; the section content is rendered
                        // separately in the card below, and the style block hides the vertical
                        // panels area.
                        foreach (var profil in profils)
                        {
                            onglets.OpenComponent<MudTabPanel>(18);
                            onglets.AddComponentParameter(19, "Class", "mt-2 h-100 profil-tab-panel");
                            onglets.AddComponentParameter(20, "Icon", profil.Icone);
                            onglets.AddComponentParameter(21, "Text", profil.Libelle);
                            onglets.CloseComponent();
                        }
                    }));
                    papier.CloseComponent();
                    papier.AddMarkupContent(22, "\r\n\r\n        ");
                    papier.OpenComponent<MudItem>(23);
                    papier.AddComponentParameter(24, "Class", "profil-tab-card d-flex flex-column p-4 flex-grow-1");
                    papier.AddAttribute(25, "ChildContent", (RenderFragment)(carte =>
                    {
                        // IsFixed tells the framework not to track the value for changes, so
                        // descendants are not re-rendered if the MainLayout reference changes.
                        carte.OpenComponent<CascadingValue<MainLayout>>(26);
                        carte.AddComponentParameter(27, "Value", MainLayout);
                        carte.AddComponentParameter(28, "IsFixed", true);
                        carte.AddComponentParameter(29, "ChildContent", (RenderFragment)(cascade =>
                        {
                            // Renders the fragment of the selected section; with the constant
                            // sequence number, switching tabs replaces the previous section
                            // component with the new one.
                            cascade.AddContent(30, profils[activePanelIndex].Composant);
                        }));
                        carte.CloseComponent();
                    }));
                    papier.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(31, "\r\n\r\n\r\n");
            // Page-scoped CSS emitted as raw markup after the animated content; it styles the
            // tabs, makes the card and tab strip scroll vertically, and hides the panels area
            // inside .profil-tab.
            builder.AddMarkupContent(32, "<style>\r\n" +
                "    .mud-tabs-vertical {\r\n        padding-right: 1vw;\r\n    }\r\n\r\n" +
                "    .profil-tab-panel {\r\n        padding-right: 10vw !important;\r\n        color: var(--mud-palette-textprimary) !important;\r\n        justify-content: left;\r\n    }\r\n\r\n" +
                "        .profil-tab-panel:hover {\r\n            background-color: transparent !important;\r\n            border-radius: 10px;\r\n        }\r\n\r\n" +
                "    .mud-tab-active, .mud-tab-active:hover {\r\n        color: var(--mud-palette-secondary-text) !important;\r\n        background-color: var(--mud-palette-primary) !important;\r\n        border-radius: var(--mud-default-borderradius);\r\n    }\r\n\r\n" +
                "    .mud-tabs {\r\n        margin-top: 0.5rem;\r\n    }\r\n\r\n" +
                "    .mud-tabs-toolbar {\r\n        background-color: transparent !important;\r\n    }\r\n\r\n" +
                "    .mud-tab {\r\n        text-transform: inherit !important;\r\n        transition: none;\r\n    }\r\n\r\n" +
                "    .titreProfil {\r\n        text-transform: uppercase;\r\n        opacity: 0.7;\r\n        margin-bottom: 25px;\r\n    }\r\n\r\n" +
                "    .profil-container .mud-tabs {\r\n        margin-top: 0 !important;\r\n    }\r\n\r\n" +
                "    .profil-container .mud-tabs-toolbar {\r\n        padding-bottom: 10px !important;\r\n    }\r\n\r\n" +
                "    .profil-tab-card {\r\n        flex: 1;\r\n        overflow-y: auto;\r\n    }\r\n\r\n" +
                "    .profil-container .mud-tabs-panels {\r\n        overflow-y: auto;\r\n    }\r\n\r\n" +
                "    .profil-tab.mud-tabs-vertical {\r\n        overflow-y: auto;\r\n    }\r\n\r\n" +
                "    .profil-tab .mud-tabs-panels.mud-tabs-vertical {\r\n        display: none;\r\n    }\r\n\r\n" +
                "    .profil-tab .mud-tabs-toolbar.mud-tabs-vertical {\r\n        padding-right: 0;\r\n    }\r\n" +
                "</style>");
        }

        protected override async Task OnInitializedAsync()
        {
            // Built-in sections, each made of a label, SVG path markup used as the tab icon, and a
            // render fragment creating the section component; the argument order matches the one
            // used for module sections below.
            var listeProfils = new List<Module.Core.Modeles.Profil>
            {
                new("Mon profil","<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.MonProfil>(33);
                        // The lambda reads AfficherMotdePasse each time the fragment runs, so it
                        // passes the property's value at render time, not at list creation.
                        fragment.AddComponentParameter(34, "AfficherMotdePasse", AfficherMotdePasse);
                        fragment.CloseComponent();
                    }),
                new("Certificats", "<path d=\"M0 0h24v24H0zm0 0h24v24H0z\" fill=\"none\"/><path d=\"M19.5 10c.17 0 .33.03.5.05V1L1 20h13v-3c0-.89.39-1.68 1-2.23v-.27c0-2.48 2.02-4.5 4.5-4.5zm2.5 6v-1.5c0-1.38-1.12-2.5-2.5-2.5S17 13.12 17 14.5V16c-.55 0-1 .45-1 1v4c0 .55.45 1 1 1h5c.55 0 1-.45 1-1v-4c0-.55-.45-1-1-1zm-1 0h-3v-1.5c0-.83.67-1.5 1.5-1.5s1.5.67 1.5 1.5V16z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.Certificats>(35);
                        fragment.CloseComponent();
                    }),
                new("Thèmes", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 20v-6h4v6h5v-8h3L12 3 2 12h3v8z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.Themes>(36);
                        fragment.CloseComponent();
                    }),
                new("Options de navigation", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2L4.5 20.29l.71.71L12 18l6.79 3 .71-.71z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.Options>(37);
                        fragment.CloseComponent();
                    }),
                new("API", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3.9 12c0-1.71 1.39-3.1 3.1-3.1h4V7H7c-2.76 0-5 2.24-5 5s2.24 5 5 5h4v-1.9H7c-1.71 0-3.1-1.39-3.1-3.1zM8 13h8v-2H8v2zm9-6h-4v1.9h4c1.71 0 3.1 1.39 3.1 3.1s-1.39 3.1-3.1 3.1h-4V17h4c2.76 0 5-2.24 5-5s-2.24-5-5-5z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.Api>(38);
                        fragment.CloseComponent();
                    }),
                new("Notifications", "<path d=\"M12 22c1.1 0 2-.9 2-2h-4c0 1.1.89 2 2 2zm6-6v-5c0-3.07-1.64-5.64-4.5-6.32V4c0-.83-.67-1.5-1.5-1.5s-1.5.67-1.5 1.5v.68C7.63 5.36 6 7.92 6 11v5l-2 2v1h16v-1l-2-2z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.Notifications>(39);
                        fragment.CloseComponent();
                    }),
                new("Device Info", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M4 6h18V4H4c-1.1 0-2 .9-2 2v11H0v3h14v-3H4V6zm19 2h-6c-.55 0-1 .45-1 1v10c0 .55.45 1 1 1h6c.55 0 1-.45 1-1V9c0-.55-.45-1-1-1zm-1 9h-4v-7h4v7z\"/>",
                    fragment =>
                    {
                        fragment.OpenComponent<CoreUiBlazor.Composants.Profil.BrowserInfo>(40);
                        fragment.CloseComponent();
                    })
            };

            // Keeps only cached modules that implement IProfil and copies the label, icon and
            // component of each one's Profil into a new section entry.
            var profilsModules = Module.Core.Cache.ObtenirModules().Select(m => new { Module = m, Profil = m as Module.Core.IProfil })
                    .Where(a => a.Profil != null)
                    .Select(a => new Module.Core.Modeles.Profil(a.Profil.Profil.Libelle, a.Profil.Profil.Icone, a.Profil.Profil.Composant));

            // Module sections come after the built-in ones, so the built-ins keep indices 0 to 6
            // and the default index still selects "Mon profil".
            listeProfils.AddRange(profilsModules);
            // Assigned before the awaited base call, so the list is ready when the first render
            // loops over it.
            profils = listeProfils;
            await base.OnInitializedAsync();
        }
    }
}
