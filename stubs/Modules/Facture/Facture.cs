// Stand-in du module Facture de l'éditeur : l'ancre que AssemblyScanning nomme, déclarée comme module.
using Module.Core;

namespace Module.Facture
{
    /// <summary>
    /// Module Facture (stand-in).
    /// </summary>
    public class Facture : IModule
    {
        /// <inheritdoc />
        public int Identifiant => 2;

        /// <inheritdoc />
        public string Libelle => "Facture";

        /// <inheritdoc />
        public string ImageUrl => "_content/Module.Facture/icone.svg";
    }
}
