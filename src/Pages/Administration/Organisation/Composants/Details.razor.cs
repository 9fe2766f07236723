/*
 * Authorized component that loads the current organisation's configuration over HTTP, shows it in
 * an editable form, and posts it back when the user saves. The render tree is built by hand.
 * BuildRenderTree wraps ConstruireContenu, which shows a loading component while the initial
 * request runs; otherwise it shows a toolbar and a card holding the form. The form fields write
 * straight into the shared configurationOrganisation instance through setters captured by
 * ChampTexte, and the save button posts that same instance. Saving is disabled while the
 * identifier or the name is empty.
 */
using Authentification.Store;
using CoreUiBlazor.Pages.Administration.Organisation.Modeles;
using Fluxor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using System.Text;

namespace CoreUiBlazor.Pages.Administration.Organisation.Composants
{
	[Authorize]
	public class Details : ComponentBase
	{
		/// <summary>
		/// SVG path markup passed as the Icon parameter of the save button.
		/// </summary>
		private const string IconeEnregistrer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>";

		/// <summary>
		/// Emitted after the item so the card class can scroll once its content exceeds the height
		/// given by the CSS variable.
		/// </summary>
		private const string StyleCarte = "<style>\n    .detail-tab-card {\n        height: fit-content;\n        max-height: var(--max-height-detail-tab-card);\n        overflow: auto;\n    }\n</style>";

		[Inject]
		private HttpClient HttpClient { get; set; }

		[Inject]
		private IState<AuthentificationState> AuthentificationState { get; set; }

		[Inject]
		private ISnackbar Snackbar { get; set; }

		[Inject]
		private ResourcesHelper ResourcesHelper { get; set; }

		/// <summary>
		/// True while the initial load runs. While it is set, ConstruireContenu renders only the
		/// Chargement component.
		/// </summary>
		private bool chargement;
		/// <summary>
		/// One instance shared by every form field and by the save call. It starts empty, so a
		/// render before or after a failed load never reads from null.
		/// </summary>
		private ConfigurationOrganisation configurationOrganisation = new();

		protected override async Task OnInitializedAsync()
		{
			try
			{
				// Set before the await so the render that happens during the request shows the
				// loading component. The finally block resets it on both success and failure.
				chargement = true;
				// A non-success status yields null, which is replaced by an empty configuration so
				// the form still renders with blank fields.
				configurationOrganisation = await ObtenirConfigurationOrganisation() ?? new();
			}
			catch (Exception)
			{
				// Request and deserialisation errors show a snackbar and are then rethrown, so
				// base.OnInitializedAsync is skipped in that case.
				Snackbar.Add(Shared.Resources.ErreurChargementDetailOrganisation, Severity.Error);
				throw;
			}
			finally
			{
				chargement = false;
			}
			await base.OnInitializedAsync();
		}

		/// <summary>
		/// Récupère la configuration de l'organisation via WebAPI.
		/// </summary>
		private async Task<ConfigurationOrganisation> ObtenirConfigurationOrganisation()
		{
			// The organisation identifier comes from the Fluxor authentication state, so this call
			// needs an authenticated user with an organisation set.
			Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;
			HttpResponseMessage reponseHttp = await HttpClient.GetAsync($"api/organisation/{authentification.Organisation.Identifiant}");
			if (!reponseHttp.IsSuccessStatusCode)
				return null;

			string sReponse = await reponseHttp.Content.ReadAsStringAsync();
			return JsonConvert.DeserializeObject<ConfigurationOrganisation>(sReponse);
		}

		/// <summary>
		/// Sauvegarde les informations de l'organisation envoyées au serveur.
		/// </summary>
		/// <returns>True si OK sinon False.</returns>
		private async Task<bool> EnregistrerConfigurationOrganisation()
		{
			// The whole model is serialised, so properties absent from the form are sent back
			// exactly as they were loaded.
			var settings = new StringContent(JsonConvert.SerializeObject(configurationOrganisation), Encoding.UTF8, "application/json");
			HttpResponseMessage reponseHttp = await HttpClient.PostAsync("api/organisation", settings);
			if (!reponseHttp.IsSuccessStatusCode)
				return false;

			string sReponse = await reponseHttp.Content.ReadAsStringAsync();
			// The server replies with an integer, and the save counts as successful only if it
			// equals the current organisation's identifier. For example, a reply of 7 for
			// organisation 7 gives true, while a reply of 0 gives false.
			var reponse = JsonConvert.DeserializeObject<int>(sReponse);
			Authentification.Modeles.Authentification authentification = AuthentificationState.Value.Authentification;
			if (reponse != authentification.Organisation.Identifiant)
				return false;

			return true;
		}

		private bool DesactiverEnregistrement()
		{
			// Called on each toolbar render. Because the fields are Immediate and re-render this
			// component, the button state follows every keystroke.
			if (string.IsNullOrEmpty(configurationOrganisation.IdentifiantSpecifique) || string.IsNullOrEmpty(configurationOrganisation.Libelle))
			{
				return true;
			}
			return false;
		}

		private async Task OnClickEnregistrer()
		{
			// An exception from the POST is not caught here and leaves without a snackbar.
			if (await EnregistrerConfigurationOrganisation())
			{
				Snackbar.Add(Shared.Resources.EnregistrementDetailOrganisationOk, Severity.Success);
			}
			else
			{
				Snackbar.Add(Shared.Resources.EnregistrementDetailOrganisationErreur, Severity.Error);
			}
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// Each call site has a fixed sequence number so Blazor's diffing can match frames
			// between renders.
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "ChildContent", (RenderFragment)ConstruireContenu);
			builder.CloseComponent();
			builder.AddMarkupContent(2, StyleCarte);
		}

