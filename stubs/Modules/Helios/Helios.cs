// Stand-in du module Helios de l'éditeur : l'ancre que AssemblyScanning nomme, déclarée comme module.
using Module.Core;

namespace Module.Helios
{
    /// <summary>
    /// Module Helios (stand-in).
    /// </summary>
    public class Helios : IModule
    {
        /// <inheritdoc />
        public int Identifiant => 3;

        /// <inheritdoc />
        public string Libelle => "Helios";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Helios/icone.svg";
    }
}
