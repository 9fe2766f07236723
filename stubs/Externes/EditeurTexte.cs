// Stand-in de Syncfusion.Blazor.RichTextEditor : une zone de texte sur la valeur HTML.
using System.Linq.Expressions;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Syncfusion.Blazor;

namespace Syncfusion.Blazor.RichTextEditor
{
    /// <summary>Commandes de la barre d'outils.</summary>
    public enum ToolbarCommand
    {
        Bold, Italic, Underline, StrikeThrough, FontName, FontSize, FontColor, BackgroundColor, LowerCase, UpperCase,
        SuperScript, SubScript, Separator, Formats, Alignments, OrderedList, UnorderedList, Outdent, Indent, CreateLink,
        Image, CreateTable, Print, SourceCode, FullScreen, Undo, Redo
    }

    /// <summary>Commandes de la barre rapide des tableaux.</summary>
    public enum TableToolbarCommand
    {
        TableHeader, TableRows, TableColumns, TableCell, HorizontalSeparator, BackgroundColor, TableRemove,
        TableCellVerticalAlign, Styles
    }

    /// <summary>Élément de la barre d'outils.</summary>
    public class ToolbarItemModel
    {
        /// <summary>Commande.</summary>
        public ToolbarCommand Command { get; set; }
    }

    /// <summary>Élément de la barre rapide des tableaux.</summary>
    public class TableToolbarItemModel
    {
        /// <summary>Commande.</summary>
        public TableToolbarCommand Command { get; set; }
    }

    /// <summary>Réglages de la barre d'outils (acceptés : la zone de texte n'a pas de barre).</summary>
    public class RichTextEditorToolbarSettings : ComponentBase
    {
        /// <summary>Éléments.</summary>
        [Parameter] public List<ToolbarItemModel> Items { get; set; }
    }

    /// <summary>Réglages de la barre rapide (acceptés, sans effet).</summary>
    public class RichTextEditorQuickToolbarSettings : ComponentBase
    {
        /// <summary>Éléments pour les tableaux.</summary>
        [Parameter] public List<TableToolbarItemModel> Table { get; set; }
    }

    /// <summary>Éditeur : zone de texte sur le HTML de Value.</summary>
    public class SfRichTextEditor : ComponentBase
    {
        /// <summary>Contenu HTML.</summary>
        [Parameter] public string Value { get; set; }
        /// <summary>Publie le contenu modifié.</summary>
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        /// <summary>Expression de la valeur liée.</summary>
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        /// <summary>Réglages.</summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>Texte du contenu, sans les balises.</summary>
        public Task<string> GetTextAsync() => Task.FromResult(WebUtility.HtmlDecode(Regex.Replace(Value ?? "", "<[^>]*>", "")));

        private Task Modifier(ChangeEventArgs e)
        {
            Value = e.Value?.ToString();
            return ValueChanged.InvokeAsync(Value);
        }

        protected override void BuildRenderTree(RenderTreeBuilder b)
        {
            b.OpenElement(0, "div");
            b.AddAttribute(1, "class", "e-richtexteditor");
            b.AddAttribute(2, "style", "display:flex;flex-direction:column;height:100%");
            AvisLicence.Ecrire(b, 3);
            b.AddContent(4, ChildContent);
            b.OpenElement(5, "textarea");
            b.AddAttribute(6, "class", "e-content");
            b.AddAttribute(7, "style", "flex:1 1 auto;min-height:10em;width:100%;font-family:monospace");
            b.AddAttribute(8, "value", Value);
            b.AddAttribute(9, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, Modifier));
            b.CloseElement();
            b.CloseElement();
        }
    }
}
