// Stand-in du module Sae de l'éditeur : l'ancre que AssemblyScanning nomme, déclarée comme module.
using Module.Core;

namespace Module.Sae
{
    /// <summary>
    /// Module Sae (stand-in).
    /// </summary>
    public class Sae : IModule
    {
        /// <inheritdoc />
        public int Identifiant => 6;

        /// <inheritdoc />
        public string Libelle => "Sae";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Sae/icone.svg";
    }
}
