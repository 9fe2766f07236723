using CoreUiBlazor.Pages.Administration.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using Module.Core;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace CoreUiBlazor.Pages.Administration.ClientApi
{
    /// <summary>
    /// Service gérant l'API liée à l'administration.
    /// </summary>
    /// <remarks>
    /// Constructeur avec paramètres.
    /// </remarks>
    /// <param name="httpClient">L'interface d'envoi de requête http.</param>
    /// <param name="cacheSession">Le gestionnaire de session.</param>
    public class Droits(HttpClient httpClient, CacheSession cacheSession) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Le gestionnaire de session.
        /// </summary>
        private CacheSession cacheSession = cacheSession;

        /// <summary>
        /// Récupère les modules liés à une organisation.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'hôte.</param>
        /// <returns>La liste des modules.</returns>
        public async Task<List<Modeles.Module>> ObtenirModules(long idOrganisation)
        {
            var url = $"api/droits/modules/{idOrganisation}";
            // Modules go through the session cache, so repeated calls can return the list cached
            // earlier rather than calling the API again.
            return await HttpClient.GetJsonCacheAsync<List<Modeles.Module>>(url, cacheSession);
        }

        /// <summary>
        /// Récupère les droits liés à une organisation pour un utilisateur et des modules spécifiques.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'organisation associé au droits.</param>
        /// <param name="idUtilisateur">L'identifiant de l'utilisateur pour lequel récupérer les droits.</param>
        /// <param name="idModule">L'identifiant du module auquel les droits sont rattachés.</param>
        /// <returns>La liste des fonctionnalités.</returns>
        public async Task<List<Fonctionnalite>> ObtenirFonctionnalites(long idOrganisation, int idUtilisateur, int idModule)
        {
            var url = $"api/droits/{idModule}/organisation/{idOrganisation}/utilisateur/{idUtilisateur}";
            // This read is not cached, so rights reflect the server's state on every call.
            return await HttpClient.GetJsonAsync<List<Fonctionnalite>>(url);
        }

        /// <summary>
        /// Enregistre les droits liés à une organisation pour un utilisateur et des modules spécifiques.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'organisation associée aux droits.</param>
        /// <param name="idUtilisateur">L'identifiant de l'utilisateur pour lequel enregistrer les droits.</param>
        /// <param name="idModule">l'identifiant du module auquel les droits sont rattachés.</param>
        /// <param name="fonctionnalites">Les fonctionnalités à enregistrer pour le couple utilisateur - module</param>
        /// <returns>True si l'enregistrement des droits est OK, false sinon</returns>
        public async Task<bool> EnregistrerDroits(long idOrganisation, int idUtilisateur, int idModule, List<Fonctionnalite> fonctionnalites)
        {
            var url = $"api/droits/{idModule}/organisation/{idOrganisation}/utilisateur/{idUtilisateur}";
            // This uses the same route as ObtenirFonctionnalites; only the HTTP verb differs. The
            // returned boolean is the server's answer.
            return await HttpClient.PostJsonAsync<bool>(url, fonctionnalites);
        }

        /// <summary>
        /// Enregistre les droits liés à une organisation pour un service et des modules spécifiques.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'organisation associé aux droits.</param>
        /// <param name="idService">L'identifiant du service pour lequel récupérer les droits.</param>
        /// <param name="idModule">L'identifiant du module auquel les droits sont rattachés.</param>
        /// <param name="fonctionnalites">Les fonctionnalités à enregistrer pour le couple service-module.</param>
        /// <param name="etendreAuxEnfants">Si l'enregistrement doit s'appliquer aux enfants.</param>
        /// <param name="fusionner">Si l'enregistrement doit venir s'ajouter aux droits actuels.</param>
        /// <returns>True si l'enregistrement des droits est OK, false sinon</returns>
        public async Task<bool> EnregistrerDroitsParService(long idOrganisation, int idService, int idModule, 
            List<Fonctionnalite> fonctionnalites, bool etendreAuxEnfants, bool fusionner)
        {
            // The booleans are interpolated as "True" or "False" in the path. The server route
            // must accept those spellings.
            var url = $"api/droits/{idModule}/service/{idService}/organisation/{idOrganisation}/enfant/{etendreAuxEnfants}/fusionner/{fusionner}";
            return await HttpClient.PostJsonAsync<bool>(url, fonctionnalites);
        }
    }
}
