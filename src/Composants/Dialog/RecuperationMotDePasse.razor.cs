/*
 * A dialog that asks the server to send a password recovery email for a login and email pair. Ok
 * posts both values as a URL-encoded form and reads the body as a boolean. It then shows a success
 * or error snackbar and closes the dialog only on success, so the user can correct the fields and
 * retry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net;
using System.Text.Json;
using System.Dynamic;
using System;
using SpanJson;
using Partage.Composants;

namespace CoreUiBlazor.Composants.Dialog
{
    [Authorize]
    public partial class RecuperationMotDePasse : ComponentBase
    {
        [CascadingParameter]
        private MudDialogInstance MudDialog {get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }

        [Inject] private HttpClient HttpClient { get; set; }

        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        public string Email { get; set; }
        public string NomUtilisateur { get; set; }

        private async void Ok()
        {
            // Each value is URL-encoded, so characters such as & or = in a name cannot split the
            // form fields.
            string postData = "login=" + WebUtility.UrlEncode(NomUtilisateur) + "&email=" + WebUtility.UrlEncode(Email);
            bool envoiEmail = false;
            try
            {
                var response = await HttpClient.PostAsync("Home/MotdePasseOublie", new StringContent(postData, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));
                if (response.IsSuccessStatusCode)
                {
                    // A body that is not a boolean string leaves envoiEmail false. A non-success
                    // status does the same.
                    bool.TryParse(await response.Content.ReadAsStringAsync(), out envoiEmail);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
            {
                // A network failure or a timeout leaves envoiEmail false: the error message is shown.
            }

            var message = envoiEmail ? CoreUiBlazor.Shared.Resources.EnvoiEmail : CoreUiBlazor.Shared.Resources.ErreurRecuperationMotDePasse;
            var severity = envoiEmail ? Severity.Success : Severity.Error;

            Snackbar.Add(message, severity);

            if (envoiEmail)
            {
                Close();
            }
        }

        private void Close()
        {
            // The dialog result carries true, which the opener receives only after a successful
            // send.
            MudDialog.Close(DialogResult.Ok(true));
        }
    }
}
