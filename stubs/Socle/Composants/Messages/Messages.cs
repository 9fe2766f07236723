// Stand-in de la bibliothèque de composants partagés de l'éditeur : messages (aucun membre utilisé).
namespace Partage.Composants.Messages
{
    /// <summary>Messages partagés.</summary>
    public static class Messages { }
}
