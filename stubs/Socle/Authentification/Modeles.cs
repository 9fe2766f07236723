// Stand-in de la bibliothèque partagée de l'éditeur Authentification.Modeles : l'utilisateur connecté et son contexte.
using Authentification.Store;
using Blazored.SessionStorage;
using Fluxor;
using Module.Core.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;

namespace Authentification.Modeles
{
    /// <summary>Authentification de l'utilisateur connecté.</summary>
    public class Authentification
    {
        private Element<long> fonction = new();

        /// <summary>Clé d'API de la session.</summary>
        public string ApiKey { get; set; }
        /// <summary>Utilisateur.</summary>
        public Utilisateur Utilisateur { get; set; } = new();
        /// <summary>Organisation courante.</summary>
        public Organisation Organisation { get; set; } = new();
        /// <summary>Service courant.</summary>
        public Service Service { get; set; } = new();
        /// <summary>Fonction courante (jamais nulle).</summary>
        public Element<long> Fonction { get => fonction; set => fonction = value ?? new(); }
        /// <summary>Rôles dans l'organisation.</summary>
        public List<string> Roles { get; set; } = [];
        /// <summary>Options de l'utilisateur (theme, couleurPrincipale…).</summary>
        public List<CleValeur> Options { get; set; } = [];
        /// <summary>Type de navigation.</summary>
        public Navigation Navigation { get; set; } = new();

        /// <summary>Vrai quand un utilisateur est connecté.</summary>
        public bool EstValide() => !string.IsNullOrEmpty(ApiKey) && Utilisateur?.Identifiant > 0;

        /// <summary>Modifie ou ajoute une option.</summary>
        public void ModifierOption(string cle, string valeur)
        {
            var option = Options.FirstOrDefault(o => o.Cle == cle);
            if (option == null) Options.Add(new CleValeur(cle, valeur));
            else option.Valeur = valeur;
        }

        /// <summary>Enregistre les options sur le serveur, dans l'état et dans le stockage de session.</summary>
        public static async Task EnregistrerOptionsAsync(AuthentificationState etat, HttpClient httpClient, IDispatcher dispatcher, ISessionStorageService sessionStorage)
        {
            var authentification = etat.Authentification;
            await httpClient.PostJsonAsync<bool>("api/utilisateur/options", authentification.Options);
            dispatcher.Dispatch(new AuthentificationAction(authentification));
            await sessionStorage.SetItemAsync("authentification", JsonConvert.SerializeObject(authentification));
        }
    }

    /// <summary>Utilisateur connecté.</summary>
    public class Utilisateur
    {
        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }
        /// <summary>Nom de connexion.</summary>
        public string NomUtilisateur { get; set; }
        /// <summary>Nom.</summary>
        public string Nom { get; set; }
        /// <summary>Prénom.</summary>
        public string Prenom { get; set; }
        /// <summary>Courriel.</summary>
        public string Email { get; set; }
        /// <summary>Téléphone mobile.</summary>
        public string TelephoneMobile { get; set; }
        /// <summary>Téléphone fixe.</summary>
        public string TelephoneFixe { get; set; }
        /// <summary>URL de l'avatar.</summary>
        public string ImageUrl { get; set; }
        /// <summary>Identifiant LDAP (> 0 = compte LDAP).</summary>
        public int IdentifiantLdap { get; set; }
        /// <summary>Nombre de connexions.</summary>
        public int NombreConnexions { get; set; }
        /// <summary>Guid de l'utilisateur.</summary>
        public string Guid { get; set; }

        /// <summary>« Prénom Nom ».</summary>
        public override string ToString() => $"{Prenom} {Nom}".Trim();
    }

    /// <summary>Organisation.</summary>
    public class Organisation
    {
        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }
        /// <summary>Libellé.</summary>
        public string Libelle { get; set; }
        /// <summary>Identifiant spécifique.</summary>
        public string IdentifiantSpecifique { get; set; }
    }

    /// <summary>Service.</summary>
    public class Service
    {
        /// <summary>Identifiant.</summary>
        public int Identifiant { get; set; }
        /// <summary>Libellé.</summary>
        public string Libelle { get; set; }
    }

    /// <summary>Élément identifié et libellé.</summary>
    public class Element<T>
    {
        /// <summary>Identifiant.</summary>
        public T Identifiant { get; set; }
        /// <summary>Libellé.</summary>
        public string Libelle { get; set; }
    }

    /// <summary>Type de navigation de l'utilisateur.</summary>
    public class Navigation
    {
        /// <summary>1 Production, 2 Test.</summary>
        public int TypeMessage { get; set; }
    }
}
