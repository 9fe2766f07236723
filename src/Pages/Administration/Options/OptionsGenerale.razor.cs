/*
 * Builds an administration page that loads application options from a web service as key/value
 * pairs and shows them in an editable two-column table. On initialisation it drops a fixed set of
 * excluded keys and appends a few defaults when the server omits them. Every editor writes
 * straight back into the shared `clesValeurs` list. Saving posts that whole list and then calls
 * `Initialiser` on the injected `OptionsWeb`. Resetting, after a confirmation dialog, replaces the
 * list with the filtered `Options/WebConfig` dictionary and saves at once. The render tree is
 * written by hand, and after each render `BrowserService` fills the CSS height variables that the
 * inline style block reads.
 */
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Core.Modeles;
using Module.Core.Services;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;
using System.Net.Http.Json;

namespace CoreUiBlazor.Pages.Administration.Options
{

    [Authorize]
    public class OptionsGenerale : ComponentBase
    {
        #region Injection

        [Inject] private Partage.Helpers.Services.BrowserService BrowserService { get; set; } = default!;
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private OptionsWeb Options { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private NavigationManager Navigation { get; set; } = default!;
        [Inject] private Microsoft.Extensions.Configuration.IConfiguration Configuration { get; set; } = default!;
        [Inject] private HttpClient HttpClient { get; set; } = default!;
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        #endregion

        #region Variable Locale

        /// <summary>
        /// These are CSS custom property names, not heights. They are passed to `BrowserService`
        /// after each render and interpolated into `var(...)` in the style block, so both places
        /// must use the same names.
        /// </summary>
        string heightCard = "--options-generales-card-height";
        string heightTable = "--options-generales-table-height";

        /// <summary>
        /// Maps an option key to its resource label and tooltip. The dictionary uses the default
        /// ordinal, case-sensitive comparer, so a key must match exactly to find its text.
        /// `CorrespondantCle` falls back to the raw key for any key not listed here.
        /// </summary>
        Dictionary<string, (string libelle, string tooltip)> correspondance = new()
        {
                { "Captcha", (Resources.OptionCaptchaLabel, Resources.OptionCaptchaTooltip) },
                { "TentativeConnexion", (Resources.OptionTentativeConnexionLabel, Resources.OptionTentativeConnexionTooltip) },                           
                { "AutoriserAdminFonctionnelADefinirAdminFonctionnel", (Resources.OptionAutoriserAdminFonctionnelLabel, Resources.OptionAutoriserAdminFonctionnelTooltip) },                           
                { "NiveauDeLogging", (Resources.OptionNiveauDeLoggingLabel, Resources.OptionNiveauDeLoggingTooltip) },
                { "urlPointantVersSiteLocal", (Resources.OptionUrlSiteLocalLabel, Resources.OptionUrlSiteLocalTooltip) },
                { "UrlAide", (Resources.OptionUrlAideLabel, Resources.OptionUrlAideTooltip) },
                { "UrlV5", (Resources.OptionUrlV5Label, Resources.OptionUrlV5Tooltip) },
                { "DeconnexionInactivite", (Resources.OptionDeconnexionInactiviteLabel, Resources.OptionDeconnexionInactiviteTooltip) },
                { "CacheActive", (Resources.OptionCacheActiveLabel, Resources.OptionCacheActiveTooltip) },
                { "CacheDuree", (Resources.OptionCacheDureeLabel, Resources.OptionCacheDureeTooltip) },
                { "DesactiverMenuAuthentification", (Resources.OptionDesactiverMenuAuthentification, Resources.OptionDesactiverMenuAuthentificationTooltip) },
                { "NombrePortsWebsocketAVerifier", (Resources.OptionNombrePortsWebsocketAVerifierLabel, Resources.OptionNombrePortsWebsocketAVerifierTooltip) },
                { "FormatNomUtilisateur", (Resources.OptionFormatNomUtilisateur, Resources.OptionFormatNomUtilisateur) }
        };

        /// <summary>
        /// Keys hidden from the page. They are never compared directly: `OnInitializedAsync`
        /// lowercases them into `cleExcluesFormate`, which gives a case-insensitive match.
        /// </summary>
        string[] cleExclues = new string[] { "AccueilAutoComplete", "GitCommit", "Etat", "InformationsNouveauxMessages", "AfficherCompteurMessage", "AutoriserIE", "NavigationAjax", "DelaiAttenteCompteurMessage", "NePasChargerApercu", "Notifications", "SynchroniserCompteurMessage", "UnobtrusiveJavaScriptEnabled", "RGPD", "informations", "MotdePasseSecurise", "UseShellExecute", "wkhtmlarguments", "PreserveLoginUrl", "ClientValidationEnabled", "CompatibiliteAuthentification", "ChangerMotdePassePremiereConnexion", "Authentification",  };

        /// <summary>
        /// Filled once in `OnInitializedAsync` and reused by `Reinitialiser`. Resetting before
        /// initialisation has finished would therefore filter against an incomplete list.
        /// </summary>
        List<string> cleExcluesFormate = new();

        /// <summary>
        /// Defaults appended only when the server list lacks the key. Because they are appended,
        /// they are posted to the server on the next save even if the user never edits them.
        /// </summary>
        List<CleValeur> clesAInclureSiManquantes = new() {  new("DesactiverMenuAuthentification", "false"), new("NombrePortsWebsocketAVerifier","5") };


        /// <summary>
        /// Working copy of the options shown in the table. Editors mutate its entries in place, and
        /// `Enregistrer` posts it exactly as it stands.
        /// </summary>
        List<CleValeur> clesValeurs = new();
        #endregion

        #region Initialisation


        protected override async Task OnInitializedAsync()
        {
            // `ToLower` here and on each incoming key puts both sides in the same case. That lets
            // the `Contains` check ignore case.
            foreach (var cle in cleExclues)
            {
                cleExcluesFormate.Add(cle.ToLower());
            }   
            // `GetFromJsonAsync` throws on a non-success status code, so a failed load surfaces as
            // an exception from initialisation rather than an empty table.
            var resultFromWebService = await HttpClient.GetFromJsonAsync<List<CleValeur>>("Options/Application");
            clesValeurs = resultFromWebService!;

            // For example, a server key "Rgpd" lowercases to "rgpd", matches the excluded "RGPD",
            // and is removed.
            clesValeurs = clesValeurs.Where(c => !cleExcluesFormate.Contains(c.Cle.ToLower())).ToList();

            // For example, if the server returns no "NombrePortsWebsocketAVerifier", the default
            // entry with value "5" is added and appears in the table.
            clesAInclureSiManquantes.ForEach(uneClef =>
            {
                // This presence check is exact and case-sensitive, unlike the exclusion filter
                // above.
                if(!clesValeurs.Any(c => c.Cle == uneClef.Cle))
                {
                    clesValeurs.Add(uneClef);
                }
            });

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs after every render, not only the first, so the height variables are recomputed each
        /// time. The class lists name elements rendered by this component, including
        /// `options-generales-boutons-actions` from `ConstruireBoutons`.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await BrowserService.SetCssHeightVariable(heightCard, new() { "mud-toolbar" }, 20, "");
            await BrowserService.SetCssHeightVariable("options-generales-card",heightTable, new() { "mud-card-header", "options-generales-boutons-actions" }, 10);
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Posts every entry, including unchanged values and appended defaults.
        /// </summary>
        private async Task Enregistrer()
        {
            // on utilise pas options du module Base afin de mettre a jour config recu par le Serveur
            var responseResult = await HttpClient.PostAsJsonAsync("Options/DefinirApplication", clesValeurs);
            // `PostAsJsonAsync` does not throw on an error status, so the status is checked here.
            // On failure `Options.Initialiser` is skipped and the local edits stay on screen.
            if (!responseResult.IsSuccessStatusCode)
            {
                Snackbar.Add("Enregistrement des options impossible", Severity.Error);
                return;
            }
            Options.Initialiser();
            Snackbar.Add("Enregistrement des options réussi", Severity.Success);
        }

        /// <summary>
        /// `Reinitialiser` discards the current edits only after the user confirms.
        /// </summary>
        private async Task Reinitialiser()
        {
            var dialogParameters = new DialogParameters
            {
                { "ContentText", ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationReinitialisationOptions) }
            };
            var confirmationResult = await DialogService.Show<ConfirmationDialog>("Réinitialisation",dialogParameters).Result;

            // `Canceled` is true when the dialog is dismissed without confirming, and nothing
            // changes in that case.
            if (confirmationResult!.Canceled)
            {
                return;
            }

            // The endpoint returns a flat dictionary. Keys containing ':' are dropped together
            // with the excluded keys before the list is rebuilt.
            var pageResult = await HttpClient.GetFromJsonAsync<Dictionary<string, string>>("Options/WebConfig");
            clesValeurs = pageResult!.Where(c => !cleExcluesFormate.Contains(c.Key.ToLower()) && !c.Key.Contains(":")).Select(d => new CleValeur(d.Key, d.Value)).ToList();

            // Saving right away means the reset values are persisted, not just displayed. The
            // table refreshes because this handler runs through an `EventCallback`.
            await Enregistrer();
        }

        private string LibelleCorrespondantCle(string cle)
        {
            return CorrespondantCle(cle, true); 
        }


        private string TooltipCorrespondantCle(string cle)
        {
            return CorrespondantCle(cle, false);
        }

        /// <summary>
        /// Shared lookup for label and tooltip. For example, "UrlAide" yields
        /// `Resources.OptionUrlAideLabel` or `OptionUrlAideTooltip`, while an unmapped key such as
        /// "Foo" yields "Foo" for both.
        /// </summary>
        private string CorrespondantCle(string cle, bool obtenirLibelle)
        {
            if (correspondance.TryGetValue(cle, out (string libelle, string tooltip) uneCorrespondance))
            {
                return obtenirLibelle ? uneCorrespondance.libelle : uneCorrespondance.tooltip;
            }

            return cle;
        }

        #endregion

        #region Affichage

        /// <summary>
        /// Builds the markup by hand with sequence numbers. The helper methods run inside regions
        /// so each can number its frames from 0 without clashing with the caller. The style block
        /// renders as `height: var(--options-generales-card-height)` and `max-height:
        /// var(--options-generales-table-height)`.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddAttribute(1, "Class", "options-generales-card");
            builder.AddAttribute(2, "Elevation", 0);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(carte =>
            {
                carte.OpenComponent<MudCardHeader>(0);
                carte.AddAttribute(1, "CardHeaderContent", (RenderFragment)ConstruireEntete);
                carte.CloseComponent();

                carte.OpenComponent<MudCardContent>(2);
                carte.AddAttribute(3, "Class", "pt-0");
                carte.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenRegion(0);
                    ConstruireBoutons(contenu);
                    contenu.CloseRegion();

                    contenu.OpenRegion(1);
                    ConstruireTable(contenu);
                    contenu.CloseRegion();
                }));
                carte.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenElement(4, "style");
            builder.AddMarkupContent(5, "\r\n    .options-generales-card {\r\n        height: var(");
            builder.AddContent(6, heightCard);
            builder.AddMarkupContent(7, ");\r\n    }\r\n\r\n    .options-generales-table {\r\n        overflow-x: auto;\r\n        max-height: var(");
            builder.AddContent(8, heightTable);
            builder.AddMarkupContent(9, ");\r\n    }\r\n");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders the fixed page title in the card header.
        /// </summary>
        private void ConstruireEntete(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(0);
            builder.AddAttribute(1, "Class", "ml-2");
            builder.AddAttribute(2, "Typo", Typo.h6);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(texte => texte.AddMarkupContent(0, "Options générales")));
            builder.CloseComponent();
        }

