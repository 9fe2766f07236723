/*
 * Shows and saves the signed-in user's profile page: avatar preview, upload and reset, name, phone
 * and email fields, an optional read-only Guid, and a notification preference. The form edits the
 * user object held in the Fluxor authentication state directly, and reads the notification flag
 * from the API at start. Avatar changes stay pending in component fields (flag, stream, file)
 * until Enregistrer runs. Enregistrer then deletes or uploads the avatar, posts the whole profile,
 * and on success re-dispatches the state and rewrites its JSON copy in session storage. The markup
 * is built by hand in BuildRenderTree, and its callbacks drive every other method.
 */
using Blazored.SessionStorage;
using Fluxor;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Partage.Composants;
using Partage.Helpers;
using Partage.Helpers.Extensions;
using CoreUiBlazor.ClientApi;
using Authentification.Modeles;
using Authentification.Store;
using CoreUiBlazor.Composants.Dialog;
using CoreUiBlazor.Shared;
using System.Dynamic;
using System.Net.Http.Headers;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Composants.Profil;

[Authorize]
public class MonProfil : FluxorComponent
{
    [Inject]
    private Avatar Avatar { get; set; }
    
    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private ISessionStorageService SessionStorage { get; set; }

    [Inject]
    private IDispatcher Dispatcher { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Cropped image bytes waiting to be uploaded. Set only by ChargerAvatar. Reset to null by
    /// ReinitialiserAvatar and after an upload, so a null value here with sauvegarderAvatar set
    /// means "delete".
    /// </summary>
    private StreamContent avatarStream;
    /// <summary>
    /// Validation messages of the inner form, kept in sync through its ErrorsChanged callback.
    /// Enregistrer and the save button's Disabled state read it. Starts empty so the button is
    /// enabled before any validation.
    /// </summary>
    private string[] erreurs = Array.Empty<string>();
    /// <summary>
    /// Last file picked. SauvegarderAvatar reads only its Name, so it must be set whenever
    /// avatarStream is.
    /// </summary>
    private IBrowserFile file;
    /// <summary>
    /// Captured reference to the inner MudForm that holds the text fields, not the outer one. It is
    /// assigned during the first render, so Validate can only be called after that.
    /// </summary>
    private MudForm form;
    /// <summary>
    /// URL bound to the avatar image. It holds a data URL after cropping, a name-based URL after a
    /// reset, or the stored URL otherwise.
    /// </summary>
    private string imageUrl;
    /// <summary>
    /// True when an avatar change, either an upload or a reset, must be applied on the next save.
    /// It is cleared after every save attempt that passes validation.
    /// </summary>
    private bool sauvegarderAvatar;
    
    /// <summary>
    /// When true, the password dialog opens during initialisation in its mandatory mode.
    /// </summary>
    [Parameter]

    public bool AfficherMotdePasse { get; set; }

    /// <summary>
    /// Notification opt-in sent with the profile. It stays false unless the notifications endpoint
    /// returns a value.
    /// </summary>
    private bool RecevoirNotifications { get; set; } 

    /// <summary>
    /// Handles the upload button. It reads the whole file into memory, lets the user crop it in a
    /// dialog, and keeps the result for the next save. Nothing is sent to the server here.
    /// </summary>
    public async Task ChargerAvatar(InputFileChangeEventArgs e)
    {
        this.file = e.File;
        
        // A zero-byte file skips the dialog, and the earlier pending avatar stays untouched.
        if (this.file.Size > 0)
        {
            await using (var ms = new MemoryStream())
            {
                // Passing int.MaxValue lifts the Blazor default read limit of 512,000 bytes, so
                // any file size is read in full.
                await using var flux = this.file.OpenReadStream(int.MaxValue);
                await flux.CopyToAsync(ms);
                var image = ms.ToArray();

                var parameters = new DialogParameters();
                parameters.Add("Image", image);
                var options = new DialogOptions
                    { MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };
                // The crop dialog receives the raw bytes as "Image". Clicking the backdrop cannot
                // dismiss it, so it closes only through its own actions.
                var result = await DialogService.Show<CropImageProfil>(Resources.TitreAvatar, parameters, options)
                    .Result;

                // If the dialog is cancelled, the previous preview and pending state are left as
                // they were.
                if (!result.Canceled)
                {
                    sauvegarderAvatar = true;
                    imageUrl = result.Data as string;
                    // Re-rendering before the conversion shows the cropped preview at once.
                    this.StateHasChanged();

                    // The dialog returns a data URL. The text after the last comma is the base64
                    // payload, so for "data:image/png;base64,AAAA" only "AAAA" is decoded.
                    var fileBytes = Convert.FromBase64String(imageUrl?.Split(',').Last());
                    avatarStream = new StreamContent(new MemoryStream(fileBytes));
                }
            }
        }
    }

    /// <summary>
    /// Save button handler. Order matters: validate first, then apply the avatar change, then post
    /// the profile. This lets the posted ImageUrl reflect the upload or delete that just happened.
    /// </summary>
    public async Task Enregistrer()
    {
        // Validate updates erreurs through ErrorsChanged, so the check below sees this run's
        // messages.
        await form.Validate();

        if (erreurs.Any())
        {
            return;
        }

        if (sauvegarderAvatar)
        {
            // A null stream with the flag set comes only from ReinitialiserAvatar. Once the avatar
            // is deleted, the stored URL falls back to the identifier-based one, matching the rule
            // in OnInitializedAsync. A failed delete keeps the URL and shows an error, as a failed
            // upload does.
            if (avatarStream == null)
            {
                if ((await HttpClient.DeleteAsync("Avatar/Supprimer")).IsSuccessStatusCode)
                {
                    AuthentificationState.Value.Authentification.Utilisateur.ImageUrl = Avatar.ObtenirUrl(AuthentificationState.Value.Authentification.Utilisateur.Identifiant, true);
                }
                else
                {
                    Snackbar.Add(CoreUiBlazor.Shared.Resources.ErreurModificationAvatar, Severity.Error);
                }
            }
            else
            {
                // The upload result, when not empty, replaces ImageUrl in the state before the
                // profile object below is built.
                await SauvegarderAvatar();
            }
        }

        // Cleared even after a failed delete or upload, so the same change is not retried on the
        // next save unless the user redoes it.
        sauvegarderAvatar = false;

        // Anonymous object built from the state's current values. The text fields have already
        // written user edits into that same object through their ValueChanged callbacks.
        var utilisateur = new
        {
            AuthentificationState.Value.Authentification.Utilisateur.Identifiant,
            AuthentificationState.Value.Authentification.Utilisateur.Nom,
            AuthentificationState.Value.Authentification.Utilisateur.Prenom,
            AuthentificationState.Value.Authentification.Utilisateur.Email,
            AuthentificationState.Value.Authentification.Utilisateur.TelephoneMobile,
            AuthentificationState.Value.Authentification.Utilisateur.TelephoneFixe,
            AuthentificationState.Value.Authentification.Utilisateur.ImageUrl,
            Notification=RecevoirNotifications
        };

        // Wrapping in a new object with utilisateur as a property makes the body an object with a
        // single "utilisateur" member instead of the flat user fields.
        bool miseAJourReussie = await HttpClient.PostRetourApiAsync<bool>("MonProfil/MettreAJour", new { utilisateur });
        string message = CoreUiBlazor.Shared.Resources.ErreurSauvegarde;
        Severity niveau = Severity.Error;
        
        if (miseAJourReussie)
        {
            // The dispatched action carries the same, already edited authentication object, so it
            // notifies store subscribers of the change rather than supplying new values.
            Dispatcher.Dispatch(new AuthentificationAction(AuthentificationState.Value.Authentification));
            // The session copy under "authentification" is rewritten only on success, so it holds
            // the last saved profile.
            await SessionStorage.SetItemAsync("authentification",
                JsonConvert.SerializeObject(AuthentificationState.Value.Authentification));
            message = CoreUiBlazor.Shared.Resources.SuccesSauvegarde;
            niveau = Severity.Success;
        }
        
        Snackbar.Add(message, niveau);
    }

    /// <summary>
    /// Prepares the avatar URL, may force a password change, then loads the notification
    /// preference. That last step is the only awaited server call at start-up.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        imageUrl = AuthentificationState.Value.Authentification.Utilisateur.ImageUrl;

        // Empty URLs and the default image (matched case-insensitively on its path ending) are
        // both replaced by the identifier-based avatar URL.
        if (String.IsNullOrEmpty(imageUrl) || imageUrl.ToLower().EndsWith("images/avatar.png"))
        {
            imageUrl = Avatar.ObtenirUrl(AuthentificationState.Value.Authentification.Utilisateur.Identifiant, true);
            // Writing the URL back into the state means the next profile post sends the
            // identifier-based URL instead of the default image.
            AuthentificationState.Value.Authentification.Utilisateur.ImageUrl = imageUrl;
        }

        if (AfficherMotdePasse)
        {
            ModifierMotdePasse(true);
        }

        // The response is read as a dynamic ExpandoObject so that "Notification" can be found
        // regardless of the casing of the JSON property name.
        var valeurs = JsonConvert.DeserializeObject<ExpandoObject>(await (await this.HttpClient.GetAsync($"api/utilisateur/notifications")).Content.ReadAsStringAsync(), new ExpandoObjectConverter());
        if (valeurs != null)
        {
            // Only a non-null body changes the flag, so when the response is the JSON literal null
            // the opt-in stays false.
            RecevoirNotifications=(bool)valeurs.GetPropertyValueIgnoreCase("Notification");
        }
    }

