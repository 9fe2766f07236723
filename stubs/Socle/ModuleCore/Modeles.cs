// Stand-in de la bibliothèque partagée de l'éditeur Module.Core.Modeles : modèles communs.
using Microsoft.AspNetCore.Components;

namespace Module.Core.Modeles
{
    /// <summary>Paire clé / valeur.</summary>
    public class CleValeur
    {
        /// <summary>Constructeur vide.</summary>
        public CleValeur() { }

        /// <summary>Constructeur.</summary>
        public CleValeur(string cle, string valeur) => (Cle, Valeur) = (cle, valeur);

        /// <summary>Clé.</summary>
        public string Cle { get; set; }
        /// <summary>Valeur.</summary>
        public string Valeur { get; set; }
    }

    /// <summary>Onglet de la page de profil.</summary>
    public class Profil(string libelle, string icone, RenderFragment composant)
    {
        /// <summary>Texte de l'onglet.</summary>
        public string Libelle { get; } = libelle;
        /// <summary>Chemin SVG de l'icône.</summary>
        public string Icone { get; } = icone;
        /// <summary>Contenu de l'onglet.</summary>
        public RenderFragment Composant { get; } = composant;
    }

    /// <summary>Enveloppe des réponses de l'API.</summary>
    public class RetourApi<T>
    {
        /// <summary>Contenu.</summary>
        public T Payload { get; set; }
        /// <summary>Vrai en cas d'erreur.</summary>
        public bool Error { get; set; }
    }
}
