// Stand-in de la bibliothèque partagée de l'éditeur Authentification.Store : état Fluxor de l'authentification.
using Fluxor;

namespace Authentification.Store
{
    /// <summary>État de l'authentification.</summary>
    [FeatureState]
    public class AuthentificationState
    {
        private AuthentificationState() : this(new Modeles.Authentification()) { }

        /// <summary>Constructeur.</summary>
        public AuthentificationState(Modeles.Authentification authentification) => Authentification = authentification;

        /// <summary>Authentification courante (jamais nulle).</summary>
        public Modeles.Authentification Authentification { get; }
    }

    /// <summary>Remplace l'authentification courante.</summary>
    public class AuthentificationAction(Modeles.Authentification authentification)
    {
        /// <summary>Nouvelle authentification.</summary>
        public Modeles.Authentification Authentification { get; } = authentification;
    }

    /// <summary>Réducteurs de l'authentification.</summary>
    public static class Reducers
    {
        /// <summary>Stocke l'authentification de l'action.</summary>
        [ReducerMethod]
        public static AuthentificationState Reduire(AuthentificationState etat, AuthentificationAction action)
            => new(action.Authentification ?? new Modeles.Authentification());
    }
}
