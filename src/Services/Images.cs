/*
 * Resolves image URLs by key. A per-host set of custom images, downloaded as base64 data URLs,
 * overrides three fixed default paths. Initialiser builds the defaults, then loads the custom set
 * under a static AsyncLock that all instances share. Obtenir checks the custom set first, then the
 * defaults, then returns an empty string. EnvoyerImage uploads a file and reloads that host's set,
 * but it replaces the cached set only when the host is the one last loaded.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Module.Core.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using Nito.AsyncEx;

namespace CoreUiBlazor.Services;

public class Images
{
    /// <summary>
    /// Static, so one lock spans every instance of the service and serialises concurrent loads of
    /// the custom set.
    /// </summary>
    private static readonly AsyncLock LockElements = new AsyncLock();
    private readonly IConfiguration configuration;
    private readonly HttpClient httpClient;
    private readonly NavigationManager navigation;
    private Dictionary<string, string> imagesDefaut;
    /// <summary>
    /// Null until a custom load finishes. After that it is a dictionary, possibly empty.
    /// </summary>
    private Dictionary<string, string> imagesPersonnalisees;
    /// <summary>
    /// Holds the host whose custom images are cached. EnvoyerImage compares against it before
    /// swapping in a reloaded set.
    /// </summary>
    private int idHoteImagesPersonnalisees;


    public Images(HttpClient httpClient, NavigationManager navigation, IConfiguration configuration)
    {
        this.httpClient = httpClient;
        this.navigation = navigation;
        this.configuration = configuration;
    }

    public async Task Initialiser(int idHote)
    {
        InitialiserImagesDefaut();
        await InitialiserImagesPersonnalisees(idHote);
    }

    public string Obtenir(string cle)
    {
        // Before any initialisation the defaults are built here, so a lookup made early still
        // finds the default paths.
        if (imagesPersonnalisees == null && imagesDefaut == null)
        {
            InitialiserImagesDefaut();
        }

        // With a custom "accueil.logo", its data URL is returned. Without one, the default path is
        // returned, and an unknown key gives an empty string.
        if (imagesPersonnalisees != null && imagesPersonnalisees.ContainsKey(cle))
        {
            return imagesPersonnalisees[cle];
        }

        if (imagesDefaut.ContainsKey(cle))
        {
            return imagesDefaut[cle];
        }

        return string.Empty;
    }

    public string ObtenirImageParDefaut(string cle)
    {
        // Unlike Obtenir, this does not build the defaults, so before initialisation every key
        // gives an empty string.
        if (imagesDefaut == null)
        {
            return string.Empty;
        }

        if (imagesDefaut.ContainsKey(cle))
        {
            return imagesDefaut[cle];
        }

        return string.Empty;
    }


    public async Task<List<string>> ObtenirCles(int idHote)
    {
        if (imagesDefaut == null)
        {
            // Initialiser also reloads the custom images for this host. Only default keys are
            // listed, so keys present only in the custom set never appear.
            await Initialiser(idHote);
        }

        return imagesDefaut.Select(d => d.Key).ToList();
    }


    private void InitialiserImagesDefaut()
    {
        imagesDefaut = ChargerImagesParDefaut();
    }

    public Dictionary<string, string> ChargerImagesParDefaut()
    {
        // A new dictionary is built on each call, so callers cannot alter the cached defaults
        // through it.
        return new Dictionary<string, string>
        {
            { "accueil.logo", "/_images/logo/beltaria.png" },
            { "accueil.principale", "/_images/accueil/principale.svg" },
            { "navbar_mini.logo", "/_images/logo/beltaria_mini.png" }
        };
    }

    public string ObtenirLibelle(string cle)
    {
        var libelleImages = new Dictionary<string, string>()
        {
            { "accueil.logo", "Logo barre navigation" },
            { "accueil.principale", "Image d'accueil" },
            { "navbar_mini.logo", "Logo barre navigation minifié" }
        };

        if (libelleImages.ContainsKey(cle))
        {
            return libelleImages[cle];
        }

        // An unknown key is returned as its own label.
        return cle;
    }

    private async Task InitialiserImagesPersonnalisees(int idHote)
    {
        using (await LockElements.LockAsync())
        {
            // Filled aside and swapped in whole, so that a page rendering meanwhile (the sign-in page
            // and the layout both initialise) sees the previous set, never a half-filled one. A host
            // id of 0 or less, or a failed call, leaves an empty set and the defaults apply.
            var images = new Dictionary<string, string>();
            // The host is recorded before the early returns. A host id of 0 or a failed request
            // therefore still marks that host as the loaded one, with an empty set.
            idHoteImagesPersonnalisees = idHote;
            try
            {
                if (idHote <= 0)
                {
                    return;
                }

                var response = await httpClient.GetAsync($"Options/Images?idHote={idHote}");

                if (!response.IsSuccessStatusCode)
                {
                    return;
                }

                var cles = JsonConvert.DeserializeObject<string[]>(await response.Content.ReadAsStringAsync());

                foreach (var cle in cles)
                {
                    // A key repeated in the server list is skipped, keeping its first image. Each
                    // key costs one more request, made one after another.
                    if (images.ContainsKey(cle))
                    {
                        continue;
                    }

                    images.Add(cle, await ObtenirImageBase64($"Options/Image?cle={cle}&idHote={idHote}"));
                }
            }
            finally
            {
                imagesPersonnalisees = images;
            }
        }

        await Task.CompletedTask;
    }

    public void ModifierValeurImagePersonnalisee(string cle, string url)
    {
        // Before the custom set exists, the change is dropped. Otherwise the key is overwritten or
        // added.
        if (imagesPersonnalisees == null)
        {
            return;
        }

        if (imagesPersonnalisees.ContainsKey(cle))
        {
            imagesPersonnalisees[cle] = url;
            return;
        }

        imagesPersonnalisees.Add(cle, url);
    }

    public async Task<Dictionary<string, string>> ChargerImages(int idHote)
    {
        // This takes no lock and leaves cached state untouched. A key repeated by the server makes
        // Dictionary.Add throw ArgumentException, and a failed status gives an empty dictionary.
        var images = new Dictionary<string, string>();
        var response = await httpClient.GetAsync($"Options/Images?idHote={idHote}");

        if (!response.IsSuccessStatusCode)
        {
            return new Dictionary<string, string>();
        }

        var cles = JsonConvert.DeserializeObject<string[]>(await response.Content.ReadAsStringAsync());

        foreach (var cle in cles)
        {
            images.Add(cle, await ObtenirImageBase64($"Options/Image?cle={cle}&idHote={idHote}"));
        }

        return images;
    }

    public string ObtenirUrlImage(CleValeur image, int idHote)
    {
        // With no stored value, it points at the server endpoint for that key and host. Otherwise
        // the stored value is used as it is.
        if (string.IsNullOrEmpty(image.Valeur))
        {
            return configuration.ObtenirUrlAbsolue($"Options/Image?cle={image.Cle}&idHote={idHote}");
        }

        return image.Valeur;
    }

    public async Task<string> ObtenirImageBase64(string url)
    {
        var imageBytes = await httpClient.GetByteArrayAsync(configuration.ObtenirUrlAbsolue(url));

        // The bytes are always labelled image/png, whatever their real format.
        return "data:image/png;base64," + Convert.ToBase64String(imageBytes);
    }

    public async Task EnvoyerImage(IBrowserFile file, string cle, int idHote)
    {
        await using var ms = new MemoryStream();
        // int.MaxValue lifts the stream's default size limit, and the whole file is buffered in
        // memory before upload.
        await using var flux = file.OpenReadStream(int.MaxValue);
        await flux.CopyToAsync(ms);
        var fileContents = ms.ToArray();

        await httpClient.UploadFile(fileContents, $"Options/Image?cle={cle}&idHote={idHote}", file.Name);

        // Après avoir modifie l'image dans la bdd il faut absolument la recharger .... sinon les fichiers sont dans un tableau et l'id qui correspond est le bon
        // mais pas la bonne image (seulement pour l'hôte dont les images personnalisées sont chargées)
        var images = await ChargerImages(idHote);
        // For any other host the reloaded set is discarded, so the cache keeps only the last
        // initialised host's images.
        if (idHote == idHoteImagesPersonnalisees)
        {
            imagesPersonnalisees = images;
        }
    }
}
