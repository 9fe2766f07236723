// Stand-in de la bibliothèque partagée de l'éditeur Module.Core.Services : options web, en-tête d'identité et services injectés.
using Module.Core.Modeles;
using Partage.Helpers.Extensions;

namespace Module.Core.Services
{
    /// <summary>Options de l'application lues sur le serveur (GET api/optionsweb).</summary>
    public class OptionsWeb(HttpClient httpClient)
    {
        private Task<List<CleValeur>> options;

        /// <summary>Recharge les options.</summary>
        public Task Initialiser() => options = Charger();

        /// <summary>Valeur d'une option (clé sans casse) ; null si absente.</summary>
        public async Task<string> Obtenir(string cle)
            => (await (options ??= Charger())).FirstOrDefault(o => string.Equals(o.Cle, cle, StringComparison.OrdinalIgnoreCase))?.Valeur;

        private async Task<List<CleValeur>> Charger()
        {
            try { return await httpClient.GetJsonAsync<List<CleValeur>>("api/optionsweb") ?? []; }
            catch (HttpRequestException) { options = null; return []; }
        }
    }

    /// <summary>Met l'identité de l'utilisateur connecté sur le HttpClient (en-tête ApiKey).</summary>
    public class InitHttpClientService(HttpClient httpClient)
    {
        /// <summary>Place (ou retire) l'en-tête ApiKey selon l'authentification.</summary>
        public void Initialiser(Authentification.Modeles.Authentification authentification)
        {
            httpClient.DefaultRequestHeaders.Remove("ApiKey");
            if (!string.IsNullOrEmpty(authentification?.ApiKey)) httpClient.DefaultRequestHeaders.Add("ApiKey", authentification.ApiKey);
        }
    }

    /// <summary>Session websocket (injectée, sans usage ici).</summary>
    public class InitWebsocketSession { }

    /// <summary>Fabrique de connexions websocket (injectée, sans usage ici).</summary>
    public class WebsocketFactory { }

    /// <summary>Recherche de profils (injectée, sans usage ici).</summary>
    public class ProfilRecherche { }

    /// <summary>Service utilisateur (injecté, sans usage ici).</summary>
    public class Utilisateur { }

    /// <summary>Services et fonctions (injecté, sans usage ici).</summary>
    public class ServicesFonctions { }
}
