using MudBlazor;

namespace CoreUiBlazor.Themes
{
    /// <summary>
    /// Thème de l'application : un thème MudBlazor nommé, avec les couleurs que la mise en page écrit dans :root.
    /// </summary>
    public class ThemeBase : MudTheme
    {
        /// <summary>
        /// Clé du thème (option « theme » de l'utilisateur).
        /// </summary>
        public string Nom { get; init; }

        /// <summary>
        /// Libellé affiché sous la pastille du thème.
        /// </summary>
        public string Description { get; init; }

        /// <summary>
        /// Couleurs des actions et des tableaux.
        /// </summary>
        public string ActionBackground { get; init; }
        public string ActionSuccesColor { get; init; }
        public string ActionSuccesBackground { get; init; }
        public string ActionPrimaryColor { get; init; }
        public string ActionPrimaryBackground { get; init; }
        public string ActionErrorColor { get; init; }
        public string ActionErrorBackground { get; init; }
        public string BackgroundDragAndDropDocuments { get; init; }
        public string TextColorDragAndDropDocuments { get; init; }
        public string TableauSelectionActive { get; init; }
        public string TableauContour { get; init; }
        public string RhandlerColor { get; init; }
        public string PrimaryDarker { get; init; }
    }
}
