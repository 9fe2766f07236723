/*
 * Builds the application's theme objects for MudBlazor. CreerInstance compares the name with
 * "sombre" ignoring case, so any other value, including null or an empty string, gives the light
 * theme. CreerInstances returns one theme of each kind, light first and then dark. Every call
 * creates new ThemeBase objects, so changing a returned theme never affects a theme returned by
 * another call. Each theme sets a PaletteLight and the extra ThemeBase colours for action buttons,
 * drag-and-drop zones, table selection and table outlines.
 */
using MudBlazor;

namespace CoreUiBlazor.Themes
{
    /// <summary>
    /// Fabrique des thèmes de l'application.
    /// </summary>
    public static class Factory
    {
        /// <summary>
        /// Crée le thème nommé ; un nom vide ou inconnu donne le thème par défaut.
        /// </summary>
        public static ThemeBase CreerInstance(string nom) =>
            string.Equals(nom, "sombre", StringComparison.OrdinalIgnoreCase) ? CreerSombre() : CreerDefaut();

        /// <summary>
        /// Crée un exemplaire de chaque thème.
        /// </summary>
        public static IEnumerable<ThemeBase> CreerInstances() => [CreerDefaut(), CreerSombre()];

        /// <summary>
        /// Light theme. Only Primary, Secondary and AppbarBackground are set on the palette, so
        /// every other palette colour keeps the PaletteLight default. CreerInstance never tests for
        /// its Nom "defaut". It reaches this theme only as the fallback for any name other than
        /// "sombre".
        /// </summary>
        private static ThemeBase CreerDefaut() => new()
        {
            Nom = "defaut",
            Description = "Clair",
            PaletteLight = new PaletteLight { Primary = "#1976d2", Secondary = "#ff4081", AppbarBackground = "#1976d2" },
            ActionBackground = "rgba(25,118,210,0.08)",
            ActionSuccesColor = "#ffffff",
            ActionSuccesBackground = "#2e7d32",
            ActionPrimaryColor = "#ffffff",
            ActionPrimaryBackground = "#1976d2",
            ActionErrorColor = "#ffffff",
            ActionErrorBackground = "#d32f2f",
            BackgroundDragAndDropDocuments = "#e3f2fd",
            TextColorDragAndDropDocuments = "#0d47a1",
            TableauSelectionActive = "#bbdefb",
            TableauContour = "#e0e0e0",
            RhandlerColor = "#1976d2",
            PrimaryDarker = "#115293"
        };

        // MainLayout ne règle pas IsDarkMode : les couleurs sombres sont portées par PaletteLight.
        private static ThemeBase CreerSombre() => new()
        {
            Nom = "sombre",
            Description = "Sombre",
            PaletteLight = new PaletteLight
            {
                Primary = "#90caf9",
                Secondary = "#f48fb1",
                Background = "#121212",
                Surface = "#1e1e1e",
                AppbarBackground = "#1e1e1e",
                DrawerBackground = "#1e1e1e",
                DrawerText = "rgba(255,255,255,0.87)",
                TextPrimary = "rgba(255,255,255,0.87)",
                TextSecondary = "rgba(255,255,255,0.6)",
                ActionDefault = "rgba(255,255,255,0.7)",
                LinesDefault = "rgba(255,255,255,0.12)",
                TableLines = "rgba(255,255,255,0.12)",
                Divider = "rgba(255,255,255,0.12)"
            },
            ActionBackground = "rgba(144,202,249,0.16)",
            ActionSuccesColor = "#000000",
            ActionSuccesBackground = "#81c784",
            ActionPrimaryColor = "#000000",
            ActionPrimaryBackground = "#90caf9",
            ActionErrorColor = "#000000",
            ActionErrorBackground = "#e57373",
            BackgroundDragAndDropDocuments = "#263238",
            TextColorDragAndDropDocuments = "#90caf9",
            TableauSelectionActive = "#37474f",
            TableauContour = "#424242",
            RhandlerColor = "#90caf9",
            PrimaryDarker = "#5d99c6"
        };
    }
}
