using Authentification.Modeles;

namespace CoreUiBlazor.Pages.Administration.Modeles
{

    /// <summary>
    /// Représente un module de l'application
    /// </summary>
    public class Module : Element<int>
    {
    }
}