		private void ConstruireContenu(RenderTreeBuilder builder)
		{
			// While loading, only the spinner is rendered and the method returns early.
			if (chargement)
			{
				builder.OpenComponent<Chargement>(0);
				builder.CloseComponent();
				return;
			}

			builder.OpenComponent<MudGrid>(1);
			builder.AddComponentParameter(2, "Class", "flex-grow-0");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)ConstruireBarreOutils);
			builder.CloseComponent();

			builder.OpenComponent<MudCard>(4);
			builder.AddComponentParameter(5, "Elevation", 3);
			builder.AddComponentParameter(6, "Class", "detail-tab-card d-flex flex-column col-12 p-4");
			builder.AddComponentParameter(7, "ChildContent", (RenderFragment)ConstruireFormulaire);
			builder.CloseComponent();
		}

		private void ConstruireBarreOutils(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "Class", "d-flex mb-3 barre-outils");
			// The lambda runs on every render, so Disabled reflects the current field values.
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(barre =>
			{
				barre.OpenComponent<IconBouton>(4);
				barre.AddComponentParameter(5, "Icon", IconeEnregistrer);
				barre.AddComponentParameter(6, "Variant", Variant.Filled);
				barre.AddComponentParameter(7, "Color", Color.Primary);
				barre.AddComponentParameter(8, "Libelle", Shared.Resources.Enregistrer);
				// Created with this component as receiver, so the component re-renders once saving
				// completes.
				barre.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, OnClickEnregistrer));
				barre.AddComponentParameter(10, "Disabled", DesactiverEnregistrement());
				barre.CloseComponent();
			}));
			builder.CloseComponent();
		}

		private void ConstruireFormulaire(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(lignes =>
			{
				// Each row gets its own region sequence, from 10 to 60, so the rows can reuse the
				// same inner numbers. The identifier field is read-only but still marked required.
				AjouterLigne(lignes, 10,
					ChampTexte(Shared.Resources.Identifiant, configurationOrganisation.IdentifiantSpecifique,
						valeur => configurationOrganisation.IdentifiantSpecifique = valeur, lectureSeule: true, obligatoire: true));
				AjouterLigne(lignes, 20,
					ChampTexte(Shared.Resources.Nom, configurationOrganisation.Libelle,
						valeur => configurationOrganisation.Libelle = valeur, obligatoire: true));
				AjouterLigne(lignes, 30,
					ChampTexte(Shared.Resources.Description, configurationOrganisation.Description,
						valeur => configurationOrganisation.Description = valeur, lignes: 5));
				AjouterLigne(lignes, 40,
					ChampTexte(Shared.Resources.Adresse, configurationOrganisation.Adresse,
						valeur => configurationOrganisation.Adresse = valeur));
				// This row holds two fields, so AjouterLigne gives each one half width from the md
				// breakpoint up.
				AjouterLigne(lignes, 50,
					ChampTexte(Shared.Resources.CodePostal, configurationOrganisation.CodePostal,
						valeur => configurationOrganisation.CodePostal = valeur),
					ChampTexte(Shared.Resources.Ville, configurationOrganisation.Ville,
						valeur => configurationOrganisation.Ville = valeur));
				AjouterLigne(lignes, 60,
					ChampTexte(Shared.Resources.Pays, configurationOrganisation.Pays,
						valeur => configurationOrganisation.Pays = valeur));
			}));
			builder.CloseComponent();
		}

		/// <summary>
		/// Ajoute une ligne du formulaire ; deux champs se partagent la largeur sur les écrans moyens.
		/// </summary>
		private static void AjouterLigne(RenderTreeBuilder builder, int sequence, params RenderFragment[] champs)
		{
			// The region gives this row a separate sequence scope, so the fixed numbers inside can
			// repeat across rows.
			builder.OpenRegion(sequence);
			builder.OpenComponent<MudItem>(0);
			builder.AddComponentParameter(1, "xs", 12);
			builder.AddComponentParameter(2, "Class", "d-md-flex");
			builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(ligne =>
			{
				foreach (RenderFragment champ in champs)
				{
					ligne.OpenComponent<MudItem>(4);
					ligne.AddComponentParameter(5, "xs", 12);
					// A single field stays full width at every size. With two or more fields, each
					// gets md 6.
					if (champs.Length > 1)
						ligne.AddComponentParameter(6, "md", 6);
					ligne.AddComponentParameter(7, "Class", "mr-2 mb-2 mt-2");
					ligne.AddComponentParameter(8, "ChildContent", champ);
					ligne.CloseComponent();
				}
			}));
			builder.CloseComponent();
			builder.CloseRegion();
		}

		private RenderFragment ChampTexte(string libelle, string valeur, Action<string> modifier, bool lectureSeule = false, bool obligatoire = false, int lignes = 0)
		{
			// Every argument is captured when the fragment is built, which happens on each render
			// of the form, so Value shows the model's latest value.
			return champ =>
			{
				champ.OpenComponent<MudTextField<string>>(0);
				// Optional parameters are added only when requested, and the component defaults
				// apply otherwise. A lignes value of 0 or less leaves Lines unset.
				if (lectureSeule)
					champ.AddComponentParameter(1, "ReadOnly", true);
				champ.AddComponentParameter(2, "Label", libelle);
				champ.AddComponentParameter(3, "Variant", Variant.Text);
				if (obligatoire)
					champ.AddComponentParameter(4, "Required", true);
				if (lignes > 0)
					champ.AddComponentParameter(5, "Lines", lignes);
				champ.AddComponentParameter(6, "Immediate", true);
				champ.AddComponentParameter(7, "Value", valeur);
				// modifier writes into configurationOrganisation. Binding the callback to this
				// component makes it re-render and pass the new value back in Value.
				champ.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create(this, modifier));
				champ.CloseComponent();
			};
		}
	}
}
