using System.Collections.Generic;

using MudBlazor;

namespace CoreUiBlazor.Pages.Administration.Modeles
{
    /// <summary>
    /// Combine les informations sur les services et fonctions pour la vue en arbre.
    /// </summary>
    public class ServiceFonctionTree
    {

        /// <summary>
        /// La valeur de index.
        /// </summary>
        private static int totalIndex = 0;

        /// <summary>
        /// Le nombre d'enfants.
        /// </summary>
        public int NombreEnfants { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant du service.
        /// </summary>
        public int IdentifiantService { get; set; }

        /// <summary>
        /// Obtient ou définit la valeur associée au service.
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou définit l'id du parent du service.
        /// </summary>
        public int IdentifiantParent { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant de l'organisation.
        /// </summary>
        public long IdentifiantOrganisation { get; set; }

        /// <summary>
        /// Obtient ou définit l'identifiant de la fonction.
        /// </summary>
        public int IdentifiantFonction { get; set; }

        /// <summary>
        /// Les fonctions liées au service.
        /// </summary>
        public List<Fonction> Fonctions { get; set; } = [];

        /// <summary>
        /// Le type d'élément dans l'arbre.
        /// </summary>
        public TypeTreeItem TypeTreeItem { get; set; }

        /// <summary>
        /// Le composant représentant l'élément dans l'arbre.
        /// </summary>
        public MudTreeViewItem<ServiceFonctionTree> Composant { get; set; }

        /// <summary>
        /// Le parent de l'objet dans l'arbre.
        /// </summary>
        public ServiceFonctionTree Parent { get; set; }

        /// <summary>
        /// La valeur de index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Classe représentant un objet service/fonction sans parent ni services ou fonctions associés.
        /// </summary>
        public ServiceFonctionTree()
        {
        }

        /// <summary>
        /// Classe représentant un objet service/fonction en fournissant libellé type.
        /// </summary>
        /// <param name="libelle">Le libellé de l'élément.</param>
        /// <param name="typeTreeItem">Le type de l'élément.</param>
        public ServiceFonctionTree(string libelle, TypeTreeItem typeTreeItem)
        {
            this.Libelle = libelle;
            this.TypeTreeItem = typeTreeItem;
            // Index comes from a static counter shared by every instance, and each constructor
            // chained here takes the next value. Instances built with the parameterless
            // constructor keep 0. ResetIndex restarts the numbering.
            this.Index = totalIndex++;
        }

        /// <summary>
        /// Classe représentant un objet service/fonction en fournissant libellé type.
        /// </summary>
        /// <param name="libelle">Le libellé de l'élément.</param>
        /// <param name="parent">Le parent associé au service.</param>
        public ServiceFonctionTree(string libelle, ServiceFonctionTree parent) : this(libelle, TypeTreeItem.Fonctions)
        {
            this.IdentifiantService = parent.IdentifiantService;
            // The child shares the parent's Fonctions list reference, so a function added through
            // either one appears in both.
            this.Fonctions = parent.Fonctions;

            Parent = parent;
        }

        /// <summary>
        /// Classe représentant depuis une fonction.
        /// </summary>
        /// <param name="fonction">La fonction.</param>
        public ServiceFonctionTree(Fonction fonction) : this(fonction.Libelle, TypeTreeItem.Fonction)
        {
            this.NombreEnfants = fonction.NombreEnfants;
            this.IdentifiantService = fonction.Identifiant;
            this.IdentifiantParent = fonction.IdentifiantParent;
            this.IdentifiantOrganisation = fonction.IdentifiantOrganisation;

            this.IdentifiantFonction = fonction.Identifiant;
            // The value that remains in IdentifiantService is the function's IdentifiantService,
            // since this line runs last.
            this.IdentifiantService = fonction.IdentifiantService;
        }

        /// <summary>
        /// Classe représentant depuis un service.
        /// </summary>
        /// <param name="service">Le service.</param>
        public ServiceFonctionTree(Service service) : this(service.Libelle, TypeTreeItem.Service)
        {
            NombreEnfants = service.NombreEnfants;
            IdentifiantService = service.Identifiant;
            IdentifiantParent = service.IdentifiantParent;
            IdentifiantOrganisation = service.IdentifiantOrganisation;
        }

        /// <summary>
        /// Convertit les fonctions du parent en liste de ce modèle.
        /// </summary>
        /// <param name="parent">Le parent des fonctions.</param>
        /// <returns>La liste de fonctions converties.</returns>
        public static List<ServiceFonctionTree> ConvertirDepuisFonctions(ServiceFonctionTree parent)
        {
            List<ServiceFonctionTree> serviceFonctionTrees = [];

            // This throws if parent.Fonctions is null. It defaults to an empty list, in which case
            // the result is empty.
            parent.Fonctions.ForEach(f =>
            {
                // Parent is set in the initializer because the Fonction constructor never assigns
                // it.
                serviceFonctionTrees.Add(new(f) { Parent = parent });
            });

            return serviceFonctionTrees;
        }

        /// <summary>
        /// Convertit une liste de services en liste de ce modèle.
        /// </summary>
        /// <param name="parent">Le parent des services.</param>
        /// <param name="services">Les services à convertir.</param>
        /// <returns>La liste de services convertis.</returns>
        public static List<ServiceFonctionTree> ConvertirDepuisServices(ServiceFonctionTree parent, List<Service> services)
        {
            List<ServiceFonctionTree> serviceFonctionTrees = [];

            services.ForEach(s =>
            {
                // Each service node gets the given parent. Its Fonctions list stays empty until it
                // is filled elsewhere.
                serviceFonctionTrees.Add(new(s) { Parent = parent });
            });

            return serviceFonctionTrees;
        }

        /// <summary>
        /// Remet l'index à zéro.
        /// </summary>
        public static void ResetIndex()
        {
            totalIndex = 0;
        }

        /// <summary>
        /// Retourne le service parent.
        /// </summary>
        /// <returns>Le service parent.</returns>
        public ServiceFonctionTree ObtenirServiceParent()
        {
            // This walks up until a Service or ServiceRacine node is found. If an ancestor without
            // a Parent is reached first, Parent is null and a NullReferenceException is thrown.
            return Parent.TypeTreeItem == TypeTreeItem.Service || Parent.TypeTreeItem == TypeTreeItem.ServiceRacine ? Parent : Parent.ObtenirServiceParent();
        }
    }
}
