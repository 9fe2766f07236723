/*
 * Provides display texts by key. Defaults come from the static file "_configurations/textes.json"
 * under the app's base URI, and per-host overrides come from "Options/Textes". Initialiser loads
 * both at once into two fields. Obtenir checks overrides, then defaults, then the caller's
 * fallback. ObtenirTextes merges the overrides onto the default keys. Enregistrer posts the edited
 * list together with the host id.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Module.Core.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace CoreUiBlazor.Services;

public class Textes
{
    private readonly HttpClient httpClient;
    private readonly NavigationManager navigation;
    private Dictionary<string, string> textesDefaut;
    private Dictionary<string, string> textesPersonnalises;

    public Textes(HttpClient httpClient, NavigationManager navigation)
    {
        this.httpClient = httpClient;
        this.navigation = navigation;
    }

    public async Task<bool> Enregistrer(List<CleValeur> textes, int idHote)
    {
        var datas = new
        {
            textes,
            idHote
        };

        var reponse = await httpClient.PostAsJsonAsync("Options/DefinirTextes", datas);

        if (!reponse.IsSuccessStatusCode)
        {
            return false;
        }

        return true;
    }

    public async Task Initialiser(int idHote)
    {
        // The two loads run concurrently and each fills its own field. ObtenirTextesPersonnalises
        // also fetches the default file itself, so that file is requested twice.
        await Task.WhenAll(InitialiserTextesDefaut(), InitialiserTextesPersonnalises(idHote));
    }

    public string Obtenir(string cle, string defaut = "")
    {
        // Until both loads have finished, every key returns the caller's fallback, even if one set
        // is already present.
        if (textesPersonnalises == null || textesDefaut == null)
        {
            return defaut;
        }

        // For example, a key that has an override returns the override. A key only in the defaults
        // returns the default, and a key in neither returns defaut.
        if (!textesPersonnalises.ContainsKey(cle))
        {
            if (textesDefaut.ContainsKey(cle))
            {
                return textesDefaut[cle];
            }

            return defaut;
        }

        return textesPersonnalises[cle];
    }

    public Dictionary<string, string> ObtenirTextes()
    {
        var fusion = new Dictionary<string, string>();

        if (textesDefaut == null)
        {
            return fusion;
        }

        // Only default keys are walked, so an override whose key has no default is left out of the
        // merge.
        foreach (var keyValue in textesDefaut)
        {
            if (textesPersonnalises != null && textesPersonnalises.ContainsKey(keyValue.Key))
            {
                fusion.Add(keyValue.Key, textesPersonnalises[keyValue.Key]);
            }
            else
            {
                fusion.Add(keyValue.Key, keyValue.Value);
            }
        }

        return fusion;
    }

    public async Task<Dictionary<string, string>> ObtenirTextesDefaut()
    {
        var urlFichierDefaut = navigation.BaseUri + "_configurations/textes.json";
        var response = await httpClient.GetAsync(urlFichierDefaut);

        if (!response.IsSuccessStatusCode)
        {
            return new Dictionary<string, string>();
        }

        var data = await response.Content.ReadAsStringAsync();

        if (string.IsNullOrEmpty(data))
        {
            return new Dictionary<string, string>();
        }

        return JsonConvert.DeserializeObject<Dictionary<string, string>>(data) ?? new Dictionary<string, string>();
    }

    public async Task<Dictionary<string, string>> ObtenirTextesPersonnalises(int idHote)
    {
        // The defaults are loaded first so they can fill the gaps below. A host id of zero or less
        // gets the defaults alone.
        var defaut = await ObtenirTextesDefaut();

        if (idHote <= 0)
        {
            return defaut;
        }

        var response = await httpClient.GetAsync($"Options/Textes?idHote={idHote}");

        if (!response.IsSuccessStatusCode)
        {
            // A failed request or a non-JSON reply gives an empty set, not the defaults. Obtenir
            // then falls through to textesDefaut.
            return new Dictionary<string, string>();
        }

        var data = await response.Content.ReadAsStringAsync();

        if (!data.EstJson<List<CleValeur>>())
        {
            return new Dictionary<string, string>();
        }

        var textesDefinis = JsonConvert.DeserializeObject<List<CleValeur>>(data);

        // Missing default keys are appended. For example, defaults {a, b} and a server list [a]
        // give a with the server's value and b with its default.
        foreach (var cle in defaut.Keys)
        {
            if (!textesDefinis.Any(c => c.Cle == cle))
            {
                textesDefinis.Add(new CleValeur(cle, defaut[cle]));
            }
        }

        // A Cle repeated in the server list makes ToDictionary throw ArgumentException.
        return textesDefinis.ToDictionary(o => o.Cle, o => o.Valeur);
    }

    private async Task InitialiserTextesDefaut()
    {
        textesDefaut = await ObtenirTextesDefaut();
    }

    private async Task InitialiserTextesPersonnalises(int idHote)
    {
        textesPersonnalises = await ObtenirTextesPersonnalises(idHote);
    }
}
