/*
 * Edits a host's login-page information message. The screen has a bar with Save and Reset buttons,
 * a configuration area (frequency switch, date-activation checkbox, editable date-range picker and
 * a summary sentence) and a Syncfusion rich text editor, all bound to the Information parameter.
 * OnParametersSetAsync seeds the local dateRange from the stored dates. The controls write back
 * into Information or dateRange through their change callbacks. Enregistrer copies dateRange into
 * Information before passing it to the Informations service, and Reinitialiser confirms with a
 * dialog, resets the fields and then reuses Enregistrer. After each render, OnAfterRenderAsync
 * stores measured heights in two CSS variables that the style block at the end reads.
 */
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers.Services;
using Syncfusion.Blazor.RichTextEditor;
using TableToolbarItemModel = Syncfusion.Blazor.RichTextEditor.TableToolbarItemModel;

namespace CoreUiBlazor.Pages.Administration.Options;

[Authorize]
public class OptionsInformations : ComponentBase
{
	[Parameter] public CoreUiBlazor.Modeles.Hote Hote { get; set; }

	/// <summary>
	/// Information is read and mutated in place by every handler and by the render tree, so it must
	/// be non-null before the first parameter set, when OnParametersSetAsync dereferences it.
	/// </summary>
	[Parameter] public CoreUiBlazor.Modeles.Information Information { get; set; }

	[Inject] private BrowserService BrowserService { get; init; }

	[Inject] private Services.Informations ServiceInformations { get; init; }

	[Inject] private IDialogService DialogService { get; set; }

	[Inject] private Module.Core.Services.OptionsWeb Options { get; init; }

	[Inject] private ISnackbar Snackbar { get; init; }

	[Inject] private NavigationManager Navigation { get; init; }

	[Inject] private IConfiguration Configuration { get; init; }

	[Inject] private HttpClient HttpClient { get; set; }

	[Inject] private ResourcesHelper ResourcesHelper { get; set; }

	/// <summary>
	/// Assigned by the reference capture in BuildRenderTree and null before the first render;
	/// Enregistrer dereferences it, and the editor is rendered in the same pass as the Save button.
	/// </summary>
	private SfRichTextEditor defaultApiObj;

	/// <summary>
	/// The end of the fifth day after today: today 10/03 gives 15/03 23:59:59.
	/// </summary>
	private DateTime dateFin = DateTime.Today.AddDays(5).AddHours(23).AddMinutes(59).AddSeconds(59);

	/// <summary>
	/// Working copy of the message's date span: the picker edits this, not Information, and
	/// Enregistrer copies it back. Start and End are nullable because the editable picker can be
	/// cleared.
	/// </summary>
	private DateRange dateRange;

	/// <summary>
	/// Holds the name of a CSS custom property, not a height: OnAfterRenderAsync writes a measured
	/// value under this name and the style block reads it through var().
	/// </summary>
	private string heightGrid = "--personnalisation-hote-informations-grid-height";

	private string heightRichText = "--personnalisation-hote-informations-richtext-height";

	/// <summary>
	/// List order is the order on the editor's main toolbar; Separator entries only draw dividers
	/// between groups.
	/// </summary>
	private List<ToolbarItemModel> tools = new()
	{
		new ToolbarItemModel() { Command = ToolbarCommand.Bold },
		new ToolbarItemModel() { Command = ToolbarCommand.Italic },
		new ToolbarItemModel() { Command = ToolbarCommand.Underline },
		new ToolbarItemModel() { Command = ToolbarCommand.StrikeThrough },
		new ToolbarItemModel() { Command = ToolbarCommand.FontName },
		new ToolbarItemModel() { Command = ToolbarCommand.FontSize },
		new ToolbarItemModel() { Command = ToolbarCommand.FontColor },
		new ToolbarItemModel() { Command = ToolbarCommand.BackgroundColor },
		new ToolbarItemModel() { Command = ToolbarCommand.LowerCase },
		new ToolbarItemModel() { Command = ToolbarCommand.UpperCase },
		new ToolbarItemModel() { Command = ToolbarCommand.SuperScript },
		new ToolbarItemModel() { Command = ToolbarCommand.SubScript },
		new ToolbarItemModel() { Command = ToolbarCommand.Separator },
		new ToolbarItemModel() { Command = ToolbarCommand.Formats },
		new ToolbarItemModel() { Command = ToolbarCommand.Alignments },
		new ToolbarItemModel() { Command = ToolbarCommand.OrderedList },
		new ToolbarItemModel() { Command = ToolbarCommand.UnorderedList },
		new ToolbarItemModel() { Command = ToolbarCommand.Outdent },
		new ToolbarItemModel() { Command = ToolbarCommand.Indent },
		new ToolbarItemModel() { Command = ToolbarCommand.Separator },
		new ToolbarItemModel() { Command = ToolbarCommand.CreateLink },
		new ToolbarItemModel() { Command = ToolbarCommand.Image },
		new ToolbarItemModel() { Command = ToolbarCommand.CreateTable },
		new ToolbarItemModel() { Command = ToolbarCommand.Separator },
		new ToolbarItemModel() { Command = ToolbarCommand.Print },
		new ToolbarItemModel() { Command = ToolbarCommand.SourceCode },
		new ToolbarItemModel() { Command = ToolbarCommand.FullScreen },
		new ToolbarItemModel() { Command = ToolbarCommand.Separator },
		new ToolbarItemModel() { Command = ToolbarCommand.Undo },
		new ToolbarItemModel() { Command = ToolbarCommand.Redo }
	};

