// Stand-in de la bibliothèque de composants partagés de l'éditeur : service des certificats (enregistré, sans membre utilisé).
namespace Partage.Composants.Certificats
{
    /// <summary>Service des certificats.</summary>
    public class CertificatService { }
}
