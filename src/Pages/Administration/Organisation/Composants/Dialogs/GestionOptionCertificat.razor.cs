/*
 * Shows a dialog where the user enters a label and chooses two things for a certificate option:
 * whether it concerns a certification authority or a certificate, and whether it is shown or
 * hidden. The dialog returns an OptionsCertificats to the caller. In edit mode, OnInitializedAsync
 * splits the incoming Type into the private fields type and afficher. The select and switch built
 * by the Rendre* helpers write back into those fields, and Valider recombines them into one
 * TypeOptionsCertificats. Validating closes the dialog with an Ok result carrying the option,
 * while the title close button and the cancel button both go through Cancel.
 */
using CoreUiBlazor.Pages.Administration.Organisation.Modeles;
using CoreUiBlazor.Shared;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using static CoreUiBlazor.Shared.Resources;



namespace CoreUiBlazor.Pages.Administration.Organisation.Composants.Dialogs;

[Authorize]
public class GestionOptionCertificat : ComponentBase
{
    /// <summary>
    /// SVG path markup passed to the validate button's Icon attribute; the next constant plays the
    /// same role for the cancel button.
    /// </summary>
    private const string IconeValider = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
    private const string IconeAnnuler = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

    /// <summary>
    /// Cascaded by the enclosing MudBlazor dialog; Cancel and Valider both close the dialog through
    /// this instance.
    /// </summary>
    [CascadingParameter]  private MudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// Serves as both input and output: the text field writes each edit straight back into this
    /// property, and Valider copies it into the returned option.
    /// </summary>
    [Parameter]           public string Libelle { get; set; }
    [Parameter]           public TypeOptionsCertificats Type { get; set; }
    [Parameter]           public bool Afficher { get; set; }
    [Parameter]           public bool EstEdition { get; set; }
    [Inject]              private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    
    /// <summary>
    /// Together with type, this is the working state the controls edit. These defaults (shown,
    /// authority) stand when EstEdition is false, as for a new option.
    /// </summary>
    private bool afficher = true;
    private string type="autorite";

    protected override async Task OnInitializedAsync()
    {
        // Only in edit mode is the incoming Type decomposed, each enum value giving one (type,
        // afficher) pair. For example, autoritesCachees gives type "autorite" and afficher false.
        // A Type outside these four values leaves the defaults in place.
        if (EstEdition)
        {
            if (Type is TypeOptionsCertificats.autoritesAutorises)
            {
                afficher = true;
                type = "autorite";
            }
            if (Type is TypeOptionsCertificats.autoritesCachees)
            {
                afficher = false;
                type = "autorite";
            }
            if (Type is TypeOptionsCertificats.certificatsAutorises)
            {
                afficher = true;
                type = "certificat";
            }
            if (Type is TypeOptionsCertificats.certificatsCaches)
            {
                afficher = false;
                type = "certificat";
            }
        }

        await base.OnInitializedAsync();
    }
    
    private void Cancel() => MudDialog.Cancel();
    
    private void Valider()
    {
        // Rebuilds the enum from the two fields, reversing OnInitializedAsync: type "certificat"
        // with afficher false yields certificatsCaches. The select offers only "autorite" and
        // "certificat", so exactly one of the four branches matches.
        var option = new OptionsCertificats();
        option.Libelle = Libelle;
        option.Afficher = afficher;
        if (type is "autorite" && afficher)
            option.Type = TypeOptionsCertificats.autoritesAutorises; 
        if (type is "autorite" && !afficher)
            option.Type = TypeOptionsCertificats.autoritesCachees; 
        if (type is "certificat" && afficher)
            option.Type = TypeOptionsCertificats.certificatsAutorises; 
        if (type is "certificat" && !afficher)
            option.Type = TypeOptionsCertificats.certificatsCaches; 

        // An Ok result lets the caller read the option from the dialog's result, whereas Cancel
        // produces a cancelled result.
        MudDialog.Close(DialogResult.Ok(option));
    }

