// Stand-in de BlazorAnimate : un div qui apparaît en fondu CSS pendant Duration.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorAnimate
{
    /// <summary>Une animation CSS (nom et images clés).</summary>
    public interface IAnimation
    {
        /// <summary>Nom de l'animation (@keyframes).</summary>
        string Nom { get; }
        /// <summary>Corps des images clés.</summary>
        string ImagesCles { get; }
    }

    /// <summary>Animations disponibles.</summary>
    public static class Animations
    {
        private sealed record Animation(string Nom, string ImagesCles) : IAnimation;

        /// <summary>Apparition en fondu.</summary>
        public static IAnimation FadeIn { get; } = new Animation("externes-fondu", "from{opacity:0}to{opacity:1}");
    }

    /// <summary>Affiche son contenu avec l'animation demandée.</summary>
    public class Animate : ComponentBase
    {
        /// <summary>Animation jouée à l'affichage.</summary>
        [Parameter] public IAnimation Animation { get; set; } = Animations.FadeIn;
        /// <summary>Durée (1 s par défaut).</summary>
        [Parameter] public TimeSpan? Duration { get; set; }
        /// <summary>Contenu animé.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }
        /// <summary>Autres attributs du div (class, style…).</summary>
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> Attributs { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            var a = Animation ?? Animations.FadeIn;
            b.AddMarkupContent(0, $"<style>@keyframes {a.Nom}{{{a.ImagesCles}}}</style>");
            b.OpenElement(1, "div");
            b.AddMultipleAttributes(2, Attributs);
            var style = Attributs != null && Attributs.TryGetValue("style", out var s) ? s + ";" : "";
            var duree = (Duration ?? TimeSpan.FromSeconds(1)).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
            b.AddAttribute(3, "style", $"{style}animation:{a.Nom} {duree}s ease both");
            b.AddContent(4, ChildContent);
            b.CloseElement();
        }
    }
}
