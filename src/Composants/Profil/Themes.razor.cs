/*
 * Lists the available themes as clickable colour swatches with descriptions and passes the user's
 * choice to the cascaded main layout. Initialization reads the layout's current primary colour,
 * binds a delegate to the layout's OptionTheme and fills the list from Factory.CreerInstances. The
 * list must therefore be set before the first render walks it. A click hands the theme's name to
 * MainLayout.ChangerTheme, and assigning CouleurPrincipale sends the colour to OptionTheme.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants.Helpers;
using Blazored.LocalStorage;
using CoreUiBlazor.Shared;
using CoreUiBlazor.Themes;
using MudBlazor.Utilities;

namespace CoreUiBlazor.Composants.Profil;

[Authorize]
public class Themes : ComponentBase
{
    [CascadingParameter]
    private MainLayout MainLayout { get; set; } = default!;

    private string couleurPrincipale;
    /// <summary>
    /// The delegate is bound to MainLayout.OptionTheme during initialization and is null until
    /// then, so CouleurPrincipale must not be set before OnInitializedAsync runs.
    /// </summary>
    private ChangerOptions changerOptions;

    public string CouleurPrincipale
    {
        get { return couleurPrincipale; }
        set
        {
            couleurPrincipale = value;
            // Every assignment forwards the colour to the layout, even when the value has not
            // changed.
            changerOptions(value);
        }
    }
    public EventCallback<bool> IsArrondiChange { get; set; } = default!;
    [Inject] private ILocalStorageService LocalStorage { get; set; } = default!;
    [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;
    public IEnumerable<MudTheme> Liste { get; set; } = default!;
    public bool Chargement { get; set; } = false;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(formulaire =>
        {
            formulaire.OpenComponent<MudText>(2);
            formulaire.AddAttribute(3, "Typo", Typo.h6);
            formulaire.AddAttribute(4, "Class", "titreProfil");
            formulaire.AddAttribute(5, "ChildContent", (RenderFragment)(titre =>
            {
                titre.AddContent(6, Resources.TitreThemes);
            }));
            formulaire.CloseComponent();
            if (Chargement)
            {
                formulaire.OpenComponent<MudProgressCircular>(7);
                formulaire.AddAttribute(8, "Color", Color.Default);
                formulaire.AddAttribute(9, "Indeterminate", true);
                formulaire.CloseComponent();
            }
            formulaire.OpenComponent<MudGrid>(10);
            formulaire.AddAttribute(11, "Style", "text-align: center; margin-bottom:10px");
            formulaire.AddAttribute(12, "ChildContent", (RenderFragment)(grille =>
            {
                // Every theme reuses the same sequence numbers inside the loop, which is how
                // Blazor expects repeated content to be emitted.
                foreach (var item in Liste)
                {
                    grille.OpenElement(13, "div");
                    grille.OpenElement(14, "div");
                    grille.AddAttribute(15, "class", "flex-container");
                    // Only the light palette's background is used for the swatch colour.
                    grille.AddAttribute(16, "style", "background-color:" + item.PaletteLight.Background);
                    // Since C# 5 each foreach iteration has its own variable, so each swatch's
                    // lambda selects its own theme.
                    grille.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ChangerTheme(item)));
                    grille.CloseElement();
                    grille.OpenElement(18, "span");
                    // Every item from the factory must be a ThemeBase, or this cast throws an
                    // InvalidCastException during rendering.
                    grille.AddContent(19, ((ThemeBase)item).Description);
                    grille.CloseElement();
                    grille.CloseElement();
                }
            }));
            formulaire.CloseComponent();
        }));
        builder.CloseComponent();
        // The style block is emitted after the form and gives each swatch a 200 by 80 pixel flex
        // box with a pointer cursor.
        builder.AddMarkupContent(20, "<style>\r\n    .flex-container {\r\n        display: flex;\r\n        width: 200px;\r\n        height: 80px;\r\n        margin-right: 20px;\r\n        margin-top: 50px;\r\n        cursor: pointer;\r\n    }\r\n\r\n        .flex-container > div {\r\n            margin: 5px;\r\n            padding: 5px;\r\n            flex: auto;\r\n        }\r\n</style>");
    }

    protected override async Task OnInitializedAsync()
    {
        // The colour is assigned to the field and not to the property, so nothing is forwarded to
        // the layout at startup.
        couleurPrincipale = MainLayout.Theme.PaletteLight.Primary.Value;
        changerOptions = new ChangerOptions(MainLayout.OptionTheme);
        Liste = Factory.CreerInstances();

        await base.OnInitializedAsync();
    }

    private delegate void ChangerOptions(string couleur);

    private void ChangerTheme(MudTheme theme)
    {
        Chargement = true;
        // The layout receives the theme's ThemeBase name rather than the theme object.
        MainLayout.ChangerTheme(((ThemeBase)theme).Nom);
        Chargement = false;
    }
}
