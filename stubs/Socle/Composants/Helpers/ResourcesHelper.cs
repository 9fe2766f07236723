// Stand-in de la bibliothèque de composants partagés de l'éditeur : aide sur les textes.
namespace Partage.Composants.Helpers
{
    /// <summary>Mise en forme des textes des composants.</summary>
    public class ResourcesHelper
    {
        /// <summary>Fait d'un texte une question « Êtes-vous sûr ? » (inchangé s'il est déjà une question).</summary>
        public string AdapterEtesVousSur(string texte)
        {
            texte = (texte ?? "").Trim();
            return texte.EndsWith('?') ? texte : (texte + "\nÊtes-vous sûr(e) ?").TrimStart();
        }
    }
}
