/*
 * Renders two password inputs and a strength gauge, and exposes what was typed to a parent that
 * holds a reference to this component. The first input writes through the NouveauMotDePasse
 * setter, which recomputes Force and ForceCouleur and then raises OnPasswordChanged. The second
 * input writes through RessaisieMotDePasse and raises OnRessaisieChanged. The parent reads the two
 * properties and calls IsValid on the captured instance, so the callbacks only signal that
 * something changed. IsModification switches the label wording.
 */
using CoreUiBlazor.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Authorization;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace CoreUiBlazor.Composants.Profil
{
    [Authorize]
    public class CreerMotDePasse : ComponentBase
    {
        #region Parametres

        [Parameter]
        public bool IsModification { get; set; }
        [Parameter]
        public EventCallback OnPasswordChanged { get; set; }
        [Parameter]
        public EventCallback OnRessaisieChanged { get; set; }

        #endregion

        #region Properties

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Integer strength score from PasswordCheck.GetPasswordStrength, drawn on a bar whose Min
        /// is 0 and Max is 5.
        /// </summary>
        public int Force { get; set; }

        public MudBlazor.Color ForceCouleur { get; set; }

        #endregion
        #region Champs

        private string nouveauMotDePasse;
        private string ressaisieMotDePasse;

        #endregion

        #region BindedProperties

        public string NouveauMotDePasse
        {
            get { return nouveauMotDePasse; }
            set
            {
                nouveauMotDePasse = value;
                // Strength is recomputed before the callback fires, so a parent that re-renders in
                // response sees the current score and colour.
                CalculForce();
                // Fires with no argument, so the parent must read NouveauMotDePasse itself.
                OnPasswordChanged.InvokeAsync();
            }
        }

        public string RessaisieMotDePasse
        {
            get { return ressaisieMotDePasse; }
            set
            {
                ressaisieMotDePasse = value;
                // Passes the re-entered text to the callback, unlike OnPasswordChanged, which
                // carries no value.
                OnRessaisieChanged.InvokeAsync(value);
            }
        }

        #endregion

        #region Méthodes privées


        private void CalculForce()
        {
            Force = (int)PasswordCheck.GetPasswordStrength(nouveauMotDePasse);
            // A score below 2 gives Error, 2 or 3 gives Warning, and 4 or more gives Success; for
            // example, Force 3 fails Force < 2 but passes Force < 4, so the bar turns Warning.
            ForceCouleur = Force < 2 ? Color.Error : Force < 4 ? Color.Warning : Color.Success;
        }

        private string LabelMotDePasse()
        {
            return IsModification ? Resources.NouveauMotDePasse : Resources.MotDePasse;
        }

        private string LabelRessaisie()
        {
            return IsModification ? Resources.RessaisissezNouveauMotDePasse : Resources.RessaisissezMotDePasse;
        }

        /// <summary>
        /// Checks only the first input, passing longueur 10, minuscule and chiffre true, and
        /// majuscule and caractereSpecial false with no special characters counted. The re-entry is
        /// not compared here. These are the same arguments the dialog passes positionally when
        /// saving.
        /// </summary>
        public bool IsValid()
        {
            return PasswordCheck.IsValidPassword(NouveauMotDePasse, longueur: 10, nombreDeCaractereSpecial: 0, minuscule: true, majuscule: false, caractereSpecial: false, chiffre: true);
        }
        #endregion

        #region Rendu

        /// <summary>
        /// Sequence numbers are fixed literals so the renderer can diff successive renders. Each
        /// nested fragment continues the numbering instead of restarting it. Bound values are read
        /// from the properties on every render, so the gauge shows the last CalculForce result.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Partage.Composants.Password>(3);
                contenu.AddComponentParameter(4, "Label", LabelMotDePasse());
                contenu.AddComponentParameter(5, "AutoComplete", false);
                contenu.AddComponentParameter(6, "MotDePasse", NouveauMotDePasse);
                // Two-way binding: the child's change callback writes through the setter, and that
                // setter is what triggers the strength calculation and OnPasswordChanged.
                contenu.AddComponentParameter(7, "MotDePasseChanged", EventCallback.Factory.Create<string>(this, valeur => NouveauMotDePasse = valeur));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(9);
            builder.AddComponentParameter(10, "xs", 12);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Partage.Composants.Password>(12);
                contenu.AddComponentParameter(13, "Label", LabelRessaisie());
                contenu.AddComponentParameter(14, "AutoComplete", false);
                contenu.AddComponentParameter(15, "Id", "confirm-password");
                contenu.AddComponentParameter(16, "MotDePasse", RessaisieMotDePasse);
                contenu.AddComponentParameter(17, "MotDePasseChanged", EventCallback.Factory.Create<string>(this, valeur => RessaisieMotDePasse = valeur));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<MudItem>(19);
            builder.AddComponentParameter(20, "xs", 12);
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudText>(22);
                contenu.AddComponentParameter(23, "Typo", Typo.body2);
                contenu.AddAttribute(24, "ChildContent", (RenderFragment)(texte => texte.AddContent(25, Resources.ForceMotdepasse)));
                contenu.CloseComponent();

                // Force is converted to double to match the double Min and Max, and ForceCouleur
                // picks the bar colour computed alongside it.
                contenu.OpenComponent<MudProgressLinear>(27);
                contenu.AddComponentParameter(28, "Max", 5d);
                contenu.AddComponentParameter(29, "Min", 0d);
                contenu.AddComponentParameter(30, "Color", ForceCouleur);
                contenu.AddComponentParameter(31, "Value", (double)Force);
                contenu.AddComponentParameter(32, "Class", "my-7");
                contenu.CloseComponent();

                contenu.OpenComponent<MudText>(34);
                contenu.AddComponentParameter(35, "Typo", Typo.caption);
                contenu.AddAttribute(36, "ChildContent", (RenderFragment)(texte => texte.AddContent(37, Resources.ForceMotdePasseDetail)));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        }

        #endregion
    }
}
