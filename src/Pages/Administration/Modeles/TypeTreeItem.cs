/*
 * Kinds of administration tree node, from all users to single functions.
 */
namespace CoreUiBlazor.Pages.Administration.Modeles
{
    public enum TypeTreeItem
    {
        TousUtilisateurs,
        AucunService,
        ServiceRacine,
        Service,
        Fonctions,
        Fonction
    }
}
