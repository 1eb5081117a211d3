/*
 * Code-behind for the technical document overview, which holds machinery details, life-phase
 * checkboxes, document metadata labels and a layout image area. Outside design mode, the
 * constructor resolves the translator and settings services from SeldavioServices. It then sets
 * the image control's drop-zone flag from settings, registers a drop target and fills the labels
 * through UpdateLanguage. Reload repeats the settings read before reloading the image control.
 * SetColors applies a theme colour pair to the panel and its text blocks.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Globalization.Tools;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Bindings;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio;

public partial class TechDocOverviewControl : UserControl
{
	/// <summary>
	/// Rebuilt by UpdateLanguage from the children of panelLifePhases, so it is empty until that
	/// method has run once.
	/// </summary>
	public List<CheckBox> lifeCycleCheckboxes = [];
	
	private readonly IUITranslator translator;
	private readonly ISettingsDataService settingsDataService;
	/// <summary>
	/// Settings key shared by the constructor and Reload, so both read the same stored value.
	/// </summary>
	private const string SHOWDROPZONESETTING = "showdropzone";

	public TechDocOverviewControl()
	{
		InitializeComponent();
		if (!DesignerProperties.GetIsInDesignMode(this))
		{
			translator = SeldavioServices.Get<IUITranslator>();
			settingsDataService = SeldavioServices.Get<ISettingsDataService>();
		}

		// The stored value goes straight into HideDropzone, and true is used when nothing is
		// stored.
		layoutImageControl.HideDropzone = settingsDataService.GetObject<bool>(SHOWDROPZONESETTING).GetValueOrDefault(true);
		// The element two Parent levels above layoutImageControl is registered as the drop target,
		// and both levels are expected to be FrameworkElements.
		layoutImageControl.AddDropTarget((layoutImageControl.Parent as FrameworkElement).Parent as FrameworkElement);

		if (!DesignerProperties.GetIsInDesignMode(this))
		{
			UpdateLanguage();
		}
	}

	/// <summary>
	/// Reads the drop-zone setting again before reloading, so a value changed since construction
	/// takes effect here.
	/// </summary>
	public void Reload()
	{
		layoutImageControl.HideDropzone = settingsDataService.GetObject<bool>(SHOWDROPZONESETTING).GetValueOrDefault(true);
		layoutImageControl.Reload();
	}

	public void UpdateLanguage()
	{
		DataBindingUtil.TriggerDataBindingUpdate(this);

		// Cleared before refilling so repeated language changes do not duplicate entries; the
		// foreach cast expects every child of panelLifePhases to be a CheckBox.
		this.lifeCycleCheckboxes.Clear();
		foreach (CheckBox box in this.panelLifePhases.Children)
		{
			this.lifeCycleCheckboxes.Add(box);
		}

		// Every key here is the Swedish label text ending in ¤, and the translated result replaces
		// the label text on each call.
		this.tbTypeOfMachinery.Text = this.translator.Translate("Maskintyp¤");
		this.tbMachineryNumber.Text = this.translator.Translate("Maskinnr¤");
		this.tbMachineryLimitations.Text = this.translator.Translate("Maskinens begränsningar¤");
		this.tbMachineryLifePhases.Text = this.translator.Translate("Livsfaser att beakta vid riskbedömning¤");
		this.chPhaseManufacturing.Content = this.translator.Translate("Tillverkning¤");
		this.chPhaseTransportAssemblyInstallation.Content = this.translator.Translate("Transport/montering/installation¤");
		this.chPhaseCommissioning.Content = this.translator.Translate("Idrifttagning¤");
		this.chPhaseSettingProgrammingTesting.Content = this.translator.Translate("Inställning/programmering/provning¤");
		this.chPhaseUseAndOperation.Content = this.translator.Translate("Användning/samtliga driftsätt¤");
		this.chPhaseCleaning.Content = this.translator.Translate("Rengöring¤");
		this.chPhaseFaultFinding.Content = this.translator.Translate("Felsökning¤");
		this.chPhaseMaintenance.Content = this.translator.Translate("Underhåll¤");
		this.chPhaseDecommissioning.Content = this.translator.Translate("Urdrifttagning/skrotning¤");
		this.tbDocId.Text = this.translator.Translate("Dok. id.¤");
		this.tbIssuer.Text = this.translator.Translate("Utfärdare¤");
		this.tbParticipants.Text = this.translator.Translate("Deltagare¤");
		this.tbDate.Text = this.translator.Translate("Datum¤");
		this.tbRevision.Text = this.translator.Translate("Revisionsnr¤");
		this.tbHistory.Text = this.translator.Translate("Historik¤");
		this.tbOtherInformation.Text = this.translator.Translate("Övriga upplysningar¤");
		this.tbLayout.Text = this.translator.Translate("Layout¤");
	}

	/// <summary>
	/// The background is set on mainSettings, while the foreground goes only to TextBlocks that are
	/// direct children of grid; nested text elements keep their own colour.
	/// </summary>
	internal void SetColors(ColorPair colors)
	{
		this.mainSettings.Background = colors.Background.ToBrush();
		foreach (TextBlock t in this.grid.Children.OfType<TextBlock>())
		{
			t.Foreground = colors.Foreground.ToBrush();
		}
	}
}
