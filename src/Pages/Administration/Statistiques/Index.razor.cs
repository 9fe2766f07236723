/*
 * Routed administration page, open only to authenticated users holding one of the listed roles.
 * Its render tree is a single MudText in Typo.h2 whose content is the fixed text Statistiques,
 * which is not read from resources.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Pages.Administration.Statistiques
{
	[Authorize]
	[Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
	[Route("/administration/statistiques")]
	public class Index : ComponentBase
	{
		[Inject]
		private ResourcesHelper ResourcesHelper { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudText>(0);
			builder.AddComponentParameter(1, "Typo", Typo.h2);
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(3, "Statistiques")));
			builder.CloseComponent();
		}
	}
}
