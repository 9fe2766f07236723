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
    /// Service gérant l'administration des fonctions liés à une organisation.
    /// </summary>
    /// <remarks>
    /// Constructeur avec paramètres.
    /// </remarks>
    /// <param name="httpClient">L'interface d'envoi de requête http.</param>
    public class Fonctions(HttpClient httpClient) : ClientApiBase(httpClient)
    {
        /// <summary>
        /// Récupère les fonctions liées à une organisation pour un service spécifique.
        /// </summary>
        /// <param name="idOrganisation">L'identifiant de l'organisation.</param>
        /// <param name="idService">L'identifiant du service</param>
        /// <param name="idFonctionParent">L'identifiant de la fonction parente.</param>
        /// <returns>Les fonctions retournées.</returns>
        public async Task<List<Modeles.Fonction>> ObtenirFonctions(long idOrganisation, int idService, int idFonctionParent)
        {
            var url = $"api/fonctions/{idService}/parent/{idFonctionParent}/organisation/{idOrganisation}";
            // A null response becomes an empty list, so callers always receive a list, sorted by
            // label with the default string comparison.
            return (await HttpClient.GetJsonAsync<List<Modeles.Fonction>>(url) ?? [])
                 .OrderBy(u => u.Libelle).ToList();
        }

        /// <summary>
        /// Créer une nouvelle fonction.
        /// </summary>
        /// <param name="fonction">La fonction à créer.</param>
        public async Task CreerFonction(Modeles.Fonction fonction)
        {
            var identifiant = await HttpClient.PostJsonAsync<int>("api/fonctions", fonction);
            // The identifier returned by the server is written back into the object passed in, so
            // the caller's instance is updated.
            fonction.Identifiant = identifiant;
        }

        /// <summary>
        /// Supprime une fonction.
        /// </summary>
        /// <param name="idFonction">L'identifiant de la fonction à supprimer.</param>
        /// <returns>True si la fonction a été supprimée, False sinon.</returns>
        public async Task<bool> SupprimerFonction(int idFonction)
        {
            var reponse = await HttpClient.DeleteAsync($"api/fonctions/{idFonction}");
            // Only the status code is checked and the response body is ignored. An error status
            // yields false here instead of an exception.
            return reponse.IsSuccessStatusCode;
        }

        /// <summary>
        /// Ajouter un utilisateur à une fonction/service.
        /// </summary>
        /// <param name="idUtilisateur">L'identifiant de l'utilisateur.</param>
        /// <param name="idOrganisation">L'identifiant de l'organisation.</param>
        /// <param name="idFonction">L'identifiant de la fonction.</param>
        /// <param name="idService">L'identifiant du service.</param>
        /// <returns>True si l'utilisateur a été ajouté, False sinon.</returns>
        public async Task<bool> AjouterUtilisateur(int idUtilisateur, long idOrganisation, int idFonction, int idService)
        {
            // The anonymous object's lowercase property names are sent as the JSON field names.
            var donnees = new { idfonction = idFonction, idorganisation = idOrganisation, idservice = idService };
            return await HttpClient.PutJsonAsync<bool>($"api/utilisateurs/{idUtilisateur}/-2/", donnees);
        }
    }
}
