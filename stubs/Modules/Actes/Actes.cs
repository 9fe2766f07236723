// Stand-in du module Actes de l'éditeur : l'ancre que AssemblyScanning nomme, déclarée comme module.
using Module.Core;

namespace Module.Actes
{
    /// <summary>
    /// Module Actes (stand-in).
    /// </summary>
    public class Actes : IModule
    {
        /// <inheritdoc />
        public int Identifiant => 4;

        /// <inheritdoc />
        public string Libelle => "Actes";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Actes/icone.svg";
    }
}