	/// <summary>
	/// Items of the contextual toolbar the editor shows when a table is selected.
	/// </summary>
	private List<TableToolbarItemModel> tableQuickToolbarItems = new List<TableToolbarItemModel>
	{
		new() { Command = TableToolbarCommand.TableHeader },
		new() { Command = TableToolbarCommand.TableRows },
		new() { Command = TableToolbarCommand.TableColumns },
		new() { Command = TableToolbarCommand.TableCell },
		new() { Command = TableToolbarCommand.HorizontalSeparator },
		new() { Command = TableToolbarCommand.BackgroundColor },
		new() { Command = TableToolbarCommand.TableRemove },
		new() { Command = TableToolbarCommand.TableCellVerticalAlign },
		new() { Command = TableToolbarCommand.Styles }
	};

	protected override async Task OnParametersSetAsync()
	{
		// Recomputed on each parameter set, so a change of host shows that host's range.
		dateRange = new DateRange(DateTime.Today, dateFin);

		// A stored start in year 2000 or earlier counts as no stored range and keeps the default
		// today to dateFin; a default DateTime, in year 1, takes that path.
		if (Information.DateDebut.Year > 2000)
		{
			dateRange = new DateRange(Information.DateDebut, Information.DateFin);
		}

		await base.OnParametersSetAsync();
	}

	/// <summary>
	/// Saves Information with the editor content and the picker dates, then reports the outcome by
	/// snackbar only; nothing is returned to the caller.
	/// </summary>
	private async Task Enregistrer()
	{
		// GetTextAsync gives the editor's plain text, so content made only of whitespace or empty
		// markup counts as empty and is replaced by a single space.
		if (string.IsNullOrEmpty((await defaultApiObj.GetTextAsync()).Trim()))
		{
			Information.Contenu = " ";
		}

		// The picker is editable: a cleared date is refused while ActiverDate is set, and otherwise
		// leaves the stored date as it was.
		if (Information.ActiverDate && (dateRange.Start == null || dateRange.End == null))
		{
			Snackbar.Add("Enregistrement du message d'information impossible : dates incomplètes", Severity.Error);
			return;
		}
		// With ActiverDate off, a cleared bound keeps the stored one: Start 10/03 with End null
		// saves 10/03 and the previous end.
		Information.DateDebut = dateRange.Start ?? Information.DateDebut;
		Information.DateFin = dateRange.End ?? Information.DateFin;

		// Information has already been changed locally before this call, whether or not the save
		// succeeds.
		var resultat = await ServiceInformations.Enregistrer(Information);

		if (!resultat)
		{
			Snackbar.Add("Enregistrement du message d'information impossible", Severity.Error);
		}
		else
		{
			// Runs only after a successful save.
			Options.Initialiser();
			Snackbar.Add("Enregistrement du message d'information réussi", Severity.Success);
		}
	}

	/// <summary>
	/// After confirmation, resets the message to blank defaults and saves at once through
	/// Enregistrer.
	/// </summary>
	private async Task Reinitialiser()
	{

		var options = new DialogParameters();
		options.Add("ContentText", ResourcesHelper.AdapterEtesVousSur(Shared.Resources.ConfirmationReinitialisationMessageInformation));

		var dialog = await DialogService.Show<Partage.Composants.ConfirmationDialog>("Réinitialisation", options).Result;

		// Cancelling leaves both Information and dateRange untouched.
		if (dialog.Canceled)
		{
			return;
		}

		Information.Contenu = string.Empty;
		Information.Frequence = (int)CoreUiBlazor.Modeles.TypeFrequence.UneFois;
		// Clearing ActiverDate here means Enregistrer's incomplete-date check cannot refuse this
		// save.
		Information.ActiverDate = false;
		// dateFin was computed when the component was created, so the reset range ends five days
		// after that day rather than after the reset.
		dateRange = new DateRange(DateTime.Today, dateFin);
		// Both bounds were set on the line above, so .Value cannot throw here.
		Information.DateDebut = dateRange.Start.Value;
		Information.DateFin = dateRange.End.Value;

		await Enregistrer();
	}