        /// <summary>
        /// Both buttons use `EventCallback.Factory.Create(this, …)` so the component re-renders
        /// after `Enregistrer` or `Reinitialiser` completes.
        /// </summary>
        private void ConstruireBoutons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "pt-2 mb-2 ml-2 mr-2 options-generales-boutons-actions");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(boutons =>
            {
                boutons.OpenComponent<IconBouton>(0);
                boutons.AddAttribute(1, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                boutons.AddAttribute(2, "Variant", Variant.Filled);
                boutons.AddAttribute(3, "Color", Color.Primary);
                boutons.AddAttribute(4, "Libelle", "Enregistrer");
                boutons.AddAttribute(5, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
                boutons.CloseComponent();

                boutons.OpenComponent<IconBouton>(6);
                boutons.AddAttribute(7, "Color", Color.Primary);
                boutons.AddAttribute(8, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>");
                boutons.AddAttribute(9, "Variant", Variant.Outlined);
                boutons.AddAttribute(10, "OnClick", EventCallback.Factory.Create(this, Reinitialiser));
                boutons.AddAttribute(11, "ChildContent", (RenderFragment)(texte => texte.AddMarkupContent(0, "Réinitialiser")));
                boutons.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Rows are ordered by key on every render with the default culture-aware string ordering.
        /// Within the loop each row reuses the same sequence numbers, which Blazor diffs by
        /// position.
        /// </summary>
        private void ConstruireTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudSimpleTable>(0);
            builder.AddAttribute(1, "Elevation", 0);
            builder.AddAttribute(2, "Class", "mt-2 ml-2 options-generales-table");
            builder.AddAttribute(3, "Dense", true);
            builder.AddAttribute(4, "Striped", true);
            builder.AddAttribute(5, "Hover", true);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(table =>
            {
                table.AddMarkupContent(0, "<thead><tr><th>Option</th><th>Valeur</th></tr></thead>");
                table.OpenElement(1, "tbody");
                foreach (var ligne in clesValeurs.OrderBy(c => c.Cle))
                {
                    table.OpenElement(2, "tr");

                    table.OpenElement(3, "td");
                    table.OpenComponent<MudTooltip>(4);
                    table.AddAttribute(5, "TooltipContent", (RenderFragment)(infobulle =>
                    {
                        infobulle.OpenComponent<MudItem>(0);
                        infobulle.AddAttribute(1, "Style", "max-width: 300px");
                        infobulle.AddAttribute(2, "ChildContent", (RenderFragment)(lignes =>
                        {
                            // A tooltip text containing "\r\n" becomes one `div` per line, while
                            // text without it becomes a single `div`. An unmapped key shows the
                            // key itself as its tooltip.
                            foreach (var texte in TooltipCorrespondantCle(ligne.Cle).Split("\r\n", StringSplitOptions.None))
                            {
                                lignes.OpenElement(0, "div");
                                lignes.AddContent(1, texte);
                                lignes.CloseElement();
                            }
                        }));
                        infobulle.CloseComponent();
                    }));
                    table.AddAttribute(6, "ChildContent", (RenderFragment)(libelle => libelle.AddContent(0, LibelleCorrespondantCle(ligne.Cle))));
                    table.CloseComponent();
                    table.CloseElement();

                    table.OpenElement(7, "td");
                    // The region lets `ConstruireValeur` start its own sequence numbers
                    // independently of the cell around it.
                    table.OpenRegion(8);
                    ConstruireValeur(table, ligne);
                    table.CloseRegion();
                    table.CloseElement();

                    table.CloseElement();
                }
                table.CloseElement();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Chooses the editor for one row. The `EstBool` test comes first, so any boolean-looking
        /// value gets the true/false select whatever its key. "FormatNomUtilisateur" gets a choice
        /// between "0" (`Libre`) and "1" (`Email`), and every other value gets a text field. All
        /// editors share `valeurModifiee`, which assigns the new value into the row object inside
        /// `clesValeurs`.
        /// </summary>
        private void ConstruireValeur(RenderTreeBuilder builder, CleValeur ligne)
        {
            var valeurModifiee = EventCallback.Factory.Create<string>(this, (string valeur) => ligne.Valeur = valeur);

            if (ligne.Valeur.EstBool())
            {
                builder.OpenComponent<MudSelect<string>>(0);
                builder.AddAttribute(1, "AnchorOrigin", Origin.BottomCenter);
                builder.AddAttribute(2, "Value", ligne.Valeur);
                builder.AddAttribute(3, "ValueChanged", valeurModifiee);
                builder.AddAttribute(4, "ChildContent", (RenderFragment)(choix =>
                {
                    choix.OpenComponent<MudSelectItem<string>>(0);
                    choix.AddAttribute(1, "Value", "true");
                    choix.CloseComponent();
                    choix.OpenComponent<MudSelectItem<string>>(2);
                    choix.AddAttribute(3, "Value", "false");
                    choix.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else if (ligne.Cle == "FormatNomUtilisateur")
            {
                // The empty-to-"0" substitution happens during rendering and changes the list
                // itself. A save after merely viewing the page therefore posts "0" for an empty
                // value.
                ligne.Valeur = string.IsNullOrEmpty(ligne.Valeur) ? "0" : ligne.Valeur;
                builder.OpenComponent<MudSelect<string>>(5);
                builder.AddAttribute(6, "AnchorOrigin", Origin.BottomCenter);
                builder.AddAttribute(7, "Value", ligne.Valeur);
                builder.AddAttribute(8, "ValueChanged", valeurModifiee);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(choix =>
                {
                    choix.OpenComponent<MudSelectItem<string>>(0);
                    choix.AddAttribute(1, "Value", "0");
                    choix.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.Libre)));
                    choix.CloseComponent();
                    choix.OpenComponent<MudSelectItem<string>>(3);
                    choix.AddAttribute(4, "Value", "1");
                    choix.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.Email)));
                    choix.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                // A free-text value is kept as a string, and the server receives whatever was
                // typed.
                builder.OpenComponent<MudTextField<string>>(10);
                builder.AddAttribute(11, "Variant", Variant.Text);
                builder.AddAttribute(12, "Value", ligne.Valeur);
                builder.AddAttribute(13, "ValueChanged", valeurModifiee);
                builder.CloseComponent();
            }
        }

        #endregion
    }
}
