/*
 * Renders the service entry of the navigation bar for authorised users, reading the current
 * service label from the Fluxor authentication state. The two MudHidden blocks use the same
 * MdAndUp breakpoint with Invert true and false, so one displays a text button with the shortened
 * label and the other an icon button, one at a time. Each sits in a tooltip showing the full label
 * and opens the service-choice dialog. Being a FluxorComponent, it re-renders when the injected
 * state changes.
 */
using Authentification.Store;
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Shared;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Composants.BarreNavigation;

[Authorize]
public class Service : FluxorComponent
{
    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// SVG path markup given unchanged to both the text button and the icon button.
    /// </summary>
    private string icon =
        "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 18.54l-7.37-5.73L3 14.07l9 7 9-7-1.63-1.27-7.38 5.74zM12 16l7.36-5.73L21 9l-9-7-9 7 1.63 1.27L12 16z\"/>";

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor uses to match frames between renders; keep
    /// them unchanged and unique when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudHidden>(0);
        builder.AddAttribute(1, nameof(MudHidden.Breakpoint), Breakpoint.MdAndUp);
        builder.AddAttribute(2, nameof(MudHidden.Invert), true);
        builder.AddAttribute(3, nameof(MudHidden.ChildContent), (RenderFragment)(hidden =>
        {
            hidden.OpenComponent<MudTooltip>(4);
            hidden.AddAttribute(5, nameof(MudTooltip.Text), Text());
            hidden.AddAttribute(6, nameof(MudTooltip.ChildContent), (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudButton>(7);
                tooltip.AddAttribute(8, "role", "menuitem");
                // Uses the cut label, so with no service the attribute reads "Service " alone.
                tooltip.AddAttribute(9, "aria-label", "Service " + Text30());
                tooltip.AddAttribute(10, nameof(MudButton.Variant), Variant.Text);
                tooltip.AddAttribute(11, nameof(MudButton.StartIcon), icon);
                tooltip.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenServiceDialog));
                tooltip.AddAttribute(13, nameof(MudButton.ChildContent), (RenderFragment)(bouton =>
                {
                    bouton.OpenComponent<MudText>(14);
                    bouton.AddAttribute(15, "Class", "libelleService");
                    bouton.AddAttribute(16, nameof(MudText.ChildContent), (RenderFragment)(texte => texte.AddContent(17, Text30())));
                    bouton.CloseComponent();
                }));
                tooltip.CloseComponent();
            }));
            hidden.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n\r\n");

        builder.OpenComponent<MudHidden>(19);
        builder.AddAttribute(20, nameof(MudHidden.Breakpoint), Breakpoint.MdAndUp);
        builder.AddAttribute(21, nameof(MudHidden.Invert), false);
        builder.AddAttribute(22, nameof(MudHidden.ChildContent), (RenderFragment)(hidden =>
        {
            hidden.OpenComponent<MudTooltip>(23);
            hidden.AddAttribute(24, nameof(MudTooltip.Text), Text());
            hidden.AddAttribute(25, nameof(MudTooltip.ChildContent), (RenderFragment)(tooltip =>
            {
                tooltip.OpenComponent<MudIconButton>(26);
                tooltip.AddAttribute(27, nameof(MudIconButton.Icon), icon);
                tooltip.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenServiceDialog));
                tooltip.CloseComponent();
            }));
            hidden.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(29, "\r\n\r\n\r\n");
        // Limits the label to 20% of the viewport width with an ellipsis, which may clip text even
        // after the 30-character cut.
        builder.AddMarkupContent(30, "<style>\r\n    .libelleService {\r\n        max-width: 20vw;\r\n        overflow: hidden;\r\n        white-space: nowrap;\r\n        display: block;\r\n        text-overflow: ellipsis;\r\n    }\r\n</style>");
    }

    /// <summary>
    /// Full label for the tooltips; null when the state, the authentication or the service is
    /// missing.
    /// </summary>
    private string Text()
    {
        return AuthentificationState?.Value?.Authentification?.Service?.Libelle;
    }

    /// <summary>
    /// Passes the label through CouperChaine with 30; a null or empty label, including a null
    /// anywhere along the state chain, gives an empty string instead.
    /// </summary>
    private string Text30()
    {
        var txt = AuthentificationState?.Value?.Authentification?.Service?.Libelle;
        if (!string.IsNullOrEmpty(txt))
            return txt.CouperChaine(30);
        return string.Empty;
    }

    /// <summary>
    /// Shows ServiceDialog titled from Resources.ChoixService, closable by backdrop click or
    /// Escape. The returned dialog.Result keeps the click callback pending until the dialog closes.
    /// </summary>
    private Task OpenServiceDialog()
    {
        var options = new DialogOptions
        {
            BackdropClick = true,
            CloseOnEscapeKey = true
        };
        var dialog = DialogService.Show<ServiceDialog>(Resources.ChoixService, options);
        return dialog.Result;
    }
}