	private string LabelFrequence()
	{
		// Any Frequence other than UneFois, including values outside the enum, is labelled
		// Toujours.
		return Information.Frequence == (int)CoreUiBlazor.Modeles.TypeFrequence.UneFois ? "Une fois" : "Toujours";
	}

	private string Texte()
		{
			var frequence = Information.Frequence == (int)CoreUiBlazor.Modeles.TypeFrequence.UneFois ? "une seule fois" : "à chaque fois";
			// With dates active, a cleared picker bound prints as nothing, because the
			// null-conditional call yields null inside the interpolation.
			return Information.ActiverDate ? $"Ce texte sera affiché sur la page de connexion et sera visible {frequence}, du {dateRange.Start?.ToString("dd/MM/yyyy")} au {dateRange.End?.ToString("dd/MM/yyyy")}." : "Ce texte sera affiché sur la page de connexion et sera visible " + frequence + ".";
		}

	/// <summary>
	/// Runs after every render, not only the first, because firstRender is not checked, so both
	/// variables are refreshed whenever the component redraws.
	/// </summary>
	protected override async Task OnAfterRenderAsync(bool firstRender)
	{
		List<string> classNamesADeduire = new List<string>() { "select-hote", "mud-tabs-toolbar", "personnalisation-hote-informations-boutons-actions" };
		// The first call stores a value under heightGrid measured against the card element, and
		// the second stores one under heightRichText measured against the grid. Both calls deduct
		// the same three classes and pass 60 and 50 through as given.
		await BrowserService.SetCssHeightVariable("personnalisation-hote-card", heightGrid, classNamesADeduire, 60);
		await BrowserService.SetCssHeightVariable("personnalisation-hote-informations-grid", heightRichText, classNamesADeduire, 50);
		await base.OnAfterRenderAsync(firstRender);
	}

	/// <summary>
	/// The sequence numbers are fixed literals per source position, which Blazor's diffing relies
	/// on. Gaps are allowed, but reusing a number for a different node would mismatch frames
	/// between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "Class", "mb-2 personnalisation-hote-informations-boutons-actions");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(boutons =>
		{
			boutons.OpenComponent<Partage.Composants.IconBouton>(3);
			boutons.AddComponentParameter(4, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
			boutons.AddComponentParameter(5, "Variant", Variant.Filled);
			boutons.AddComponentParameter(6, "Color", Color.Primary);
			boutons.AddComponentParameter(7, "Libelle", "Enregistrer");
			// Creating the callback with this as receiver makes the component re-render once
			// Enregistrer completes.
			boutons.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, Enregistrer));
			boutons.CloseComponent();

