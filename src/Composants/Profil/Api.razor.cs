/*
 * Shows the signed-in user's API key on a profile page, loading it from the server when the
 * component initializes. Generating a new key first asks for confirmation in a dialog, and the
 * server is called only if the user confirms; the returned key then replaces the displayed one.
 * The displayed key can also be copied to the clipboard.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Logging;
using MudBlazor;
using Newtonsoft.Json;
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace CoreUiBlazor.Composants.Profil
{
    [Authorize]
    public partial class Api
    {
        public string Jeton { get; set; }

        protected override async Task OnInitializedAsync()
        {
            var reponse = await HttpClient.GetAsync("api/utilisateur/apikey");

            // On a failed request Jeton keeps its previous value (null at startup) and no error is
            // shown.
            if (reponse.IsSuccessStatusCode)
            {
                // The body is a JSON-encoded string, so it is deserialized to drop the surrounding
                // quotes.
                Jeton = JsonConvert.DeserializeObject<string>
                    (await reponse.Content.ReadAsStringAsync());
            }

            await base.OnInitializedAsync();
        }

        private async Task NouveauJeton()
        {
            var parametres = new DialogParameters();
            parametres.Add("ContentText", Shared.Resources.ConfirmationGenerationJeton);
            parametres.Add("ButtonText", Shared.Resources.OuiGenerer);

            // With BackdropClick false, a click outside the dialog does not close it.
            var dialog = await DialogService.Show<Partage.Composants.ConfirmationDialog>
                (Shared.Resources.Confirmation,
                parametres,
                new DialogOptions { BackdropClick = false }).Result;

            if (dialog.Canceled)
            {
                return;
            }

            var reponse = await HttpClient.GetAsync("api/utilisateur/apikey/nouveau");

            // On failure the old key stays shown and no snackbar appears.
            if (reponse.IsSuccessStatusCode)
            {
                Jeton = JsonConvert.DeserializeObject<string>
                    (await reponse.Content.ReadAsStringAsync());

                Snackbar.Add(Shared.Resources.NouveauJetonGenere, Severity.Info);
            }
        }

        private async Task CopierJeton()
        {
            await ClipboardService.WriteTextAsync(Jeton);
            Snackbar.Add(Shared.Resources.JetonCopie, Severity.Info);
        }
    }
}