    /// <summary>
    /// A positive IdentifiantLdap disables every editable text field and hides the password button.
    /// Zero or a negative value leaves the profile editable.
    /// </summary>
    private bool DesactiverPourLdap()
    {
        return AuthentificationState.Value.Authentification.Utilisateur.IdentifiantLdap > 0;
    }

    /// <summary>
    /// Opens the password dialog with backdrop clicks and Escape both disabled, so it can only be
    /// closed through the dialog's own buttons. The flag tells the dialog whether the change is
    /// mandatory.
    /// </summary>
    private void ModifierMotdePasse(bool modificationObligatoire = false)
    {
        DialogOptions options = new DialogOptions() { BackdropClick = false, CloseOnEscapeKey = false };

        var parameters = new DialogParameters();
        parameters.Add("ModificationObligatoire", modificationObligatoire);
        DialogService.Show<DialogMotDePasse>("", parameters, options);
    }

    private string ObtenirAvatar()
    {
        if (String.IsNullOrEmpty(imageUrl) || imageUrl.ToLower().EndsWith("images/avatar.png"))
        {
            return Avatar.ObtenirUrl(AuthentificationState.Value.Authentification.Utilisateur.Identifiant, true);
        }
        
        return imageUrl;
    }

    /// <summary>
    /// Only prepares a reset: the preview switches to a URL built from first name and last name,
    /// and the delete happens at save time. For a user "Anne" "Martin", ObtenirUrl receives "Anne
    /// Martin".
    /// </summary>
    private void ReinitialiserAvatar()
    {
        sauvegarderAvatar = true;
        avatarStream = null;
        Utilisateur utilisateurCourant = AuthentificationState.Value.Authentification.Utilisateur;
        imageUrl = Avatar.ObtenirUrl(utilisateurCourant.Prenom + " " + utilisateurCourant.Nom);
    }
    
