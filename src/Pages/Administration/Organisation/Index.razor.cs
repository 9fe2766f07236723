/*
 * Routed administration page that shows the organisation settings as two tabs: general details and
 * certificate options. Each tab is built by AjouterOnglet, which puts a parameterless instance of
 * the given component type inside a MudTabPanel.
 */
using CoreUiBlazor.Pages.Administration.Organisation.Composants;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Pages.Administration.Organisation
{
	/// <summary>
	/// Both attributes apply, so the user must be authenticated and hold one of the listed roles.
	/// </summary>
	[Authorize]
	[Authorize(Roles = "Administrateur, SuperAdministrateur,AdministrateurFonctionnel")]
	[Route("/administration/organisation")]
	public class Index : ComponentBase
	{
		/// <summary>
		/// SVG path markup used as the icons of the two tabs.
		/// </summary>
		private const string IconeInformation = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";
		private const string IconeCertificats = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M4 16v6h16v-6c0-1.1-.9-2-2-2H6c-1.1 0-2 .9-2 2zm14 2H6v-2h12v2zM12 2C9.24 2 7 4.24 7 7l5 7 5-7c0-2.76-2.24-5-5-5zm0 9L9 7c0-1.66 1.34-3 3-3s3 1.34 3 3l-3 4z\"/>";

		[Inject]
		private ResourcesHelper ResourcesHelper { get; set; }

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudTabs>(0);
			builder.AddComponentParameter(1, "Elevation", 2);
			builder.AddComponentParameter(2, "Rounded", true);
			builder.AddComponentParameter(3, "ApplyEffectsToContainer", true);
			builder.AddComponentParameter(4, "PanelClass", "pa-6");
			builder.AddComponentParameter(5, "Style", "height: 99%");
			builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(onglets =>
			{
				AjouterOnglet<Details>(onglets, 10, Shared.Resources.AdminTitreConfigGeneralOrganisation, IconeInformation);
				AjouterOnglet<DetailsCertificats>(onglets, 20, Shared.Resources.AdminTitreConfigCertificatAfficherCacher, IconeCertificats);
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// The region scopes the inner sequence numbers so each tab can reuse 0 to 4, while the
		/// outer sequence (10 or 20) tells the tabs apart.
		/// </summary>
		private static void AjouterOnglet<TContenu>(RenderTreeBuilder builder, int sequence, string titre, string icone)
			where TContenu : IComponent
		{
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudTabPanel>(0);
			builder.AddComponentParameter(1, "Text", titre);
			builder.AddComponentParameter(2, "Icon", icone);
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contenu =>
			{
				contenu.OpenComponent<TContenu>(4);
				contenu.CloseComponent();
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}
	}
}
