/*
 * Shows and edits one user of an organisation in a modal dialog with tabs for identity, rights and
 * a signature image. OnInitializedAsync loads the user's details and admin flag through
 * ClientUtilisateurs and sets the starting state of the deactivation box and title. Sauvegarder,
 * overridden from DialogBase, saves only the tab chosen by activePanelIndex. Pictures pass through
 * ChargerImage, which opens a crop dialog and returns a string whose base64 part is decoded before
 * upload. The static Show method opens the dialog and copies the saved user into the page's model.
 */
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Composants.Profil;
using CoreUiBlazor.Pages.Administration.ClientApi;
using CoreUiBlazor.Pages.Administration.Modeles;
using MudBlazor;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Partage.Composants.Helpers;
using Partage.Composants.Dialog;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using Utilisateur = Partage.Helpers.Modeles.Utilisateur;
using Module.Core;
using Module.Core.Modeles;

namespace CoreUiBlazor.Pages.Administration.Utilisateurs
{
    [Authorize]
    public partial class DialogUtilisateur : DialogBase
    {
        /// <summary>
        /// Always set by Show, which turns null into a blank user; an Identifiant of 0 or less
        /// marks a new user for the title, the validation and the user-name check.
        /// </summary>
        [Parameter] public Utilisateur? Utilisateur { get; set; }

        [Parameter] public int IdOrganisation { get; set; }

        [Parameter] public ClientApi.Utilisateurs ClientUtilisateurs { get; set; } = null!;

        /// <summary>
        /// NouveauMotDePasse is sent on every save, and for a new user it must also equal
        /// RessaisieMotDePasse.
        /// </summary>
        private CreerMotDePasse? creerMotDePasse;

        /// <summary>
        /// True while data is loading from the server.
        /// </summary>
        private bool chargement;

        private DetailsUtilisateur details = null!;

        private bool isAdmin = false;

        /// <summary>
        /// State of the deactivation box; on save it is compared with Utilisateur.Type to choose
        /// between reactivating and deactivating.
        /// </summary>
        private bool isDesactive = false;

        /// <summary>
        /// Selects what Sauvegarder saves: 0 is the user tab, 1 the rights tab.
        /// </summary>
        private int activePanelIndex;

        [Inject] public IDialogService DialogService { get; set; } = null!;

        [Inject] public System.Net.Http.HttpClient HttpClient { get; set; } = null!;

        [Inject] public Avatar Avatar { get; set; } = null!;
        [Inject] public CacheSession CacheSession { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            chargement = true;
            // Must exist before InitializeDroits, OnSelectModule or SauvegarderOngletDroits run,
            // since each of them calls it.
            clientDroits = new Droits(HttpClient, CacheSession);

            details = await ClientUtilisateurs.ObtenirDetails(Utilisateur.Identifiant);
            isAdmin = await ClientUtilisateurs.IsAdmin(IdOrganisation, Utilisateur.Identifiant);
            // A non-empty deactivation reason forces Type 3 whatever type came in, so the box
            // starts checked for such a user.
            if (!string.IsNullOrEmpty(details.RaisonDesactivation))
            {
                Utilisateur.Type = 3;
            }
            isDesactive = Utilisateur.Type == 3;
            // Titre is picked from Civilite regardless of case: "MADAME" gives 1, and null or any
            // other text gives 0.
            details.Titre = details.Civilite?.ToLower() switch
            {
                "monsieur" => 0,
                "madame" => 1,
                _ => 0
            };
            chargement = false;
            await base.OnInitializedAsync();
        }

        private List<Pages.Administration.Modeles.Module> modules = new List<Pages.Administration.Modeles.Module>();

        private List<Partage.Helpers.Modeles.Fonctionnalite> fonctionnalites = new List<Partage.Helpers.Modeles.Fonctionnalite>();

        [Inject] ResourcesHelper ResourcesHelper { get; set; } = null!;
        private void Cancel()
        {
            MudDialog.Cancel();
        }