    /// <summary>
    /// Uploads the cropped stream under the picked file's name for the current identifier, then
    /// clears the pending upload whatever the result.
    /// </summary>
    private async Task SauvegarderAvatar()
    {
        var profil = new CoreUiBlazor.ClientApi.Profil(HttpClient, Snackbar);
        var valeur = await profil.SauvegarderAvatar(AuthentificationState.Value.Authentification.Utilisateur.Identifiant, this.avatarStream, this.file.Name);
        // An empty result leaves ImageUrl unchanged. Otherwise the value is a JSON string literal,
        // so deserializing removes its surrounding quotes and escapes.
        if (!String.IsNullOrEmpty(valeur))
        {
            AuthentificationState.Value.Authentification.Utilisateur.ImageUrl =
                JsonConvert.DeserializeObject<string>(valeur);
        }

        this.file = null;
        this.avatarStream = null;
    }

    /// <summary>
    /// Hand-written render tree. The sequence numbers are fixed per source position and must stay
    /// unique and stable, because Blazor's diff uses them. Renumbering or reusing one breaks change
    /// detection.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The outer form only wraps the layout. Validation and error binding live in the inner
        // form.
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<MudItem>(2);
            page.AddAttribute(3, "Class", "h-100 d-flex flex-column");
            page.AddAttribute(4, "ChildContent", (RenderFragment)(conteneur =>
            {
                conteneur.OpenComponent<MudText>(5);
                conteneur.AddAttribute(6, "Typo", Typo.h6);
                conteneur.AddAttribute(7, "Class", "flex-grow-0 titreProfil");
                conteneur.AddAttribute(8, "ChildContent", (RenderFragment)(titre =>
                {
                    titre.AddContent(9, CoreUiBlazor.Shared.Resources.TitreMonProfil);
                }));
                conteneur.CloseComponent();
                conteneur.AddMarkupContent(10, "\r\n        ");

                conteneur.OpenComponent<MudItem>(11);
                conteneur.AddAttribute(12, "Class", "flex-grow-0 overflow-y-auto");
                conteneur.AddAttribute(13, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<MudItem>(14);
                    contenu.AddAttribute(15, "Style", "justify-content: center;");
                    contenu.AddAttribute(16, "ChildContent", (RenderFragment)(zoneAvatar =>
                    {
                        zoneAvatar.OpenComponent<MudItem>(17);
                        zoneAvatar.AddAttribute(18, "md", 12);
                        zoneAvatar.AddAttribute(19, "sm", 6);
                        zoneAvatar.AddAttribute(20, "ChildContent", (RenderFragment)(colonneImage =>
                        {
                            colonneImage.OpenComponent<MudAvatar>(21);
                            colonneImage.AddAttribute(22, "Size", Size.Large);
                            colonneImage.AddAttribute(23, "ChildContent", (RenderFragment)(image =>
                            {
                                image.OpenComponent<MudImage>(24);
                                // Bound to imageUrl, so previews from cropping or reset appear
                                // without saving.
                                image.AddAttribute(25, "Src", imageUrl);
                                image.AddAttribute(26, "Alt", "Ma photo de profil");
                                image.CloseComponent();
                            }));
                            colonneImage.CloseComponent();
                        }));
                        zoneAvatar.CloseComponent();
                        zoneAvatar.AddMarkupContent(27, "\r\n\r\n                ");

                        zoneAvatar.OpenComponent<MudItem>(28);
                        zoneAvatar.AddAttribute(29, "md", 12);
                        zoneAvatar.AddAttribute(30, "sm", 6);
                        zoneAvatar.AddAttribute(31, "ChildContent", (RenderFragment)(colonneBoutons =>
                        {
                            colonneBoutons.OpenComponent<MudItem>(32);
                            colonneBoutons.AddAttribute(33, "Class", "mt-2");
                            colonneBoutons.AddAttribute(34, "ChildContent", (RenderFragment)(boutons =>
                            {
                                boutons.OpenComponent<IconBouton>(35);
                                boutons.AddAttribute(36, "Id", "avatar-file");
                                boutons.AddAttribute(37, "Color", Color.Primary);
                                boutons.AddAttribute(38, "IsInputFile", true);
                                // Restricts the picker to PNG and JPEG. The crop dialog therefore
                                // only sees those formats unless the browser filter is bypassed.
                                boutons.AddAttribute(39, "FormatsAcceptes", "image/png, image/jpeg");
                                boutons.AddAttribute(40, "Icon", "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M5,10h4v6h6v-6h4l-7-7L5,10z\"/></g>");
                                boutons.AddAttribute(41, "Size", Size.Small);
                                boutons.AddAttribute(42, "Variant", Variant.Outlined);
                                boutons.AddAttribute(43, "Class", "mr-2");
                                // Each selection triggers ChargerAvatar. Its crop dialog is
                                // awaited inside the event callback.
                                boutons.AddAttribute(44, "OnInputFileChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, ChargerAvatar));
                                boutons.AddAttribute(45, "Libelle", PartageResources.Charger);
                                boutons.CloseComponent();
                                boutons.AddMarkupContent(46, "\r\n                        ");

                                boutons.OpenComponent<IconBouton>(47);
                                boutons.AddAttribute(48, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 6v3l4-4-4-4v3c-4.42 0-8 3.58-8 8 0 1.57.46 3.03 1.24 4.26L6.7 14.8c-.45-.83-.7-1.79-.7-2.8 0-3.31 2.69-6 6-6zm6.76 1.74L17.3 9.2c.44.84.7 1.79.7 2.8 0 3.31-2.69 6-6 6v-3l-4 4 4 4v-3c4.42 0 8-3.58 8-8 0-1.57-.46-3.03-1.24-4.26z\"/>");
                                boutons.AddAttribute(49, "Size", Size.Small);
                                boutons.AddAttribute(50, "Variant", Variant.Outlined);
                                boutons.AddAttribute(51, "Class", "ml-2 mr-2");
                                // Reset only changes the pending state and the preview.
                                // Enregistrer must run for the server avatar to be deleted.
                                boutons.AddAttribute(52, "OnClick", EventCallback.Factory.Create(this, ReinitialiserAvatar));
                                boutons.AddAttribute(53, "ChildContent", (RenderFragment)(libelle =>
                                {
                                    libelle.AddContent(54, CoreUiBlazor.Shared.Resources.Reinitialiser);
                                }));
                                boutons.CloseComponent();
                            }));
                            colonneBoutons.CloseComponent();
                            colonneBoutons.AddMarkupContent(55, "\r\n                    ");

                            colonneBoutons.OpenComponent<MudText>(56);
                            colonneBoutons.AddAttribute(57, "Class", "mt-2");
                            colonneBoutons.AddAttribute(58, "ChildContent", (RenderFragment)(taille =>
                            {
                                taille.AddContent(59, CoreUiBlazor.Shared.Resources.LabelTailleFichierProfil);
                            }));
                            colonneBoutons.CloseComponent();
                        }));
                        zoneAvatar.CloseComponent();
                    }));
                    contenu.CloseComponent();
                    contenu.AddMarkupContent(60, "\r\n            ");

                    contenu.OpenComponent<MudForm>(61);
                    // One-way binding plus the ErrorsChanged callback below forms a two-way
                    // binding. Because the callback is an EventCallback on this component, each
                    // change re-renders it and refreshes the save button's Disabled state.
                    contenu.AddAttribute(62, "Errors", erreurs);
                    contenu.AddAttribute(63, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, valeur => erreurs = valeur));
                    contenu.AddAttribute(64, "ChildContent", (RenderFragment)(champs =>
                    {
                        champs.OpenComponent<MudItem>(65);
                        champs.AddAttribute(66, "xs", 12);
                        champs.AddAttribute(67, "ChildContent", (RenderFragment)(saisies =>
                        {
                            saisies.OpenComponent<MudTextField<string>>(68);
                            saisies.AddAttribute(69, "id", "monprofil-input-nom");
                            saisies.AddAttribute(70, "autocomplete", "family-name");
                            // Each ValueChanged callback writes straight into the state's user
                            // object. Edits are therefore visible elsewhere in the app before
                            // saving, and Enregistrer posts whatever those fields hold.
                            saisies.AddAttribute(71, "Disabled", DesactiverPourLdap());
                            // Only last name and first name are required. The phone and email
                            // fields have no validators here.
                            saisies.AddAttribute(72, "Required", true);
                            saisies.AddAttribute(73, "RequiredError", CoreUiBlazor.Shared.Resources.SaisieObligatoire);
                            saisies.AddAttribute(74, "Label", CoreUiBlazor.Shared.Resources.Nom);
                            saisies.AddAttribute(75, "Variant", Variant.Text);
                            saisies.AddAttribute(76, "Value", AuthentificationState.Value.Authentification.Utilisateur.Nom);
                            saisies.AddAttribute(77, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.Nom = valeur));
                            saisies.CloseComponent();
                            saisies.AddMarkupContent(78, "\r\n                    ");

                            saisies.OpenComponent<MudTextField<string>>(79);
                            saisies.AddAttribute(80, "id", "monprofil-input-prenom");
                            saisies.AddAttribute(81, "autocomplete", "given-name");
                            saisies.AddAttribute(82, "Disabled", DesactiverPourLdap());
                            saisies.AddAttribute(83, "Required", true);
                            saisies.AddAttribute(84, "RequiredError", CoreUiBlazor.Shared.Resources.SaisieObligatoire);
                            saisies.AddAttribute(85, "Label", CoreUiBlazor.Shared.Resources.Prenom);
                            saisies.AddAttribute(86, "Variant", Variant.Text);
                            saisies.AddAttribute(87, "Value", AuthentificationState.Value.Authentification.Utilisateur.Prenom);
                            saisies.AddAttribute(88, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.Prenom = valeur));
                            saisies.CloseComponent();
                            saisies.AddMarkupContent(89, "\r\n                    ");

                            saisies.OpenComponent<MudTextField<string>>(90);
                            saisies.AddAttribute(91, "id", "monprofil-input-telmob");
                            saisies.AddAttribute(92, "autocomplete", "tel");
                            saisies.AddAttribute(93, "Disabled", DesactiverPourLdap());
                            saisies.AddAttribute(94, "Label", "Téléphone mobile");
                            saisies.AddAttribute(95, "Variant", Variant.Text);
                            saisies.AddAttribute(96, "Value", AuthentificationState.Value.Authentification.Utilisateur.TelephoneMobile);
                            saisies.AddAttribute(97, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.TelephoneMobile = valeur));
                            saisies.CloseComponent();
                            saisies.AddMarkupContent(98, "\r\n                    ");

                            saisies.OpenComponent<MudTextField<string>>(99);
                            saisies.AddAttribute(100, "id", "monprofil-input-telfixe");
                            saisies.AddAttribute(101, "autocomplete", "off");
                            saisies.AddAttribute(102, "Disabled", DesactiverPourLdap());
                            saisies.AddAttribute(103, "Label", "Téléphone fixe");
                            saisies.AddAttribute(104, "Variant", Variant.Text);
                            saisies.AddAttribute(105, "Value", AuthentificationState.Value.Authentification.Utilisateur.TelephoneFixe);
                            saisies.AddAttribute(106, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.TelephoneFixe = valeur));
                            saisies.CloseComponent();
                            saisies.AddMarkupContent(107, "\r\n                    ");

                            saisies.OpenComponent<MudTextField<string>>(108);
                            saisies.AddAttribute(109, "id", "monprofil-input-email");
                            saisies.AddAttribute(110, "autocomplete", "email");
                            saisies.AddAttribute(111, "Disabled", DesactiverPourLdap());
                            saisies.AddAttribute(112, "Label", CoreUiBlazor.Shared.Resources.Email);
                            saisies.AddAttribute(113, "Variant", Variant.Text);
                            saisies.AddAttribute(114, "Value", AuthentificationState.Value.Authentification.Utilisateur.Email);
                            saisies.AddAttribute(115, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.Email = valeur));
                            saisies.CloseComponent();

                            // The Guid row appears only when the user has one, and it is
                            // read-only.
                            if (!string.IsNullOrEmpty(AuthentificationState.Value.Authentification.Utilisateur.Guid))
                            {
                                saisies.OpenComponent<MudTextField<string>>(116);
                                saisies.AddAttribute(117, "ReadOnly", true);
                                saisies.AddAttribute(118, "Label", CoreUiBlazor.Shared.Resources.Guid);
                                saisies.AddAttribute(119, "Variant", Variant.Text);
                                saisies.AddAttribute(120, "Value", AuthentificationState.Value.Authentification.Utilisateur.Guid);
                                saisies.AddAttribute(121, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => AuthentificationState.Value.Authentification.Utilisateur.Guid = valeur));
                                saisies.CloseComponent();
                            }
                        }));
                        champs.CloseComponent();
                    }));
                    // The capture must sit after the attributes and before CloseComponent of the
                    // inner form.
                    contenu.AddComponentReferenceCapture(122, reference => form = (MudForm)reference);
                    contenu.CloseComponent();

                    // Users linked to LDAP get no password button, because DesactiverPourLdap is
                    // true for them.
                    if (!DesactiverPourLdap())
                    {
                        contenu.OpenComponent<IconBouton>(123);
                        contenu.AddAttribute(124, "Class", "mt-4");
                        contenu.AddAttribute(125, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18 8h-1V6c0-2.76-2.24-5-5-5S7 3.24 7 6v2H6c-1.1 0-2 .9-2 2v10c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V10c0-1.1-.9-2-2-2zm-6 9c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2zm3.1-9H8.9V6c0-1.71 1.39-3.1 3.1-3.1 1.71 0 3.1 1.39 3.1 3.1v2z\"/>");
                        contenu.AddAttribute(126, "Libelle", "Modifier le mot de passe");
                        contenu.AddAttribute(127, "OnClick", EventCallback.Factory.Create(this, () => ModifierMotdePasse(false)));
                        contenu.CloseComponent();
                    }
                }));
                conteneur.CloseComponent();
                conteneur.AddMarkupContent(128, "\r\n        ");

                conteneur.OpenComponent<MudItem>(129);
                conteneur.AddAttribute(130, "Class", "flex-grow-0");
                conteneur.AddAttribute(131, "ChildContent", (RenderFragment)(pied =>
                {
                    pied.OpenComponent<MudItem>(132);
                    pied.AddAttribute(133, "Style", " margin-top: 20px;");
                    pied.AddAttribute(134, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenComponent<IconBouton>(135);
                        actions.AddAttribute(136, "Variant", Variant.Filled);
                        actions.AddAttribute(137, "Libelle", CoreUiBlazor.Shared.Resources.Sauvegarder);
                        actions.AddAttribute(138, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
                        // The button is disabled while the last validation left messages.
                        actions.AddAttribute(139, "Disabled", erreurs.Any());
                        actions.AddAttribute(140, "Color", Color.Primary);
                        actions.AddAttribute(141, "Type", IconBouton.TypeBouton.Submit);
                        // The handler is Enregistrer. The button's Submit type is passed on to the
                        // IconBouton component.
                        actions.AddAttribute(142, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
                        actions.CloseComponent();
                    }));
                    pied.CloseComponent();
                }));
                conteneur.CloseComponent();
            }));
            page.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(143, "\r\n");
        builder.AddMarkupContent(144, "<style>\r\n    .motdePasse {\r\n        margin-top: 10px;\r\n        cursor: pointer;\r\n    }\r\n\r\n    .guidToolTip {\r\n        width: 100% !important;\r\n    }\r\n</style>");
    }
}
