/*
 * Model with a label, a TypeOptionsCertificats value and a boolean named Afficher.
 */
namespace CoreUiBlazor.Pages.Administration.Organisation.Modeles
{
	public class OptionsCertificats
	{
		public string Libelle { get; set; }
		public TypeOptionsCertificats Type { get; set; }
		public bool Afficher { get; set; }
	}
}
