/*
 * Renders a layout with no menu or chrome: the current page's Body sits inside two nested
 * full-height divs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Shared
{
    [Authorize]
    public class EmptyLayout : LayoutComponentBase
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        #region Template
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
        {
            // The sequence numbers 0 to 4 are fixed literals so Blazor's diff can match frames
            // between renders; keep them constant and increasing.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main h-100");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "h-100");
            builder.AddContent(4, Body);
            builder.CloseElement();
            builder.CloseElement();
        }
        #endregion
    }
}