        private void ModifierMotdePasse(bool modificationObligatoire = false)
        {

            // Backdrop clicks and Escape cannot close the password dialog, whatever
            // modificationObligatoire is.
            var maximizeOptions = new DialogOptions
            {
                BackdropClick = false,
                CloseOnEscapeKey = false
            };



            var parametres = new DialogParameters
            {
                { "ModificationObligatoire", modificationObligatoire }
            };





            var dialogReference = DialogService.Show<DialogMotDePasse>("", parametres, maximizeOptions);
        }

        protected override Task Sauvegarder()
        {
            // Any tab other than 0 or 1 saves nothing and only shows an info message.
            return activePanelIndex switch
            {
                0 => SauvegarderOngletUtilisateur(),
                1 => SauvegarderOngletDroits(),
                _ => ToDo()
            };
        }

        private Task ToDo()
        {
            Snackbar.Add("TODO", Severity.Info);
            return Task.CompletedTask;
        }


        private async Task SauvegarderOngletUtilisateur()
        {
            // A failed check stops before any server call.
            if (!IsDetailsUtilisateurValide())
            {
                Snackbar.Add("Vérifiez les champs obligatoires", Severity.Error);
                return;
            }


            // Type 3 with the box unchecked calls Reactiver and sets Type 0 on success. A checked
            // box calls Desactiver on each save, even when the user is already Type 3.
            if (Utilisateur.Type == 3 && !isDesactive)
            {
                // l'utilisateur est désactivé mais il manque la case réactivé cochée
                if (await ClientUtilisateurs.Reactiver(Utilisateur.Identifiant))
                {
                    Utilisateur.Type = 0;
                }

            }
            else if (isDesactive)
            {
                if (await ClientUtilisateurs.Desactiver(Utilisateur.Identifiant))
                {
                    Utilisateur.Type = 3;
                }
            }

            // Success is read from details.Identifiant after this call: a positive value counts as
            // saved, so a new user's details must come back with their id.
            await ClientUtilisateurs.Sauvegarder(IdOrganisation, details, creerMotDePasse?.NouveauMotDePasse);
            if (details.Identifiant <= 0)
            {
                Snackbar.Add("Une erreur est survenue lors de l'enregistrement de l'utilisateur", Severity.Error);
            }
            else
            {
                Snackbar.Add("Utilisateur enregistré", Severity.Success);
                // Rebuilt from the saved details so the value handed to MudDialog.Close holds what
                // was stored.
                Utilisateur = new Utilisateur(details);
                if (string.IsNullOrEmpty(urlAvatar))
                {
                    MudDialog.Close(Utilisateur);
                }
                else
                {
                    // on envoie l'avatar
                    var base64Image = urlAvatar?.Split(',').Last();
                    // The avatar is uploaded only after the user is saved, because the upload
                    // needs the user's Identifiant.
                    var images = Convert.FromBase64String(base64Image);

                    var clientProfil = new CoreUiBlazor.ClientApi.Profil(HttpClient, Snackbar);
                    var reponse = await clientProfil.SauvegarderAvatar(Utilisateur.Identifiant,
                                                                        new System.Net.Http.StreamContent(new MemoryStream(images)),
                                                                        fileName);


                    if (!string.IsNullOrEmpty(reponse))
                    {
                        // The returned text may be quoted, so the quotes are trimmed before it
                        // becomes the avatar value.
                        Utilisateur.Avatar = reponse.Trim('"');
                    }
                    // Cleared so that SourceImageAvatar goes back to the stored avatar.
                    urlAvatar = null;
                    MudDialog.Close(Utilisateur);


                }
            }
        }

        private async Task SauvegarderOngletDroits()
        {
            // Uses the module chosen in the Droits tab, refused while none is. clientDroits is
            // created in OnInitializedAsync.
            if (module == null)
            {
                Snackbar.Add("Sélectionnez un module", Severity.Warning);
                return;
            }
            // Sends the fonctionnalites list as edited, which OnSelectModule loaded for the chosen
            // module.
            if (await clientDroits.EnregistrerDroits(IdOrganisation, Utilisateur.Identifiant, module.Identifiant, fonctionnalites))
            {
                Snackbar.Add("Droits enregistrés", Severity.Success);
            }
            else
            {
                Snackbar.Add("Erreur lors de l'enregistrement des droits", Severity.Error);
            }
        }

