/*
 * Shows a host's named images as a table, one row per entry in Images sorted by Cle, where each
 * row can upload a replacement file or be reset to its default after a confirmation dialog. An
 * upload first goes through the Images service, then the same file is re-read into a data URL that
 * replaces the row's Valeur. A reset sends an HTTP DELETE and takes the default picture from the
 * service only when that request succeeds. Both paths push the new value into the service's custom
 * image value only when Hote.Url is null or empty. The chargement flag swaps the table for a
 * Chargement component, and heightTable links the after-render height call to the style block
 * written at the end of every render.
 */
using System.Net.Http;
using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Module.Core.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers.Services;
using static CoreUiBlazor.Shared.Resources;

namespace CoreUiBlazor.Pages.Administration.Options;

[Authorize]
public class OptionsImages : ComponentBase
{
    [Inject]
    private BrowserService BrowserService { get; set; } = default!;
    [Inject]
    private IDialogService DialogService { get; set; } = default!;
    [Inject]
    private Images ServiceImages { get; set; } = default!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = default!;
    [Inject]
    private NavigationManager Navigation { get; set; } = default!;
    [Inject]
    private IConfiguration Configuration { get; set; } = default!;
    [Inject]
    private HttpClient HttpClient { get; set; } = default!;
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    /// <summary>
    /// Defaults to a new instance so Identifiant and Url can be read before the parent supplies a
    /// host.
    /// </summary>
    [Parameter]
    public Hote Hote { get; set; } = new Hote();
    /// <summary>
    /// The entries in this list are changed in place by both handlers, so the parent's list sees
    /// the new Valeur.
    /// </summary>
    [Parameter]
    public List<CleValeur> Images { get; set; } = new List<CleValeur>();

    /// <summary>
    /// Holds a CSS custom property name, not a height. The after-render call and the style block
    /// both use it, so the two must keep matching.
    /// </summary>
    private string heightTable = "--personnalisation-hote-image-table-height";

    /// <summary>
    /// While true, BuildRenderTree shows only the Chargement component and the style block, with no
    /// table.
    /// </summary>
    private bool chargement = false;

    /// <summary>
    /// Envoyer une image au serveur
    /// </summary>
    /// <param name="e">Evénement</param>
    /// <param name="cleValeur">valeur de base</param>
    /// <returns></returns>
    private async Task EnvoyerImage(InputFileChangeEventArgs e, CleValeur cleValeur)
    {
        // The upload to the server comes first. If it throws, the row keeps its old picture.
        await ServiceImages.EnvoyerImage(e.File, cleValeur.Cle, Hote.Identifiant);
        await using var ms = new MemoryStream();
        // Passing int.MaxValue as the allowed size keeps the stream's default size cap from
        // rejecting larger files.
        await using var flux = e.File.OpenReadStream(int.MaxValue);
        await flux.CopyToAsync(ms);
        // The prefix is always image/png, whatever type was picked. Base64 turns every 3 bytes
        // into 4 characters, so a 300 KB file gives a Valeur of about 400 KB.
        var base64 = "data:image/png;base64," + Convert.ToBase64String(ms.ToArray());
        cleValeur.Valeur = base64;
        // When Url is set, only the row's Valeur changes and the service's custom value is left as
        // it was.
        if (string.IsNullOrEmpty(Hote.Url))
        {
            chargement = true;
            ServiceImages.ModifierValeurImagePersonnalisee(cleValeur.Cle, base64);
            StateHasChanged();
            chargement = false;
        }
    }

    /// <summary>
    /// Réinitialiser l'image
    /// </summary>
    /// <param name="cle">Nom de l'image</param>
    /// <returns></returns>
    private async Task Reinitialiser(string cle)
    {
        var parameters = new DialogParameters { { "ContentText", ResourcesHelper.AdapterEtesVousSur(ConfirmationReinitialisationImage) } };
        var result = await DialogService.Show<ConfirmationDialog>("Réinitialisation", parameters).Result;
        // A cancelled dialog returns before chargement is set, so no request is sent and nothing
        // is redrawn.
        if (result.Canceled)
        {
            return;
        }
        // The handler runs through an EventCallback bound to this component, so Blazor re-renders
        // once the DeleteAsync await yields, and the loader stays visible while the request is
        // pending.
        chargement = true;
        try
        {
            // The server copy is deleted first. The default picture is only looked up afterwards, and
            // only for the key that was clicked.
            // A refusal leaves the row and the service's picture as they are.
            var reponse = await HttpClient.DeleteAsync($"Options/ImageSupprimer?cle={cle}&idHote={Hote.Identifiant}");
            if (!reponse.IsSuccessStatusCode)
            {
                Snackbar.Add("Réinitialisation de l'image impossible", Severity.Error);
                // Returning here still runs the finally block, so the table comes back.
                return;
            }
            // A key that is not in Images is still deleted on the server, but no row changes
            // locally.
            var image = Images.FirstOrDefault(i => i.Cle == cle);
            if (image is not null)
            {
                image.Valeur = ServiceImages.ObtenirImageParDefaut(cle);
                if (string.IsNullOrEmpty(Hote.Url))
                {
                    ServiceImages.ModifierValeurImagePersonnalisee(image.Cle, image.Valeur);
                }
            }
            // This runs even when no row matched. The finally block then clears chargement, and
            // the render after the handler completes shows the table again.
            StateHasChanged();
        }
        finally
        {
            chargement = false;
        }
    }

