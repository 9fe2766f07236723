/*
 * Shows a dialog where the user types a message and sends it as a notification to the
 * organisation. The text field writes each change into Texte. Valider builds a JSON body from
 * Texte, the current time and the organisation and user identifiers taken from the Fluxor
 * authentication state, then posts it to api/notification and reports the outcome in a snackbar.
 * While the request runs, envoiEnCours disables the send button. The title's close button and the
 * cancel button both call MudDialog.Cancel.
 */
using System.Text;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Composants.Dialog;

[Authorize]
public class CreerNotification : ComponentBase
{
    
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Texte stays null until the user types. It is sent unchanged as Libelle, so an untouched
    /// field posts a null text.
    /// </summary>
    public string Texte { get; set; }
    /// <summary>
    /// RenderActions reads this flag as the send button's Disabled value. It is true only between
    /// the start and the end of the POST.
    /// </summary>
    private bool envoiEnCours;
    private async Task Valider()
    {
        var modele = new
        {
            IdOrganisation = AuthentificationState.Value.Authentification.Organisation.Identifiant,
            Libelle = Texte,
            DateHeure = DateTime.Now,
            EmetteurId = AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
            IdService = -1,
            IdDestinataire = -1,
        };
        // Newtonsoft serializes the anonymous object with its property names exactly as declared.
        // DateTime.Now is the local time of the machine running this code.
        var corps = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(modele), Encoding.UTF8, "application/json");
        // The flag is set before the first await. Blazor re-renders when the event handler yields,
        // so the button already shows as disabled while the request is pending.
        envoiEnCours = true;
        var reponse = await HttpClient.PostAsync("api/notification", corps);
        envoiEnCours = false;
        if (reponse.IsSuccessStatusCode)
        {
            Snackbar.Add("Notification envoyée avec succès", Severity.Success);
            // The dialog closes only on a success status. On an error status it stays open with
            // the typed text, so the user can try again.
            MudDialog.Close();
        }
        else
        {
            Snackbar.Add("Impossible d'envoyer la notification", Severity.Error);
        }
    }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Each RenderFragment has its own builder, so sequence numbers only need to be unique and
    /// stable within each fragment. The title and actions fragments are split into separate
    /// methods.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "min-width: 400px;");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)RenderTitre);
        builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudTextField<string>>(7);
            contenu.AddAttribute(8, "Label", "Texte à envoyer à tous les membres de l'organisation");
            contenu.AddAttribute(9, "Variant", Variant.Text);
            contenu.AddAttribute(10, "Lines", 5);
            // Text and TextChanged form a manual two-way binding. The field shows Texte, and every
            // change updates Texte through the callback.
            contenu.AddAttribute(11, "Text", Texte);
            contenu.AddAttribute(12, "TextChanged", EventCallback.Factory.Create<string>(this, valeur => Texte = valeur));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(13, "DialogActions", (RenderFragment)RenderActions);
        builder.CloseComponent();
    }

    private void RenderTitre(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomDialogTitle>(3);
        builder.AddAttribute(4, "MudDialog", MudDialog);
        // The title's close button and the Annuler button both call Cancel, so the caller sees a
        // cancelled result whichever one is used.
        builder.AddAttribute(5, "OnClickCloseButton", EventCallback.Factory.Create(this, MudDialog.Cancel));
        builder.CloseComponent();
    }

    private void RenderActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(14);
        builder.AddAttribute(15, "Color", Color.Success);
        builder.AddAttribute(16, "StartIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>");
        builder.AddAttribute(17, "Variant", Variant.Filled);
        // The button is disabled while a send is in progress, so a second click cannot post the
        // notification twice.
        builder.AddAttribute(18, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Valider));
        builder.AddAttribute(19, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(20, PartageResources.Valider)));
        // The value is read at render time. A render triggered by the handler's first await
        // therefore picks up envoiEnCours = true.
        builder.AddAttribute(21, "Disabled", envoiEnCours);
        builder.CloseComponent();

        builder.OpenComponent<IconBouton>(22);
        builder.AddAttribute(23, "Libelle", PartageResources.Annuler);
        builder.AddAttribute(24, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
        builder.AddAttribute(25, "Type", IconBouton.TypeBouton.Annuler);
        builder.AddAttribute(26, "OnClick", EventCallback.Factory.Create(this, MudDialog.Cancel));
        builder.CloseComponent();
    }
}
