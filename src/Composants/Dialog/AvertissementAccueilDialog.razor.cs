/*
 * Shows a MudBlazor dialog with the dialog instance's title, an HTML fragment passed in Contenu,
 * and a single validate button that closes the dialog with an Ok(true) result.
 */
#nullable enable
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Composants.Dialog;

[Authorize]
public class AvertissementAccueilDialog : ComponentBase
{
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public string Contenu { get; set; } = null!;


    /// <summary>
    /// Closing with Ok(true) gives the caller a non-cancelled result. The validate button is the
    /// only way this component itself ends the dialog.
    /// </summary>
    private void Submit()
    {
        MudDialog.Close(DialogResult.Ok(true));
    }

    /// <summary>
    /// Sequence numbers 0 to 22 are fixed constants for each call site. Blazor's diffing matches
    /// frames by these numbers, so they must stay stable between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "min-width: 400px;overflow: auto!important");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<MudText>(3);
            titre.AddAttribute(4, "Typo", Typo.h6);
            // The title is read from the cascaded MudDialogInstance, so it is whatever the caller
            // set when it opened the dialog, not a parameter of this component.
            titre.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(6, MudDialog.Title)));
            titre.CloseComponent();
        }));
        builder.AddAttribute(7, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(8);
            contenu.AddAttribute(9, "xs", 12);
            contenu.AddAttribute(10, "Class", "pa-2");
            // The cast to MarkupString inserts Contenu as HTML markup rather than as encoded text,
            // so tags in the string are rendered as elements.
            contenu.AddAttribute(11, "ChildContent", (RenderFragment)(item => item.AddContent(12, (MarkupString)Contenu)));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(13, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudItem>(14);
            actions.AddAttribute(15, "xs", 12);
            actions.AddAttribute(16, "Class", "d-flex justify-center");
            actions.AddAttribute(17, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<IconBouton>(18);
                item.AddAttribute(19, "Libelle", PartageResources.Valider);
                item.AddAttribute(20, "Type", IconBouton.TypeBouton.Valider);
                item.AddAttribute(21, "Variant", Variant.Filled);
                // Creating the callback with this as receiver ties it to this component, which
                // Blazor re-renders after the click is handled.
                item.AddAttribute(22, "OnClick", EventCallback.Factory.Create(this, Submit));
                item.CloseComponent();
            }));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