        private bool nomUtilisateurExiste;
        /// <summary>
        /// nomUtilisateurExiste comes from OnChangeNomUtilisateur; the name fields are required for
        /// every user, the password pair only for a new one.
        /// </summary>
        private bool IsDetailsUtilisateurValide()
        {
            if (nomUtilisateurExiste)
            {
                return false;
            }

            if (string.IsNullOrEmpty(details.NomUtilisateur))
            {
                return false;
            }

            if (string.IsNullOrEmpty(details.Nom))
            {
                return false;
            }

            if (string.IsNullOrEmpty(details.Prenom))
            {
                return false;
            }

            if (Utilisateur.Identifiant <= 0)
            {
                if (string.IsNullOrEmpty(creerMotDePasse.NouveauMotDePasse))
                {
                    return false;
                }

                if (creerMotDePasse.NouveauMotDePasse != creerMotDePasse.RessaisieMotDePasse)
                {
                    return false;
                }
            }

            return true;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Runs on every render so the content height follows layout changes.
            await DialogHelper.SetHeightDialogContent(BrowserService);
            if (firstRender)
            {
                // Subscribed and labelled once, on the first render only.
                await BrowserViewportService.SubscribeAsync(this, fireImmediately: true);
                await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), "Dialog " + MudDialog.Title);
            }
            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Returns null on cancel. Otherwise it returns the Utilisateur passed to MudDialog.Close, as the page's model.
        /// When no user is given, a blank one is shown as "Nouvel utilisateur".
        /// </summary>
        public static async Task<Pages.Administration.Modeles.Utilisateur?> Show(ClientApi.Utilisateurs clientUtilisateurs, IDialogService dialogService, int idOrganisation, Utilisateur? utilisateur = null)
        {
            // A blank user has no positive Identifiant, so the dialog is titled "Nouvel
            // utilisateur".
            utilisateur ??= new Utilisateur();
            var options = new DialogOptions { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };

            var parameter = new DialogParameters<DialogUtilisateur> 
            { 
                { x => x.Utilisateur, utilisateur },
                { x => x.IdOrganisation, idOrganisation },
                { x => x.ClientUtilisateurs, clientUtilisateurs }
            };

            string title = utilisateur.Identifiant > 0 ? $"Fiche utilisateur : {utilisateur.NomUtilisateur} - identifiant technique : {utilisateur.Identifiant}" : "Nouvel utilisateur";

            // Waits until the dialog closes.
            var dialog = await dialogService.Show<DialogUtilisateur>(title, parameter, options).Result;
            if (dialog?.Canceled == true)
            {
                return null;
            }
            // Copies the returned fields into the page's model; if Data is not an Utilisateur,
            // null is returned as on cancel.
            return dialog?.Data is Utilisateur u ? new() { Identifiant = u.Identifiant, NomUtilisateur = u.NomUtilisateur, Nom = u.Nom, Prenom = u.Prenom, Email = u.Email, Type = u.Type, Avatar = u.Avatar } : null;
        }

        private string? urlAvatar;
        private string? fileName;

        /// <summary>
        /// Returns null for an empty file or a cancelled crop, else the crop dialog's Data as a
        /// string. fileName is kept for the avatar upload, and tailleLibre is passed on to the crop
        /// dialog.
        /// </summary>
        public async Task<string?> ChargerImage(InputFileChangeEventArgs e, bool tailleLibre = false)
        {
            IBrowserFile? image = e.File;
            if (image.Size <= 0)
            {
                return null;
            }
            fileName = image.Name;
            // Utilisation de MemoryStream pour copier les données de l'image
            await using (var ms = new MemoryStream())
            {
                // Copie de l'image dans le MemoryStream
                await using var flux = image.OpenReadStream(int.MaxValue);
                await flux.CopyToAsync(ms);

                var contenuImage = ms.ToArray();

                // The extension of the picked file is passed along with the raw bytes.
                var parameters = new DialogParameters<CropImageProfil>
                {

                    { x => x.Image, contenuImage},
                    { x => x.TailleLibre, tailleLibre },
                    {x => x.Extension, Path.GetExtension(e.File.Name) }
                };
                
                Console.WriteLine($"TailleLibre dans l'appel : {tailleLibre}");
                
                var options = new DialogOptions { MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };

                //Affichage de la boite de dialogue
                DialogResult? dialog = await DialogService.Show<CropImageProfil>(CoreUiBlazor.Shared.Resources.TitreAvatar, parameters, options).Result;


                if (dialog?.Canceled == true)
                {
                    return null;
                }

                return dialog?.Data as string;

            }

        }


