/*
 * Wraps the HttpClient of ClientApiBase to call the user-administration endpoints: listing,
 * counting and reading users, checking admin rights, saving, dissociating, activating and setting
 * a signature image. Every list query funnels into the private ObtenirUtilisateurs(string), which
 * replaces a null response with an empty list and sorts by Nom then Prenom. Routes are relative
 * URLs with the ids interpolated, so the client's base address decides the host.
 */
using CoreUiBlazor.Pages.Administration.Modeles;
using Module.Core;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Pages.Administration.ClientApi;

public class Utilisateurs : ClientApiBase
{
    public Utilisateurs(HttpClient httpClient) : base(httpClient)
    {
    }

    /// <summary>
    /// numeroPage and nbElements go straight into the route; the total for a pager comes separately
    /// from ObtenirNombreUtilisateurs.
    /// </summary>
    public async Task<List<Utilisateur>> ObtenirUtilisateursPagination(long idOrganisation, int numeroPage, int nbElements)
    {
        return await ObtenirUtilisateurs($"api/utilisateurs/{idOrganisation}/{numeroPage}/{nbElements}");
    }

    public async Task<int> ObtenirNombreUtilisateurs(long idOrganisation)
    {
        return await HttpClient.GetJsonAsync<int>($"api/utilisateurs/{idOrganisation}/count");
    }

    public async Task<List<Utilisateur>> ObtenirUtilisateurs(long idOrganisation)
    {
        return await ObtenirUtilisateurs($"api/utilisateurs/{idOrganisation}");
    }

    public async Task<List<Utilisateur>> ObtenirUtilisateurs(long idOrganisation, int idService, int idFonction)
    {
        // A function id of zero or below drops the function filter: idOrganisation 5, idService 3,
        // idFonction 0 calls api/utilisateurs/5/service/3.
        if (idFonction <= 0)
            return await ObtenirUtilisateurs(idOrganisation, idService);
        return await ObtenirUtilisateurs($"api/utilisateurs/{idOrganisation}/service/{idService}/fonction/{idFonction}");
    }

    public async Task<List<Utilisateur>> ObtenirUtilisateurs(long idOrganisation, int idService)
    {
        return await ObtenirUtilisateurs($"api/utilisateurs/{idOrganisation}/service/{idService}");
    }

    private async Task<List<Utilisateur>> ObtenirUtilisateurs(string url)
    {
        // A null body yields an empty list; users sharing a Nom are then ordered by Prenom.
        return (await HttpClient.GetJsonAsync<List<Utilisateur>>(url) ?? new List<Utilisateur>())
            .OrderBy(u => u.Nom)
            .ThenBy(u => u.Prenom)
            .ToList();
    }

    /// <summary>
    /// Obtention des détails d'un utilisateur
    /// </summary>
    /// <param name="idUtilisateur">Identifiant de l'utiliateur</param>
    /// <returns>Détail de l'utilisateur</returns>
    public async Task<Partage.Helpers.Modeles.DetailsUtilisateur> ObtenirDetails(int idUtilisateur)
    {
        var source = $"Annuaire/ObtenirDetail?id={idUtilisateur}";
        // A null result becomes a new empty DetailsUtilisateur, so callers always get an object.
        return await HttpClient.GetJsonAsync<Partage.Helpers.Modeles.DetailsUtilisateur>(source) ?? new Partage.Helpers.Modeles.DetailsUtilisateur();
    }

    public async Task<bool> IsAdmin(long idOrganisation, int idUtilisateur)
    {
        var url = $"api/droits/organisation/{idOrganisation}/utilisateur/{idUtilisateur}/administrateur";
        return await HttpClient.GetJsonAsync<bool>(url);
    }

    public async Task Sauvegarder(long idOrganisation, Partage.Helpers.Modeles.DetailsUtilisateur detailsUtilisateur, string motDePasse)
    {
        // Only these fields are posted; the anonymous type takes its property names from the
        // members, so the password goes under the name motDePasse.
        var data = new
        {
            detailsUtilisateur.Identifiant,
            detailsUtilisateur.NomUtilisateur,
            motDePasse,
            detailsUtilisateur.Titre,
            detailsUtilisateur.Nom,
            detailsUtilisateur.Prenom,
            detailsUtilisateur.Email,
            detailsUtilisateur.TelephoneMobile,
            detailsUtilisateur.TelephoneFixe,
            detailsUtilisateur.IdentifiantLdap
        };
        var id = await HttpClient.PostJsonAsync<int>($"api/utilisateurs/{idOrganisation}", data);
        // The id returned by the server is written back into the caller's object.
        detailsUtilisateur.Identifiant = id;
    }

    public async Task<bool> NomUtilisateurExiste(string nomUtilisateur) => await HttpClient.GetJsonAsync<bool>($"api/utilisateurs/{nomUtilisateur}/existe");


    public async Task<bool> SupprimerUtilisateur(long idOrganisation, int idUtilisateur, int idService)
    {
        // Failure is reported through the status code: a non-success response gives false instead
        // of an exception.
        var reponse = await HttpClient.DeleteAsync($"api/utilisateurs/dissocier/{idUtilisateur}/organisation/{idOrganisation}/{idService}");
        return reponse.IsSuccessStatusCode;
    }

    public Task<bool> Reactiver(int idUtilisateur) => Activer(idUtilisateur, true);

    public Task<bool> Desactiver(int idUtilisateur) => Activer(idUtilisateur, false);

    /// <summary>
    /// Reactiver and Desactiver both PUT a body with a single valeur flag to the same activation
    /// route and return the server's boolean.
    /// </summary>
    private async Task<bool> Activer(int idUtilisateur, bool active)
    {
        var info = new
        {
            valeur = active
        };
        var source = $"api/droits/utilisateur/{idUtilisateur}/activation";
        return await HttpClient.PutJsonAsync<bool>(source, info);
    }

    public async Task<bool> DefinirImageSignature(byte[] fichier, int idOrganisation, int idService, int idUtilisateur)
    {
        var source = $"ParapheurSignature/DefinirImageSignature?idOrganisation={idOrganisation}&idService={idService}&idUtilisateur={idUtilisateur}";
        // The three ids travel in the query string and the bytes are sent through UploadFile under
        // the name fichier; success is judged by status code.
        var reponse = await HttpClient.UploadFile(fichier, source, "fichier", "fichier");
        return reponse.IsSuccessStatusCode;
    }
}