			boutons.OpenComponent<Partage.Composants.IconBouton>(10);
			boutons.AddComponentParameter(11, "Color", Color.Primary);
			boutons.AddComponentParameter(12, "Icon", "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>");
			boutons.AddComponentParameter(13, "Variant", Variant.Outlined);
			boutons.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, Reinitialiser));
			boutons.AddAttribute(15, "ChildContent", (RenderFragment)(libelle => libelle.AddMarkupContent(16, "Réinitialiser")));
			boutons.CloseComponent();
		}));
		builder.CloseComponent();

		builder.OpenComponent<MudGrid>(18);
		builder.AddComponentParameter(19, "Class", "d-flex personnalisation-hote-informations-grid");
		builder.AddAttribute(20, "ChildContent", (RenderFragment)(grille =>
		{
			grille.OpenComponent<MudItem>(21);
			grille.AddComponentParameter(22, "xs", 12);
			grille.AddComponentParameter(23, "Class", "personnalisation-hote-informations-configuration");
			grille.AddAttribute(24, "ChildContent", (RenderFragment)(configuration =>
			{
				configuration.OpenComponent<MudItem>(25);
				configuration.AddComponentParameter(26, "Class", "d-flex");
				configuration.AddAttribute(27, "ChildContent", (RenderFragment)(ligne =>
				{
					ligne.OpenComponent<MudText>(28);
					ligne.AddComponentParameter(29, "Class", "mb-auto mt-auto");
					ligne.AddAttribute(30, "ChildContent", (RenderFragment)(texte => texte.AddContent(31, "Afficher le message : ")));
					ligne.CloseComponent();

					// The switch is bound directly to the integer Frequence, and its label comes
					// from LabelFrequence, which is recomputed on each render.
					ligne.OpenComponent<MudSwitch<int>>(33);
					ligne.AddComponentParameter(34, "Class", "mb-auto mt-auto ml-2");
					ligne.AddComponentParameter(35, "Color", Color.Primary);
					ligne.AddComponentParameter(36, "Title", Shared.Resources.FrequenceMessage);
					ligne.AddComponentParameter(37, "Value", Information.Frequence);
					ligne.AddComponentParameter(38, "ValueChanged", EventCallback.Factory.Create<int>(this, valeur => Information.Frequence = valeur));
					ligne.AddAttribute(39, "ChildContent", (RenderFragment)(libelle => libelle.AddContent(40, LabelFrequence())));
					ligne.CloseComponent();
				}));
				configuration.CloseComponent();

				configuration.OpenComponent<MudItem>(42);
				configuration.AddComponentParameter(43, "Class", "d-flex");
				configuration.AddAttribute(44, "ChildContent", (RenderFragment)(ligne =>
				{
					ligne.OpenComponent<MudCheckBox<bool>>(45);
					ligne.AddComponentParameter(46, "Dense", true);
					ligne.AddComponentParameter(47, "Class", "activation-date mb-auto mt-auto");
					ligne.AddComponentParameter(48, "Label", Shared.Resources.ActiverDate);
					ligne.AddComponentParameter(49, "Value", Information.ActiverDate);
					// Toggling re-renders the component, which enables or disables the picker
					// below and switches Texte between its two sentences.
					ligne.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<bool>(this, valeur => Information.ActiverDate = valeur));
					ligne.CloseComponent();

					ligne.OpenComponent<MudDateRangePicker>(52);
					ligne.AddComponentParameter(53, "Class", "date-range-informations mb-auto mt-auto ml-2");
					ligne.AddComponentParameter(54, "Disabled", !Information.ActiverDate);
					// Editable lets the user type or clear dates, which is how Start or End can
					// become null.
					ligne.AddComponentParameter(55, "Editable", true);
					ligne.AddComponentParameter(56, "DateRange", dateRange);
					// Only dateRange changes here; Information's dates are updated on save.
					ligne.AddComponentParameter(57, "DateRangeChanged", EventCallback.Factory.Create<DateRange>(this, valeur => dateRange = valeur));
					ligne.CloseComponent();
				}));
				configuration.CloseComponent();

				configuration.OpenComponent<MudText>(59);
				configuration.AddComponentParameter(60, "Style", "text-align: center;");
				configuration.AddComponentParameter(61, "Class", "m-2");
				configuration.AddComponentParameter(62, "Typo", Typo.h6);
				configuration.AddAttribute(63, "ChildContent", (RenderFragment)(texte => texte.AddContent(64, Texte())));
				configuration.CloseComponent();
			}));
			grille.CloseComponent();

			grille.OpenComponent<MudItem>(66);
			grille.AddComponentParameter(67, "xs", 12);
			grille.AddComponentParameter(68, "Class", "personnalisation-hote-informations-richtext");
			grille.AddAttribute(69, "ChildContent", (RenderFragment)(editeur =>
			{
				editeur.OpenComponent<SfRichTextEditor>(70);
				// Value, ValueChanged and ValueExpression together are the triple that @bind-Value
				// would produce; ValueExpression identifies the bound property for form
				// validation.
				editeur.AddComponentParameter(71, "Value", Information.Contenu);
				editeur.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, valeur => Information.Contenu = valeur));
				editeur.AddComponentParameter(73, "ValueExpression", (Expression<Func<string>>)(() => Information.Contenu));
				editeur.AddAttribute(74, "ChildContent", (RenderFragment)(reglages =>
				{
					reglages.OpenComponent<RichTextEditorToolbarSettings>(75);
					reglages.AddComponentParameter(76, "Items", tools);
					reglages.CloseComponent();

					reglages.OpenComponent<RichTextEditorQuickToolbarSettings>(78);
					reglages.AddComponentParameter(79, "Table", tableQuickToolbarItems);
					reglages.CloseComponent();
				}));
				// Fills defaultApiObj, which Enregistrer uses to read the editor's plain text.
				editeur.AddComponentReferenceCapture(80, reference => defaultApiObj = (SfRichTextEditor)reference);
				editeur.CloseComponent();
			}));
			grille.CloseComponent();
		}));
		builder.CloseComponent();

		// The CSS text is split around the two variable names so that the var() references always
		// match heightGrid and heightRichText.
		builder.OpenElement(82, "style");
		builder.AddMarkupContent(83, "\r\n    .activation-date .mud-checkbox {\r\n        margin: 0;\r\n    }\r\n\r\n    .date-range-informations {\r\n        max-width: fit-content;\r\n    }\r\n\r\n    .personnalisation-hote-informations-grid {\r\n        overflow-x: auto;\r\n        height: var(");
		builder.AddContent(84, heightGrid);
		builder.AddMarkupContent(85, ");\r\n    }\r\n\r\n    .personnalisation-hote-informations-richtext {\r\n        height: var(");
		builder.AddContent(86, heightRichText);
		builder.AddMarkupContent(87, ");\r\n    }\r\n");
		builder.CloseElement();
	}
}
