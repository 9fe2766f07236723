/*
 * Hosts a MudBlazor dialog for changing the user's password: an input for the old password and an
 * embedded CreerMotDePasse for the new one and its confirmation. The dialog captures a reference
 * to that child while rendering and reads its properties when saving. The child's
 * OnPasswordChanged re-renders the dialog, so the Save button's disabled state follows the typed
 * password. Sauvegarder runs local checks, applies the strength rule only if a server option
 * enables it, posts the form, and closes with Ok(true) only on a true reply.
 */
using System.Collections.Specialized;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CoreUiBlazor.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants.Helpers;

namespace CoreUiBlazor.Composants.Profil
{
    [Authorize]
    public class DialogMotDePasse : ComponentBase
    {
        private const string IconeSauvegarder = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";
        private const string IconeAnnuler = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        #region Parametres

        /// <summary>
        /// When true, the actions area renders only the Save button.
        /// </summary>
        [Parameter]
        public bool ModificationObligatoire { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Bound two-way to the first input; it is compared with the new password and sent as
        /// AncienMotdePasse.
        /// </summary>
        public string AncienMotDePasse { get; set; }

        [Inject]
        private Module.Core.Services.OptionsWeb Options { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }


        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Cascaded by MudBlazor's dialog host; Close and Cancel end the dialog through it.
        /// </summary>
        [CascadingParameter]
        private MudBlazor.MudDialogInstance MudDialog { get; set; }

        #endregion

        #region Champs
        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it is null until the child has been
        /// created.
        /// </summary>
        private CreerMotDePasse creerMotDePasse;

        #endregion

        #region Methodes

        public async Task Sauvegarder()
        {
            // Rejects a new password identical to the old one. Two nulls are equal as well, so an
            // untouched form stops at this check.
            if (AncienMotDePasse == creerMotDePasse.NouveauMotDePasse)
            {
                Snackbar.Add(Resources.ErreurNouveauMotDePasse, Severity.Error);
                return;
            }

            // The confirmation must match exactly, using case-sensitive ordinal string equality.
            if (creerMotDePasse.NouveauMotDePasse != creerMotDePasse.RessaisieMotDePasse)
            {
                Snackbar.Add(Resources.ErreurNouveauEtRessaisieMotDePasse, Severity.Error);
                return;
            }

            string options = await Options.Obtenir("MotdePasseSecurise");
            // The strength rule applies only when the MotdePasseSecurise option comes back as
            // exactly the string true; any other value, including different casing, skips it. The
            // arguments match those in CreerMotDePasse.IsValid.
            if (options == "true")
                if (!Partage.Helpers.PasswordCheck.IsValidPassword(creerMotDePasse.NouveauMotDePasse, 10, 0, true, false, false, true))
                {
                    Snackbar.Add(Resources.ErreurMotDePasseSecurite, Severity.Error);
                    return;
                }

            // ParseQueryString on an empty string yields a collection whose ToString URL-encodes
            // names and values in insertion order. For example, a new password a&b and an old one
            // x give MotdePasse=a%26b&AncienMotdePasse=x.
            NameValueCollection values = System.Web.HttpUtility.ParseQueryString(string.Empty);
            values.Add("MotdePasse", creerMotDePasse.NouveauMotDePasse);
            values.Add("AncienMotdePasse", AncienMotDePasse);
            string donnee = values.ToString();
            // Relative URI, resolved against the injected HttpClient's BaseAddress.
            HttpResponseMessage result = await HttpClient.PostAsync($"MonProfil/MotdePasse", new StringContent(donnee, Encoding.UTF8, "application/x-www-form-urlencoded"));
            // Success needs both a success status and a body that deserializes to true. A false
            // body or a failed status falls through to the generic error below.
            if (result.IsSuccessStatusCode)
            {
                bool valeurRetour = JsonConvert.DeserializeObject<bool>(await result.Content.ReadAsStringAsync());
                if (valeurRetour)
                {
                    Snackbar.Add(Resources.SuccesModificationMotDePasse, Severity.Success);
                    // Ok(true) tells whoever opened the dialog that the password was changed.
                    MudDialog.Close(DialogResult.Ok(true));
                    return;
                }
            }
            Snackbar.Add(Resources.ErreurModificationMotDePasse, Severity.Error);
        }
        private bool BoutonDesactive()
        {
            // The null-conditional yields null while the child reference is unset, and null ==
            // false is false. So Save starts enabled on the first render and is disabled only once
            // IsValid returns false.
            return creerMotDePasse?.IsValid() == false;
        }
        #endregion

        #region Rendu

        /// <summary>
        /// Fixed sequence numbers keep render diffs stable, and the numbering carries on into
        /// ActionsDialogue.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddComponentParameter(1, "Style", "min-width: 400px;");
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<MudText>(3);
                titre.AddComponentParameter(4, "Typo", Typo.h6);
                titre.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(6, Resources.TitreModifierMotdePasse)));
                titre.CloseComponent();
            }));
            builder.AddAttribute(7, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(8);
                contenu.AddAttribute(9, "ChildContent", (RenderFragment)(grille =>
                {
                    grille.OpenComponent<MudItem>(10);
                    grille.AddComponentParameter(11, "xs", 12);
                    grille.AddAttribute(12, "ChildContent", (RenderFragment)(element =>
                    {
                        element.OpenComponent<Partage.Composants.Password>(13);
                        element.AddComponentParameter(14, "Label", Resources.AncienMotDePasse);
                        element.AddComponentParameter(15, "AutoComplete", false);
                        element.AddComponentParameter(16, "MotDePasse", AncienMotDePasse);
                        element.AddComponentParameter(17, "MotDePasseChanged", EventCallback.Factory.Create<string>(this, valeur => AncienMotDePasse = valeur));
                        element.CloseComponent();
                    }));
                    grille.CloseComponent();

                    grille.OpenComponent<CreerMotDePasse>(19);
                    grille.AddComponentParameter(20, "IsModification", true);
                    // Re-renders the dialog on each change to the new password so BoutonDesactive
                    // is evaluated again. Changes to the confirmation field trigger no re-render
                    // from here.
                    grille.AddComponentParameter(21, "OnPasswordChanged", EventCallback.Factory.Create(this, StateHasChanged));
                    // Stores the child instance once it exists; Sauvegarder and BoutonDesactive
                    // both read from it.
                    grille.AddComponentReferenceCapture(22, reference => creerMotDePasse = (CreerMotDePasse)reference);
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            // The method group is cast to RenderFragment, so the actions are rebuilt on every
            // dialog render.
            builder.AddAttribute(23, "DialogActions", (RenderFragment)ActionsDialogue);
            builder.CloseComponent();
        }

        private void ActionsDialogue(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Partage.Composants.IconBouton>(24);
            // Evaluated at render time, so it changes only when the dialog re-renders.
            builder.AddComponentParameter(25, "Disabled", BoutonDesactive());
            builder.AddComponentParameter(26, "Variant", Variant.Filled);
            builder.AddComponentParameter(27, "Libelle", Resources.Sauvegarder);
            builder.AddComponentParameter(28, "Icon", IconeSauvegarder);
            builder.AddComponentParameter(29, "Color", Color.Primary);
            builder.AddComponentParameter(30, "Type", Partage.Composants.IconBouton.TypeBouton.Bouton);
            // Sauvegarder reports its own errors and leaves the dialog open when any check or the
            // request fails.
            builder.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, Sauvegarder));
            builder.CloseComponent();
            if (!ModificationObligatoire)
            {
                builder.OpenComponent<Partage.Composants.IconBouton>(32);
                builder.AddComponentParameter(33, "Variant", Variant.Filled);
                builder.AddComponentParameter(34, "Libelle", Resources.Annuler);
                builder.AddComponentParameter(35, "Icon", IconeAnnuler);
                builder.AddComponentParameter(36, "Type", Partage.Composants.IconBouton.TypeBouton.Bouton);
                // Cancel closes without a value, so the opener receives a cancelled dialog result.
                builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, MudDialog.Cancel));
                builder.CloseComponent();
            }
        }

        #endregion
    }
}