    /// <summary>
    /// Builds the markup by hand: a MudDialog sized at 30vw whose three slots are filled by
    /// RendreTitre, RendreContenu and RendreActions. Sequence numbers are literals and restart at 0
    /// inside each RenderFragment, because each fragment has its own sequence space.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "width:30vw;");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)RendreTitre);
        builder.AddAttribute(3, "DialogContent", (RenderFragment)RendreContenu);
        builder.AddAttribute(4, "DialogActions", (RenderFragment)RendreActions);
        builder.CloseComponent();
    }

    private void RendreTitre(RenderTreeBuilder titre)
    {
        titre.OpenComponent<CustomDialogTitle>(0);
        titre.AddAttribute(1, "MudDialog", MudDialog);
        // The title's close button cancels exactly as the Annuler button does.
        titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
        titre.CloseComponent();
    }

    private void RendreContenu(RenderTreeBuilder contenu)
    {
        contenu.OpenComponent<MudItem>(0);
        contenu.AddAttribute(1, "xs", 12);
        contenu.AddAttribute(2, "Style", "width:100%;");
        contenu.AddAttribute(3, "ChildContent", (RenderFragment)(ligne =>
        {
            ligne.OpenComponent<MudItem>(0);
            ligne.AddAttribute(1, "xs", 12);
            ligne.AddAttribute(2, "Class", "d-md-flex");
            ligne.AddAttribute(3, "ChildContent", (RenderFragment)RendreLibelle);
            ligne.CloseComponent();

            // Second row: from md up, the type select and the visibility switch share it as two
            // halves; below md each takes the full width.
            ligne.OpenComponent<MudItem>(4);
            ligne.AddAttribute(5, "xs", 12);
            ligne.AddAttribute(6, "Class", "d-md-flex");
            ligne.AddAttribute(7, "ChildContent", (RenderFragment)(options =>
            {
                options.OpenComponent<MudItem>(0);
                options.AddAttribute(1, "xs", 12);
                options.AddAttribute(2, "md", 6);
                options.AddAttribute(3, "Class", "mr-2 mb-2 mt-2");
                options.AddAttribute(4, "ChildContent", (RenderFragment)RendreSelectionType);
                options.CloseComponent();

                options.OpenComponent<MudItem>(5);
                options.AddAttribute(6, "xs", 12);
                options.AddAttribute(7, "md", 6);
                options.AddAttribute(8, "Class", "ml-3 mb-2 mt-6");
                options.AddAttribute(9, "ChildContent", (RenderFragment)RendreAffichage);
                options.CloseComponent();
            }));
            ligne.CloseComponent();
        }));
        contenu.CloseComponent();
    }

    private void RendreLibelle(RenderTreeBuilder champ)
    {
        champ.OpenComponent<MudTextField<string>>(0);
        champ.AddAttribute(1, "Label", Resources.Libelle);
        champ.AddAttribute(2, "Variant", Variant.Text);
        champ.AddAttribute(3, "Required", true);
        champ.AddAttribute(4, "Value", Libelle);
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // each edit, so the field stays in step with Libelle.
        champ.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => Libelle = valeur));
        champ.CloseComponent();
    }

    private void RendreSelectionType(RenderTreeBuilder selection)
    {
        selection.OpenComponent<MudSelect<string>>(0);
        selection.AddAttribute(1, "Label", Resources.Type);
        selection.AddAttribute(2, "AnchorOrigin", Origin.BottomCenter);
        selection.AddAttribute(3, "Value", type);
        // The select item values must match the strings that OnInitializedAsync assigns and
        // Valider tests; any other value would match none of Valider's branches.
        selection.AddAttribute(4, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => type = valeur));
        selection.AddAttribute(5, "ChildContent", (RenderFragment)(elements =>
        {
            elements.OpenComponent<MudSelectItem<string>>(0);
            elements.AddAttribute(1, "Value", "autorite");
            elements.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, AutoriteCertification)));
            elements.CloseComponent();

            elements.OpenComponent<MudSelectItem<string>>(3);
            elements.AddAttribute(4, "Value", "certificat");
            elements.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Certificat)));
            elements.CloseComponent();
        }));
        selection.CloseComponent();
    }

    private void RendreAffichage(RenderTreeBuilder bascule)
    {
        bascule.OpenComponent<MudSwitch<bool>>(0);
        bascule.AddAttribute(1, "Label", OptionAffichageCertificat);
        bascule.AddAttribute(2, "Value", afficher);
        bascule.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, valeur => afficher = valeur));
        // The label is recomputed on every render, so flipping the switch, which re-renders
        // through the callback, swaps between the Afficher and Cacher texts.
        bascule.AddAttribute(4, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, afficher ? Resources.Afficher : Cacher)));
        bascule.CloseComponent();
    }

    private void RendreActions(RenderTreeBuilder actions)
    {
        actions.OpenComponent<IconBouton>(0);
        actions.AddAttribute(1, "Libelle", PartageResources.Valider);
        actions.AddAttribute(2, "Type", IconBouton.TypeBouton.Principal);
        actions.AddAttribute(3, "Color", Color.Primary);
        actions.AddAttribute(4, "Variant", Variant.Filled);
        actions.AddAttribute(5, "Icon", IconeValider);
        // Valider reads Libelle, type and afficher as they stand at the moment of the click.
        actions.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, Valider));
        actions.CloseComponent();

        // Sequence numbers continue from 7 because both buttons sit in the same fragment and share
        // its sequence space.
        actions.OpenComponent<IconBouton>(7);
        actions.AddAttribute(8, "Libelle", PartageResources.Annuler);
        actions.AddAttribute(9, "Type", IconBouton.TypeBouton.Annuler);
        actions.AddAttribute(10, "Icon", IconeAnnuler);
        actions.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, Cancel));
        actions.CloseComponent();
    }
    
}
