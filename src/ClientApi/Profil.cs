/*
 * Uploads a user's avatar through the base class's HttpClient, reports the outcome in a snackbar,
 * then fetches the avatar URL and returns it. Any failed HTTP step shows an error and returns an
 * empty string, so callers must treat empty as failure.
 */
using System.Threading.Tasks;
using FileData = Module.Core.Outils.FileData;
using Module.Core;
using System.Net.Http.Json;
using System;
using CoreUiBlazor.Shared;
using MudBlazor;
using System.Net;
using System.Net.Http;
using Partage.Helpers.Extensions;
using System.Text.Json;
using Newtonsoft.Json;
using Blazored.SessionStorage;

namespace CoreUiBlazor.ClientApi
{
    public class Profil : ClientApiBase
    {
        private ISnackbar Snackbar;

        public Profil(HttpClient httpClient, ISnackbar snackbar) : base(httpClient)
        {
            this.Snackbar = snackbar;
        }
        /// <summary>
        /// Permet de sauvegarder l'avatar lorsqu'il y a un envoi de fichier ou un rognage.
        /// </summary>
        /// <param name="avatarStream">Flux de donnée à stocker</param>
        /// <param name="fileName">Nom du fichier</param>
        public async Task<string> SauvegarderAvatar(long idUtilisateur, StreamContent avatarStream, string fileName)
        {
            // Any status other than 200 returns empty at once, which skips both the result message
            // and the URL lookup.
            var response = await HttpClient.UploadFile(avatarStream, $"Avatar/Modifier?idUtilisateur={idUtilisateur}", fileName, "fileUpload");
            if (response.StatusCode != HttpStatusCode.OK)
            {
                this.Snackbar.Add(CoreUiBlazor.Shared.Resources.ErreurUploadFichier, Severity.Error);
                return string.Empty;
            }

            // The body is read as a JSON boolean. A false result still goes on to the URL request
            // below, but with an error message shown first.
            var apiResp = JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
            var message = apiResp ? CoreUiBlazor.Shared.Resources.SuccesModificationAvatar : CoreUiBlazor.Shared.Resources.ErreurModificationAvatar;
            var severity = apiResp ? Severity.Success : Severity.Error;
            this.Snackbar.Add(message, severity);

            response = await HttpClient.GetAsync($"Avatar/ObtenirUrl?idUsr={idUtilisateur}");

            if (response.StatusCode == HttpStatusCode.OK)
            {
                return await response.Content.ReadAsStringAsync();
            }

            // This is reached when the URL request fails, possibly after a success message was
            // already shown for the upload itself.
            this.Snackbar.Add(CoreUiBlazor.Shared.Resources.ErreurModificationAvatar, Severity.Error);
            return string.Empty;
        }
    }
}