    /// <summary>
    /// Réactualiser les hauteurs des tableaux
    /// </summary>
    /// <param name="firstRender">Indique que c'est la première fois</param>
    /// <returns></returns>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        var elementsCalcul = new List<string> { "select-hote", "mud-tabs-toolbar" };
        // This runs after every render, not only the first, so the variable is set again whenever
        // the layout may have changed. The card, the two listed elements and 65 are passed to
        // BrowserService as they are.
        await BrowserService.SetCssHeightVariable("personnalisation-hote-card", heightTable, elementsCalcul, 65);
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Construire l'affichage du tableau des images
    /// </summary>
    /// <param name="builder">Constructeur du rendu</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (chargement)
        {
            builder.OpenComponent<Chargement>(0);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<MudSimpleTable>(1);
            builder.AddComponentParameter(2, "Elevation", 0);
            builder.AddComponentParameter(3, "Class", "personnalisation-hote-image-table");
            builder.AddComponentParameter(4, "Dense", true);
            builder.AddComponentParameter(5, "Striped", true);
            builder.AddComponentParameter(6, "Hover", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(tableau =>
            {
                tableau.AddMarkupContent(8, "<thead><tr><th>Image</th>\r\n                <th></th></tr></thead>\r\n        ");
                tableau.OpenElement(9, "tbody");
                // Sorting only affects display order. Handlers find rows through the captured
                // entry or by Cle, so the order of the list itself does not matter.
                foreach (var ligne in Images.OrderBy(c => c.Cle))
                {
                    tableau.OpenElement(10, "tr");

                    tableau.OpenElement(11, "td");
                    tableau.AddContent(12, ServiceImages.ObtenirLibelle(ligne.Cle));
                    tableau.CloseElement();
                    tableau.AddMarkupContent(13, "\r\n                    ");

                    tableau.OpenElement(14, "td");
                    tableau.OpenComponent<MudImage>(15);
                    tableau.AddComponentParameter(16, "Style", "max-width: 200px; max-height: 200px");
                    tableau.AddComponentParameter(17, "Src", ServiceImages.ObtenirUrlImage(ligne, Hote.Identifiant));
                    tableau.AddComponentParameter(18, "Elevation", 25);
                    tableau.CloseComponent();
                    tableau.CloseElement();
                    tableau.AddMarkupContent(19, "\r\n                    ");

                    tableau.OpenElement(20, "td");
                    tableau.OpenComponent<IconBouton>(21);
                    tableau.AddComponentParameter(22, "Color", Color.Primary);
                    tableau.AddComponentParameter(23, "IsInputFile", true);
                    tableau.AddComponentParameter(24, "FormatsAcceptes", "image/png, image/jpeg");
                    tableau.AddComponentParameter(25, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                    tableau.AddComponentParameter(26, "Size", Size.Small);
                    tableau.AddComponentParameter(27, "Variant", Variant.Filled);
                    tableau.AddComponentParameter(28, "Class", "ml-5 mr-2");
                    // The foreach variable is fresh on each iteration, so each upload button sends
                    // its file to its own row.
                    tableau.AddComponentParameter(29, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, f => EnvoyerImage(f, ligne)));
                    tableau.AddAttribute(30, "ChildContent", (RenderFragment)(bouton => bouton.AddContent(31, "Modifier l'image")));
                    tableau.CloseComponent();
                    tableau.AddMarkupContent(32, "\r\n                        ");

                    tableau.OpenComponent<IconBouton>(33);
                    tableau.AddComponentParameter(34, "Color", Color.Primary);
                    tableau.AddComponentParameter(35, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>");
                    tableau.AddComponentParameter(36, "Size", Size.Small);
                    tableau.AddComponentParameter(37, "Variant", Variant.Outlined);
                    tableau.AddComponentParameter(38, "Class", "ml-5 mr-2");
                    // Only the key is captured here. Reinitialiser finds the row again in Images
                    // by that key.
                    tableau.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, () => Reinitialiser(ligne.Cle)));
                    tableau.AddAttribute(40, "ChildContent", (RenderFragment)(bouton => bouton.AddMarkupContent(41, "Réinitialiser")));
                    tableau.CloseComponent();
                    tableau.CloseElement();

                    tableau.CloseElement();
                }
                tableau.CloseElement();
            }));
            builder.CloseComponent();
        }

        // The style block is written in both branches, so the table class always takes its height
        // from the CSS variable named by heightTable.
        builder.OpenElement(42, "style");
        builder.AddMarkupContent(43, "\r\n    .personnalisation-hote-image-table {\r\n        overflow-x: auto;\r\n        height: var(");
        builder.AddContent(44, heightTable);
        builder.AddMarkupContent(45, ");\r\n    }\r\n");
        builder.CloseElement();
    }
}
