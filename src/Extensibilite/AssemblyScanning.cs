using System.Reflection;
using Module.Actes;
using Module.Facture;

namespace CoreUiBlazor.Extensibilite
{
    /// <summary>
    /// Finds module implementations by reflection over a fixed set of module assemblies.
    /// </summary>
    public static class AssemblyScanning
    {
        private static List<Assembly> assemblies;

        /// <summary>
        /// Liste des assemblies
        /// </summary>
        /// <returns>Assemblies</returns>
        public static List<Assembly> GetAssemblies()
        {
            // The assembly list is built on first use and then reused for every later lookup.
            if (assemblies != null)
                return assemblies;
            assemblies = ListeModules();
            return assemblies;
        }

        /// <summary>
        /// Obtention des instances
        /// </summary>
        /// <typeparam name="T">Type des instances</typeparam>
        /// <returns>Liste des instances</returns>
        public static IEnumerable<T> GetInstances<T>()
        {
            // Abstract types and types without a public constructor are skipped.
            // Activator.CreateInstance calls the parameterless constructor, so each match needs
            // one. A new instance is created on every call.
            return GetTypes<T>().Where(implementation => !implementation.IsAbstract).Where(implementation =>
                implementation.DeclaredConstructors.Any(c => c.IsPublic)).Select(implementation => (T)Activator.CreateInstance(implementation)).ToList();
        }

        /// <summary>
        /// Obtention des types listés
        /// </summary>
        /// <typeparam name="T">Type des types obtenus</typeparam>
        /// <returns>Liste des types</returns>
        public static IEnumerable<TypeInfo> GetTypes<T>()
        {
            // Only types listing T among their interfaces match. If T is a class instead of an
            // interface, nothing is returned.
            return GetAssemblies().SelectMany(a => a.DefinedTypes.Where(x => x.GetInterfaces().Contains(typeof(T))));
        }

        /// <summary>
        /// Liste des modules
        /// </summary>
        /// <returns>Liste des modules</returns>
        private static List<Assembly> ListeModules()
        {
            // Modules are discovered only from these assemblies. A new module is picked up only
            // once one of its types is added to this list.
            return new List<Assembly>
            {
                typeof(Module.Parapheur.Parapheur).Assembly,
                typeof(Module.Facture.Facture).Assembly,
                typeof(Module.Helios.Helios).Assembly,
                typeof(Module.Actes.Actes).Assembly,
                typeof(Module.Formulaire.Formulaire).Assembly,
                typeof(Module.Sae.Sae).Assembly
            };
        }
    }
}
