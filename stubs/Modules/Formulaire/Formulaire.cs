// Stand-in du module Formulaire de l'éditeur : l'ancre que AssemblyScanning nomme, déclarée comme module.
using Module.Core;

namespace Module.Formulaire
{
    /// <summary>
    /// Module Formulaire (stand-in).
    /// </summary>
    public class Formulaire : IModule
    {
        /// <inheritdoc />
        public int Identifiant => 5;

        /// <inheritdoc />
        public string Libelle => "Formulaire";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Formulaire/icone.svg";
    }
}
