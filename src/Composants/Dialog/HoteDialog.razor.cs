/*
 * Shows a dialog for editing a host's name and URL and saving it through the Hotes service. The
 * parent cascades the dialog instance and may pass a Hote; without one, initialization creates an
 * empty one so the fields always have an object to bind to. The text fields write straight into
 * that object and Enregistrer sends it. The dialog closes with an Ok result only when saving
 * succeeds, while both the title's close button and the Annuler button cancel it.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Net.Http.Json;
using CoreUiBlazor.Modeles;
using CoreUiBlazor.Services;

namespace CoreUiBlazor.Composants.Dialog;

[Authorize]
public class HoteDialog : ComponentBase
{
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
    [Parameter] public Hote Hote { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

    protected override void OnInitialized()
    {
        // Without a supplied host the dialog starts blank, and rendering can read Hote.Nom and
        // Hote.Url because initialization runs before the first render.
        if(Hote == null)
        {
            Hote = new Hote();
        }
        base.OnInitialized();
    }

    private void Cancel() => MudDialog.Cancel();
    /// <summary>
    /// The caller awaiting the dialog receives Ok(true) here, while Cancel gives it a cancelled
    /// result instead.
    /// </summary>
    private void Close() => MudDialog.Close(DialogResult.Ok(true));

    private async Task Enregistrer()
    {
        // A new Hotes service is built on every save from the injected client and navigation
        // manager, and its boolean result decides whether the dialog closes.
        var hotes = new Hotes(HttpClient, NavigationManager);
        var result = await hotes.Enregistrer(Hote);
        if (result)
        {
            Snackbar.Add("Hôte enregistré", Severity.Success);
            Close();
        }
        else
        {
            // On failure the dialog stays open with the entered values kept, so the user can try
            // again or cancel.
            Snackbar.Add("Erreur lors de l'enregistrement de l'hôte", Severity.Error);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "min-width: 320px;");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(3);
            titre.AddAttribute(4, "MudDialog", MudDialog);
            titre.AddAttribute(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudTextField<string>>(7);
            contenu.AddAttribute(8, "Color", Color.Primary);
            contenu.AddAttribute(9, "Label", "Nom");
            // Each field shows the current property and writes back through ValueChanged, so edits
            // land in the Hote instance itself before any save, including an instance the caller
            // passed in.
            contenu.AddAttribute(10, "Value", Hote.Nom);
            contenu.AddAttribute(11, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => Hote.Nom = valeur));
            contenu.CloseComponent();
            contenu.OpenComponent<MudTextField<string>>(12);
            contenu.AddAttribute(13, "Color", Color.Primary);
            contenu.AddAttribute(14, "Label", "Url");
            contenu.AddAttribute(15, "Value", Hote.Url);
            contenu.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => Hote.Url = valeur));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(17, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(18);
            actions.AddAttribute(19, "Libelle", "Enregistrer");
            actions.AddAttribute(20, "Variant", Variant.Filled);
            actions.AddAttribute(21, "Color", Color.Primary);
            actions.AddAttribute(22, "Type", IconBouton.TypeBouton.Enregistrer);
            actions.AddAttribute(23, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
            actions.CloseComponent();
            actions.OpenComponent<IconBouton>(24);
            actions.AddAttribute(25, "Libelle", "Annuler");
            actions.AddAttribute(26, "Type", IconBouton.TypeBouton.Annuler);
            // Raw SVG path markup is given to the button as its icon.
            actions.AddAttribute(27, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            actions.AddAttribute(28, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