        public async Task ChargerAvatar(InputFileChangeEventArgs e)
        {
            string? image = await ChargerImage(e);
            if (string.IsNullOrEmpty(image))
            {
                return;
            }
            // Held until the user tab is saved, where it is decoded and uploaded; until then it is
            // shown as the preview.
            urlAvatar = image;
        }

        private string SourceImageAvatar()
        {
            if (!string.IsNullOrEmpty(urlAvatar))
            {
                return urlAvatar;
            }
            else
            {
                // Without a freshly cropped picture, the stored avatar of the user is shown.
                return UtilisateurHelper.ObtenirAvatar(Utilisateur, Avatar);
            }
        }

        /// <summary>
        /// Only a new user with a non-empty name is checked; otherwise the flag is reset to false.
        /// </summary>
        private async Task OnChangeNomUtilisateur()
        {
            // Checked against details.NomUtilisateur, so the result always reflects the text as
            // last bound; an existing user's name is read-only and already its own.
            nomUtilisateurExiste = Utilisateur.Identifiant <= 0 && !string.IsNullOrEmpty(details.NomUtilisateur) && await ClientUtilisateurs.NomUtilisateurExiste(details.NomUtilisateur);
        }

        private async Task InitializeDroits()
        {
            chargement = true;
            // Fills the module choice for the rights tab.
            modules = await clientDroits.ObtenirModules(IdOrganisation);
            chargement = false;
            StateHasChanged();
        }
        private Pages.Administration.Modeles.Module? module;

        private Droits? clientDroits;
        private async Task OnSelectModule()
        {
            chargement = true;
            // Needs a module chosen; the rights shown are those of this user in that module.
            fonctionnalites = await clientDroits.ObtenirFonctionnalites(IdOrganisation, Utilisateur.Identifiant, module.Identifiant);
            chargement = false;
            StateHasChanged();
        }

        private IdLibelle? service;
        private List<IdLibelle> services = new List<IdLibelle>();
        private void InitializeServices()
        {
            // The services are the keys of what ServicesFonctionsHelper returns for this user; a
            // null result gives an empty list.
            services = ServicesFonctionsHelper.ObtenirServicesFonctions(Utilisateur.Identifiant)?.Keys?.Select(k => k)?.ToList() ?? new List<IdLibelle>();
            Console.WriteLine($"Services : {string.Join(", ", services.Select(s => $"{s.Identifiant} {s.Libelle}"))}");
            StateHasChanged();
        }

        [Inject] public IConfiguration Configuration { get; set; } = null!;
        private string GetUrlImageSignature()
        {
            // A missing user or service is sent as -1.
            var idUtilisateur = Utilisateur?.Identifiant ?? -1;
            var idService = service?.Identifiant ?? -1;
            // The current time in the query makes each URL different, so the browser fetches the
            // image again after an upload instead of reusing a cached copy.
            return Configuration.ObtenirUrlAbsolue($"ParapheurSignature/ObtenirImageSignature?idOrganisation={IdOrganisation}&idService={idService}&idUtilisateur={idUtilisateur}&t={DateTime.Now}");
        }

        public async Task ChargerImageSignature(InputFileChangeEventArgs e)
        {
            string? image = await ChargerImage(e, true);
            if (string.IsNullOrEmpty(image))
            {
                return;
            }

            // extraire base64
            var base64Data = image[(image.IndexOf(',') + 1)..];
            var data = System.Convert.FromBase64String(base64Data);


            // Needs a service chosen, since the image is stored for that service and user.
            if (await ClientUtilisateurs.DefinirImageSignature(data, IdOrganisation, service!.Identifiant, Utilisateur!.Identifiant))
            {
                Snackbar.Add("Image modifiée", Severity.Success);
                // Re-rendering asks for a new signature URL, which now carries a new time.
                StateHasChanged();
            }
        }
    }
}
