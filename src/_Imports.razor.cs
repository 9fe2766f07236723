#pragma warning disable CA1050 // Déclarer des types dans des espaces de noms
namespace CoreUiBlazor
{
	using Partage.Composants.Helpers;
	using Microsoft.AspNetCore.Components;
	using Microsoft.AspNetCore.Authorization;

	/// <summary>
	/// Composant global Blazor.
	/// <br>uniquement accessible pour les utilisateurs authentifiés</br>
	/// </summary>
	[Authorize]
	public partial class _Imports
	{
		/// <summary>
		/// Helper des ressources.
		/// </summary>
		[Inject] private ResourcesHelper ResourcesHelper{ get; set; } = null!;
	}
}
#pragma warning restore CA1050 // Déclarer des types dans des espaces de noms
