/*
 * Holds a host's identifier, name and URL, with the identifier starting at -1.
 */
namespace CoreUiBlazor.Modeles
{
    public class Hote
    {
        public int Identifiant { get; set; }

        public string Nom { get; set; }

        public string Url { get; set; }

        public Hote()
        {
            Identifiant = -1;
        }
    }
}
