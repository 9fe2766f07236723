/*
 * Loads the host list from "Hote/Obtenir", picks the host matching the current browser URI, and
 * saves or deletes hosts. A failed request or a body rejected by EstJson gives an empty list
 * rather than an exception, so ObtenirHoteParUrl always has a list to search. Saving and deleting
 * return false on a non-success status, and otherwise return the JSON boolean the server sends.
 */
using CoreUiBlazor.Modeles;
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Services;

public class Hotes
{
    private readonly HttpClient httpClient;
    private readonly NavigationManager navigationManager;

    public Hotes(HttpClient httpClient, NavigationManager navigationManager)
    {
        this.httpClient = httpClient;
        this.navigationManager = navigationManager;
    }

    public async Task<List<Hote>> ObtenirHotes()
    {
        var response = await httpClient.GetAsync("Hote/Obtenir");

        if (!response.IsSuccessStatusCode)
        {
            return new List<Hote>();
        }

        var json = await response.Content.ReadAsStringAsync();

        if (!json.EstJson<List<Hote>>())
        {
            return new List<Hote>();
        }

        return JsonConvert.DeserializeObject<List<Hote>>(json);
    }

    public async Task<Hote> ObtenirHoteParUrl()
    {
        var hotes = await ObtenirHotes();

        var currentUrl = navigationManager.Uri;
        // This is a substring test on the whole URI, and hosts are tried in list order. For
        // example, hosts with Url "b" and "ab" both match a URI containing "ab", and the one
        // listed first wins.
        var hote = hotes.FirstOrDefault(h => !string.IsNullOrEmpty(h.Url) && currentUrl.Contains(h.Url));

        if (hote == null)
        {
            // A host with an empty Url serves as the default. Without one, a blank Hote is
            // returned, so the result is never null.
            hote = hotes.FirstOrDefault(h => string.IsNullOrEmpty(h.Url)) ?? new Hote();
        }

        return hote;
    }

    public async Task<bool> Enregistrer(Hote hote)
    {
        var content = new StringContent(JsonConvert.SerializeObject(hote), System.Text.Encoding.UTF8, "application/json");
        var response = await httpClient.PostAsync("Hote/Enregistrer", content);


        if (!response.IsSuccessStatusCode)
        {
            return false;
        }

        return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
    }

    public async Task<bool> Supprimer(int idHote)
    {
        // The id goes in the query string. The reply body, not the status alone, decides the
        // result.
        var response = await httpClient.DeleteAsync($"Hote/Supprimer?idHote={idHote}");


        if (!response.IsSuccessStatusCode)
        {
            return false;
        }

        return JsonConvert.DeserializeObject<bool>(await response.Content.ReadAsStringAsync());
    }
}
