// Stand-in de DNTCaptcha.Blazor : un nombre tiré entre Min et Max, affiché en toutes lettres, lié (en texte) à Value.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace DNTCaptcha.Blazor
{
    /// <summary>Mode d'affichage du captcha.</summary>
    public enum DisplayMode { NumberToWord }

    /// <summary>Langue des nombres en lettres.</summary>
    public enum NumberToWordLanguage { French }

    /// <summary>Captcha : l'utilisateur doit saisir en chiffres le nombre écrit en lettres.</summary>
    public class DntInputCaptcha : ComponentBase
    {
        /// <summary>Plus petit nombre tiré.</summary>
        [Parameter] public int Min { get; set; } = 1;
        /// <summary>Plus grand nombre tiré.</summary>
        [Parameter] public int Max { get; set; } = 9999;
        /// <summary>Mode d'affichage (nombre en lettres).</summary>
        [Parameter] public DisplayMode DisplayMode { get; set; }
        /// <summary>Langue des lettres (français).</summary>
        [Parameter] public NumberToWordLanguage Language { get; set; }
        /// <summary>Réponse attendue (le nombre, en chiffres).</summary>
        [Parameter] public string Value { get; set; }
        /// <summary>Publie la réponse attendue.</summary>
        [Parameter] public EventCallback<string> ValueChanged { get; set; }

        private int nombre;

        protected override Task OnInitializedAsync()
        {
            nombre = Random.Shared.Next(Min, Max + 1);
            return ValueChanged.InvokeAsync(nombre.ToString());
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "span");
            b.AddAttribute(1, "class", "dnt-captcha-texte");
            b.AddContent(2, EnLettres(nombre));
            b.CloseElement();
        }

        private static readonly string[] Unites = ["zéro", "un", "deux", "trois", "quatre", "cinq", "six", "sept", "huit", "neuf", "dix", "onze", "douze", "treize", "quatorze", "quinze", "seize"];
        private static readonly string[] Dizaines = ["", "dix", "vingt", "trente", "quarante", "cinquante", "soixante"];

        /// <summary>Écrit un nombre en lettres (français).</summary>
        internal static string EnLettres(int n)
        {
            if (n < 0) return "moins " + EnLettres(-n);
            if (n <= 16) return Unites[n];
            if (n < 20) return "dix-" + Unites[n - 10];
            if (n < 70) return Dizaines[n / 10] + (n % 10 == 0 ? "" : n % 10 == 1 ? " et un" : "-" + Unites[n % 10]);
            if (n < 80) return "soixante" + (n == 71 ? " et onze" : "-" + EnLettres(n - 60));
            if (n < 100) return "quatre-vingt" + (n == 80 ? "s" : "-" + EnLettres(n - 80));
            if (n < 1000) return (n < 200 ? "cent" : Unites[n / 100] + " cent" + (n % 100 == 0 ? "s" : "")) + (n % 100 == 0 ? "" : " " + EnLettres(n % 100));
            if (n < 1000000) return (n < 2000 ? "mille" : Milliers(EnLettres(n / 1000)) + " mille") + (n % 1000 == 0 ? "" : " " + EnLettres(n % 1000));
            return n.ToString();
        }

        private static string Milliers(string s) => s.EndsWith("ts") ? s[..^1] : s;
    }
}
