namespace CoreUiBlazor.Pages.Administration.Organisation.Modeles
{
	/// <summary>
	/// Organisation details exchanged as JSON with the server; the whole object is posted back on
	/// save, including fields the form does not show.
	/// </summary>
	public class ConfigurationOrganisation
	{
		/// <summary>
		/// Adresse de l'organisation.
		/// </summary>
		public string Adresse { get; set; }

		/// <summary>
		/// Code postal de la ville.
		/// </summary>
		public string CodePostal { get; set; }

		/// <summary>
		/// Date d'ajout de l'organisation dans beltaRia.
		/// </summary>
		public string DateAjout { get; set; }

		/// <summary>
		/// Dernière date de modification de l'organisation.
		/// </summary>
		public string DateModification { get; set; }

		/// <summary>
		/// Date associée au numéro d'envoi.
		/// </summary>
		public string DateNumeroEnvoi { get; set; }

		/// <summary>
		/// Libellé de l'organisation.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Détermine si l'organisation est un groupement.
		/// </summary>
		public bool Groupement { get; set; }

		/// <summary>
		/// Identifiant de l'organisation.
		/// </summary>
		public int Identifiant { get; set; }

		/// <summary>
		/// Identifiant unique qui ne peut être modifié par le client.
		/// </summary>
		public string IdentifiantSpecifique { get; set; }

		/// <summary>
		/// Shown and edited as the organisation name; saving stays disabled while it is empty.
		/// </summary>
		public string Libelle { get; set; }

		/// <summary>
		/// Mot de passe associé à l'organisation.
		/// </summary>
		public string MotdePasse { get; set; }

		/// <summary>
		/// Numéro d'envoi de l'organisation.
		/// </summary>
		public int NumeroEnvoi { get; set; }

		public string Pays { get; set; }

		public string Ville { get; set; }
	}
}
