using CoreUiBlazor.Pages.Administration.Modeles;
using Partage.Helpers.Extensions;
using Module.Core;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace CoreUiBlazor.Pages.Administration.ClientApi
{
    /// <summary>
    /// Service gérant l'administration des services liés à une organisation.
    /// </summary>
    /// <remarks>
    /// Constructeur avec paramètres.
    /// </remarks>
    /// <param name="httpClient">L'interface d'envoi de requête http.</param>
    public class Services(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Récupère les services liées à une organisation.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'organisation.</param>
        /// <param name="idServiceParent">L'identifiant du service parent.</param>
        /// <returns>Les services retournées.</returns>
        public async Task<List<Modeles.Service>> ObtenirServices(long idOrganisation, int idServiceParent)
        {
            var url = $"api/services/{idOrganisation}/parent/{idServiceParent}";
            // A null response becomes an empty list, which is then sorted by label.
            var services = await HttpClient.GetJsonAsync<List<Modeles.Service>>(url) ?? [];
            return services.OrderBy(u => u.Libelle).ToList();
        }

        /// <summary>
        /// Créer un nouveau service.
        /// </summary>
        /// <param name="service">Le service à créer.</param>
        public async Task CreerService(Modeles.Service service)
        {
            var identifiant = await HttpClient.PostJsonAsync<int>("api/services", service);
            // The server's identifier is written back into the caller's service object.
            service.Identifiant = identifiant;
        }

        /// <summary>
        /// Supprime un service.
        /// </summary>
        /// <param name="idService">L'identifiant du service à supprimer.</param>
        /// <returns>True si le service a été supprimé, False sinon.</returns>
        public async Task<bool> SupprimerService(int idService)
        {
            var reponse = await HttpClient.DeleteAsync($"api/services/{idService}");
            // An error status gives false; the body is not read.
            return reponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Ajouter un utilisateur à une fonction/service.
        /// </summary>
        /// <param name="idUtilisateur">L'identifiant de l'utilisateur.</param>
        /// <param name="idOrganisation">L'identifiant de l'organisation.</param>
        /// <param name="idService">L'identifiant du service.</param>
        /// <returns>True si l'utilisateur a été ajouté, False sinon.</returns>
        public async Task<bool> AjouterUtilisateur(int idUtilisateur, long idOrganisation, int idService)
        {
            // This is the same request as the one in Fonctions.AjouterUtilisateur, but with -1
            // sent as idfonction.
            var donnees = new { idfonction = -1, idorganisation = idOrganisation, idservice = idService };
            return await HttpClient.PutJsonAsync<bool>($"api/utilisateurs/{idUtilisateur}/-2/", donnees);
        }
    }
}
