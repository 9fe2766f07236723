// Stand-in de la bibliothèque de composants partagés de l'éditeur : hauteur du contenu des boîtes de dialogue.
using Partage.Helpers.Services;

namespace Partage.Composants.Dialog
{
    /// <summary>Aide à la mise en page des boîtes de dialogue.</summary>
    public static class DialogHelper
    {
        /// <summary>Variable CSS : hauteur disponible pour le contenu d'une boîte de dialogue.</summary>
        public static string CssHeightDialogContent => "--hauteur-contenu-dialog";

        /// <summary>Calcule la variable : hauteur de la fenêtre moins titre, actions et marges de la boîte.</summary>
        public static Task SetHeightDialogContent(BrowserService browserService)
            => browserService.SetCssHeightVariable(CssHeightDialogContent, new List<string> { "mud-dialog-title", "mud-dialog-actions" }, 120);
    }
}
