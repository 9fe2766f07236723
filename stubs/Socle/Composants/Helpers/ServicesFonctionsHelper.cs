// Stand-in de la bibliothèque de composants partagés de l'éditeur : services et fonctions des utilisateurs.
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;

namespace Partage.Composants.Helpers
{
    /// <summary>Services (et fonctions tenues) de chaque utilisateur de l'organisation, rempli par TableauUtilisateurs.</summary>
    public static class ServicesFonctionsHelper
    {
        /// <summary>Service reçu du serveur avec les fonctions tenues.</summary>
        public class ServiceFonctions : IdLibelle
        {
            /// <summary>Fonctions tenues dans ce service.</summary>
            public List<IdLibelle> Fonctions { get; set; } = new();
        }

        /// <summary>Par identifiant d'utilisateur : ses services et, pour chacun, ses fonctions. Seuls les utilisateurs ayant un service y figurent.</summary>
        public static Dictionary<int, IDictionary<IdLibelle, IEnumerable<IdLibelle>>> DictionnaireServicesFonctions { get; private set; } = new();

        /// <summary>Services et fonctions d'un utilisateur (vide s'il n'a aucun service).</summary>
        public static IDictionary<IdLibelle, IEnumerable<IdLibelle>> FonctionsParServiceDictionary(Utilisateur utilisateur)
            => ObtenirServicesFonctions(utilisateur.Identifiant);

        /// <summary>Services et fonctions d'un utilisateur (vide s'il n'a aucun service).</summary>
        public static IDictionary<IdLibelle, IEnumerable<IdLibelle>> ObtenirServicesFonctions(int idUtilisateur)
            => DictionnaireServicesFonctions.GetValueOrDefault(idUtilisateur) ?? new Dictionary<IdLibelle, IEnumerable<IdLibelle>>();

        /// <summary>Recharge le dictionnaire de tous les utilisateurs de l'organisation.</summary>
        public static async Task Charger(HttpClient httpClient, long idOrganisation)
        {
            var liste = await httpClient.GetJsonAsync<Dictionary<int, List<ServiceFonctions>>>($"api/utilisateurs/{idOrganisation}/servicesfonctions");
            DictionnaireServicesFonctions = (liste ?? new()).Where(e => e.Value?.Count > 0).ToDictionary(e => e.Key, e => Convertir(e.Value));
        }

        /// <summary>Recharge les services et fonctions d'un utilisateur.</summary>
        public static async Task Charger(HttpClient httpClient, long idOrganisation, int idUtilisateur)
        {
            var services = await httpClient.GetJsonAsync<List<ServiceFonctions>>($"api/utilisateurs/{idOrganisation}/servicesfonctions/{idUtilisateur}");
            if (services?.Count > 0) DictionnaireServicesFonctions[idUtilisateur] = Convertir(services);
            else DictionnaireServicesFonctions.Remove(idUtilisateur);
        }

        private static IDictionary<IdLibelle, IEnumerable<IdLibelle>> Convertir(List<ServiceFonctions> services)
            => services.ToDictionary(s => (IdLibelle)s, s => (IEnumerable<IdLibelle>)(s.Fonctions ?? new()));
    }
}
