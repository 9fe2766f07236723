/*
 * Reads and saves one host's information record through "Options/Information" and
 * "Options/DefinirInformation".
 */
using CoreUiBlazor.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;

namespace CoreUiBlazor.Services;

public class Informations
{
    private readonly HttpClient httpClient;

    public Informations(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public async Task<Information> ObtenirInformation(int idHote)
    {
        // A host id of zero or less gets a blank record without any request.
        if (idHote <= 0)
            return new Information();

         var microsoftDateFormatSettings = new JsonSerializerSettings
         {
             DateFormatHandling = DateFormatHandling.MicrosoftDateFormat
         };
         
         // GetStringAsync throws on a non-success status, so a failed request is not turned into a
         // blank record here.
         var information = JsonConvert.DeserializeObject<Information>(await httpClient.GetStringAsync($"Options/Information?idHote={idHote}"), microsoftDateFormatSettings);
         

        if (information == null)
        {
            // A JSON null body still yields a record that carries the requested host id.
            information = new Information()
            {
                IdentifiantHote = idHote
            };
        }

        return information;
    }
    
    public async Task<bool> Enregistrer(Information information)
    {
         var reponse = await httpClient.PostAsJsonAsync("Options/DefinirInformation", information);

        if (!reponse.IsSuccessStatusCode)
        {
            return false;
        }

        // Only the status code counts; the body is not read.
        return true;
    }
}
