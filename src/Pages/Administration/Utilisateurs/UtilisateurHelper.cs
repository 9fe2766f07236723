using Partage.Helpers;
using Partage.Helpers.Modeles;
using UtilisateurAdministration = CoreUiBlazor.Pages.Administration.Modeles.Utilisateur;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs
{
	/// <summary>
	/// Helpers dédiés au traitement d'une liste d'utilisateurs.
	/// </summary>
	public static class UtilisateurHelper
	{
		/// <summary>
		/// Obtient l'avatar de l'utilisateur sous forme d'URL.
		/// </summary>
		public static string ObtenirAvatar(this Utilisateur utilisateur, Avatar avatarHelper)
		{
			// A missing avatar, or one still pointing at the default image file (compared
			// case-insensitively), is replaced by the URL the avatar helper builds from the user's
			// identifier.
			if (string.IsNullOrEmpty(utilisateur.Avatar) || utilisateur.Avatar.ToLower().EndsWith("images/avatar.png"))
				return avatarHelper.ObtenirUrl(utilisateur.Identifiant);
			return utilisateur.Avatar;
		}

		/// <summary>
		/// Converti une liste d'utilisateurs vers une liste de modèles d'utilisateur pour un tableau.
		/// </summary>
		public static List<Utilisateur> ObtenirModelesPourTableau(List<UtilisateurAdministration> utilisateurs)
		{
			// Only the listed fields are copied; any other field of the source record keeps its
			// default in the table model. An empty input list gives an empty list.
			List<Utilisateur> modeles = new();
			foreach (var u in utilisateurs)
			{
				modeles.Add(new Utilisateur
				{
					Avatar = u.Avatar,
					Identifiant = u.Identifiant,
					NomUtilisateur = u.NomUtilisateur,
					Nom = u.Nom,
					Prenom = u.Prenom,
					Email = u.Email,
					Type = u.Type
				});
			}

			return modeles;
		}
	}
}
