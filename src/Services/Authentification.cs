/*
 * Wraps the HTTP calls used at sign-in. It lists the sign-in methods for a slug and records the
 * current user's connection details for a request identified by a guid; both read a RetourApi
 * envelope. It also fetches a ticket string and the user name. Those last two turn any exception
 * into null, so callers must treat null as failure.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Web;
using CoreUiBlazor.Shared;
using beltaRia.Inter.Authentification;
using Module.Core.Modeles;
using Module.Core.Services;
using Partage.Helpers;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Services;

public class Authentification
{
    private readonly HttpClient httpClient;

    public Authentification(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public async Task<List<MethodeAuthentification>> ListerMethodes(string Slug)
    {
        // The slug is appended to the path unescaped, and the envelope's Payload is returned as
        // is, with no check of its Error flag.
        var retour = await httpClient.GetJsonAsync<RetourApi<List<MethodeAuthentification>>>("methodesConnexionsPourSlug/" + Slug);

        return retour.Payload;
    }

    /// <summary>
    /// Définit les informations de connexion de l'utilisateur courant pour la demande indiquée.
    /// </summary>
    /// <param name="guidDemande">Guid de la demande sous forme de chaîne de caractères</param>
    /// <returns></returns>
    public async Task<bool> SetterInformationsConnexionPourUtilisateurCourant(string guidDemande)
    {
        var retour = await httpClient.GetJsonAsync<RetourApi<object>>("imprimante-virtuelle/set-informations-utilisateur/" + guidDemande);
        
        // Success is only the inverse of the envelope's Error flag; the payload is ignored.
        return !retour.Error;
    }
    
    public async Task<string> ObtenirTicketViaConnexionV4()
    {
        try
        {
            // Any exception thrown by the request or its reading is swallowed below and reported
            // as null.
            return await httpClient.GetJsonAsync<string>("api/authentification/ticket");
        }
        catch (Exception e)
        {
            return null;
        }
    }

    public async Task<string> ObtenirNomUtilisateurViaConnexionV4()
    {
        try
        {
            var informationsUtilisateur =
                await httpClient.GetJsonAsync<InformationUtilisateur>("api/utilisateur/informations");

            // A null body also gives null, the same result as a thrown exception.
            return informationsUtilisateur?.NomUtilisateur;
        }
        catch (Exception e)
        {
            return null;
        }
    }
}
