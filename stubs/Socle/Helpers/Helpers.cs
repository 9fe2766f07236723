// Stand-in de la bibliothèque partagée de l'éditeur Partage.Helpers : affichage, avatars, mots de passe et libellés.
using System.Globalization;
using System.Text;
using Microsoft.Extensions.Configuration;
using Partage.Helpers.Extensions;
using Partage.Helpers.Services;

namespace Partage.Helpers
{
    /// <summary>État d'affichage partagé (taille de la fenêtre, tablette).</summary>
    public static class Ui
    {
        /// <summary>Dimensions de la fenêtre.</summary>
        public static Dimensions Dimensions { get; set; }

        /// <summary>Vrai sur tablette.</summary>
        public static bool EstTablette { get; set; }

        /// <summary>Vrai sur tablette ou fenêtre étroite (moins de 960 px).</summary>
        public static bool EstMobileOuTablette() => EstTablette || Dimensions?.Largeur < 960;

        /// <summary>Vrai sur téléphone (moins de 600 px) ou en portrait.</summary>
        public static bool EstMobileOuPortrait() => Dimensions != null && (Dimensions.Largeur < 600 || Dimensions.Hauteur > Dimensions.Largeur);

        /// <summary>Valeur CSS de --vh (1 % de la hauteur de la fenêtre).</summary>
        public static string VhDimension() => Dimensions == null ? "1vh" : (Dimensions.Hauteur / 100.0).ToString(CultureInfo.InvariantCulture) + "px";

        /// <summary>Hauteur CSS en pourcentage de la fenêtre.</summary>
        public static string ObtenirVhHeight(int pourcentage) => $"calc(var(--vh, 1vh) * {pourcentage})";
    }

    /// <summary>URL des avatars.</summary>
    public class Avatar(IConfiguration configuration)
    {
        /// <summary>Avatar d'un utilisateur servi par l'API (image par défaut si aucun) ; le booléen est sans effet ici.</summary>
        public string ObtenirUrl(long identifiant, bool b = false) => configuration.ObtenirUrlAbsolue("Avatar/Image/" + identifiant);

        /// <summary>Image SVG (URI data) des initiales d'un nom complet.</summary>
        public string ObtenirUrl(string nomComplet)
        {
            var initiales = string.Concat((nomComplet ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)
                .Select(m => m.FirstOrDefault(char.IsLetterOrDigit)).Where(c => c != default).Take(2)).ToUpperInvariant();
            var svg = "<svg xmlns='http://www.w3.org/2000/svg' width='100' height='100'><rect width='100' height='100' fill='#78909c'/>"
                + $"<text x='50' y='50' dy='.35em' text-anchor='middle' font-family='sans-serif' font-size='40' fill='#fff'>{initiales}</text></svg>";
            return "data:image/svg+xml;base64," + Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
        }
    }

    /// <summary>Contrôles des mots de passe.</summary>
    public static class PasswordCheck
    {
        /// <summary>Force de 0 à 5 : longueur ≥ 8, longueur ≥ 12, minuscules et majuscules, chiffre, caractère spécial.</summary>
        public static int GetPasswordStrength(string motDePasse)
        {
            if (string.IsNullOrEmpty(motDePasse)) return 0;
            return new[] { motDePasse.Length >= 8, motDePasse.Length >= 12, motDePasse.Any(char.IsLower) && motDePasse.Any(char.IsUpper),
                motDePasse.Any(char.IsDigit), motDePasse.Any(EstSpecial) }.Count(c => c);
        }

        /// <summary>Vrai si le mot de passe respecte les règles demandées.</summary>
        public static bool IsValidPassword(string motDePasse, int longueur, int nombreDeCaractereSpecial, bool minuscule, bool majuscule, bool caractereSpecial, bool chiffre)
        {
            if (motDePasse == null || motDePasse.Length < longueur) return false;
            var speciaux = motDePasse.Count(EstSpecial);
            return (!minuscule || motDePasse.Any(char.IsLower)) && (!majuscule || motDePasse.Any(char.IsUpper)) && (!chiffre || motDePasse.Any(char.IsDigit))
                && speciaux >= nombreDeCaractereSpecial && (!caractereSpecial || speciaux > 0);
        }

        private static bool EstSpecial(char c) => !char.IsLetterOrDigit(c);
    }

    /// <summary>Libellés de Partage.Helpers.</summary>
    public static class PartageHelpersResources
    {
        /// <summary>Libellé du nœud du service racine.</summary>
        public static string ServiceRacine => "Service racine";
    }
}
