using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Microsoft.AspNetCore.Authorization;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Pages.Administration.Identification
{
    /// <summary>
    /// Classe représentant le composant permettant d'effectuer l'affichage de la page d'identification
    /// </summary>
    [Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
    [Authorize]
    [Route("/administration/identification")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Classe permettant d'accéder aux libellés.
        /// </summary>
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Construit le rendu du composant.
        /// </summary>
        /// <param name="builder">Le constructeur de rendu.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The page only renders a title; access is restricted by the Authorize roles on the
            // class.
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h2);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(titre =>
            {
                titre.AddContent(3, "Authentification");
            }));
            builder.CloseComponent();
        }
    }
}
