/*
 * Builds the editor rows of a print settings window. Each protected AddEditor method creates
 * controls seeded from an existing settings object, adds them under a label through AddControl,
 * and returns an EditSettings wrapper. The wrapper holds a closure that reads the controls only
 * when GetCurrent is called, so it returns whatever the user has chosen by then. The controls'
 * change callbacks are all no-ops except the image toggle, which enables or disables the image
 * combos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Printing.Four.Settings; 

/// <summary>
/// Represents a window used to set all printing related settings.
/// </summary>
/// <typeparam name="T">The setting type used.</typeparam>
public abstract class PrintSettingsWindowBase<T> : SettingsWindowBase where T : IPrintSettingsPage {

	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	/// <param name="translator">The translator.</param>
	protected PrintSettingsWindowBase(IUITranslator translator) : base(translator) { }

	/// <summary>
	/// Retrieves all page setting editors.
	/// </summary>
	/// <param name="page">The page settingis to edit.</param>
	/// <returns>The settings editors.</returns>
	protected IEditSettings<IPrintSettingsPage> AddEditorPageSettings(IPrintSettingsPage page) {
		// PaperSizeCombo selects A4 when the page's size matches none of its entries.
		var cmbSize = new PaperSizeCombo(page.PageSetup.Size);
		// Both icons are 48-pixel bitmaps tinted with the combo style's default foreground. The
		// icon selector below indexes this dictionary directly, so every orientation the combo
		// lists needs an entry here.
		var icons = new Dictionary<PrintOrientation, BitmapSource?> {
			{ PrintOrientation.Portrait, IconResources.GetIcon(IconEnum.Portrait).GetBitmap(48, comboStyle.ColorMap.Get(WpfControlState.Default).Foreground) },
			{ PrintOrientation.Landscape, IconResources.GetIcon(IconEnum.Landscape).GetBitmap(48, comboStyle.ColorMap.Get(WpfControlState.Default).Foreground) }
		};

		AddControl("Pappersstorlek¤", cmbSize, 8);
		var cmbOrientation = new CeEnumComboBox<PrintOrientation>(
			EnumUtil.GetValues<PrintOrientation>(), 
			page.PageSetup.Orientation,
			x => x.GetName().Translate(translator),
			x => icons[x],
			_ => { }
		);
		// None is left out of the choices, so GetInitialHeaderState has to map a stored None to a
		// value that is listed.
		var cmbHeader = new CeEnumComboBox<PageHeaderType>(
			EnumUtil.GetValues<PageHeaderType>().Where(x => x != PageHeaderType.None),
			GetInitialHeaderState(page),
			x => x.GetName().Translate(translator),
			null,
			_ => { }
		);

		AddControl("Sidans riktning¤", cmbOrientation, 8);
		var header = !page.HideHeader;
		var footer = !page.HideFooter;
		AddControl("Sidhuvud¤", cmbHeader, 8);
		// The toggle writes into the captured local footer, which the closure below reads and
		// inverts back into a hide flag.
		AddControl("Sidfot¤", new CeToggleButton(
			new CeToggleButtonController(TString.Empty, translator, v => footer = v),
			toggleStyle,
			footer) { HorizontalAlignment = System.Windows.HorizontalAlignment.Left }, 8);

		// The with-copy keeps every other PageSetup property from the original page. GetSize
		// yields null if the selected key matches no paper entry.
		return new EditSettings<IPrintSettingsPage>(() => new PrintSettingsPage(
			page.PageSetup with {
				Orientation = cmbOrientation.Value,
				HeaderType = cmbHeader.Value,
				Size = cmbSize.GetSize()
			},
			!header,
			!footer
		));
	}

	private static PageHeaderType GetInitialHeaderState(IPrintSettingsPage page) {
		if(page.PageSetup.HeaderType == PageHeaderType.None) {
			// For example, None with HideHeader false starts on FullHeader, and None with
			// HideHeader true starts on OnlyLogo.
			return !page.HideHeader ? PageHeaderType.FullHeader : PageHeaderType.OnlyLogo;
		}
		// Any other header type is already one of the listed choices.
		return page.PageSetup.HeaderType;
	}

	/// <summary>
	/// Retrieves all font size editors.
	/// </summary>
	/// <param name="font">The font sizes to edit.</param>
	/// <returns>The settings editors.</returns>
	protected IEditSettings<IPrintSettingsFont> AddEditorFontSettings(IPrintSettingsFont font) {
		// These are seven scale factors, and index 2 (1f, shown as 100 %) serves as the default.
		var scaleCaptions = new[] { 0.5f, 0.75f, 1f, 1.25f, 1.5f, 1.75f, 2f };
		var items = scaleCaptions.Select(x => new ScaleComboItem(x)).EnsureList();
		// This rounds up to the next listed step. A FontScale of 0.8 selects 1 (100 %), while a
		// scale above 2 matches nothing and falls back to items[2].
		var cmb = new CeComboBox(items, false, (items.FirstOrDefault(x => x.Scale >= font.FontScale) ?? items[2]).Key, _ => { });
		AddControl("Storlek på teckensnitt¤", cmb, 8);
		// A selected key that matches no item yields a scale of 1f.
		return new EditSettings<IPrintSettingsFont>(() => new PrintSettingsFont(items.FirstOrDefault(x => x.Key == cmb.SelectedKey)?.Scale ?? 1f));
	}

	private sealed record ScaleComboItem(float Scale) : IComboItem {
		/// <summary>
		/// The key is only compared against keys produced by this same ToString call.
		/// </summary>
		public string Key => Scale.ToString();
		/// <summary>
		/// For example, 0.75 is shown as "75 %".
		/// </summary>
		string IComboItem.Text => Math.Round(Scale * 100).ToString() + " %";
		BitmapSource? IComboItem.Icon => null;
		bool IComboItem.IsDisabled => false;
	}

	/// <summary>
	/// Retrieves all document language settings editors.
	/// </summary>
	/// <param name="language">The language settings to edit.</param>
	/// <returns>The settings editors.</returns>
	protected IEditSettings<IPrintSettingsLanguage> AddEdiorLanguageSettings(
		IPrintSettingsLanguage language
	) {
		// The empty-key entry stands for no explicit language. It stays first because only the
		// supported languages are sorted.
		var items = new List<IComboItem> {
			new ComboItem(
				"",
				translator.Translate("(använd applikationens klientspråk)¤")
			)
		};
		// The languages are ordered by their translated display name.
		items.AddRange(LanguageHelper.SupportedLanguages.Select(x => new ComboItem(
			x.ToString(),
			LanguageHelper.GetLanguageName(x).Translate(translator)
		)).OrderBy(x => x.Text));
		// A null Language selects the empty-key entry.
		var cmb = new CeComboBox(
			items,
			false,
			language.Language.HasValue ? language.Language.Value.ToString() : string.Empty,
			_ => { }
		);
		AddControl("Språk¤", cmb, 8);
		// An empty or unparsable key is stored as a null language.
		return new EditSettings<IPrintSettingsLanguage>(() => !string.IsNullOrWhiteSpace(cmb.SelectedKey) && Enum.TryParse(cmb.SelectedKey, out LanguageEnum res) 
			? new PrintSettingsLanguage(res) : new PrintSettingsLanguage(null)
		);
	}

	/// <summary>
	/// Retrieves all image related settings editors.
	/// </summary>
	/// <param name="images">The image settings to edit.</param>
	/// <returns>The settings editors.</returns>
	protected IEditSettings<IPrintSettingsImages> AddEditorImageSettings(IPrintSettingsImages images) {
		var cmbColor = new CeEnumComboBox<PrintImageColorType>(
			EnumUtil.GetValues<PrintImageColorType>(),
			images.ImageColorType,
			x => x.GetName().Translate(translator),
			null,
			_ => { }
		);
		var cmbSize = new CeEnumComboBox<PrintImageSizeType>(
			EnumUtil.GetValues<PrintImageSizeType>(),
			images.ImageSize,
			x => x.GetName().Translate(translator),
			null,
			_ => { }
		);

		// This is shared by the initial state and the toggle callback, so the two combos are
		// disabled whenever image printing is off.
		void Enable(bool enabled) {
			cmbColor.IsEnabled = cmbSize.IsEnabled = enabled;
		}
		// This must run after both combos exist, since it sets IsEnabled on them.
		Enable(images.PrintImages);
		var toggleController = new CeToggleButtonController("Skriv ut bilder¤".ToTranslatable(), translator, val => Enable(val));
		var toggleButton = new CeToggleButton(toggleController, toggleStyle, images.PrintImages) { HorizontalAlignment = System.Windows.HorizontalAlignment.Left };

		AddControl("Skriv ut bilder¤", toggleButton, 18);
		AddControl("Bildstorlek¤vid utskrift", cmbSize, 8);
		AddControl("Bildfärg¤vid utskrift", cmbColor, 8);

		// The flag is read from toggleButton.IsChecked at call time rather than from a captured
		// variable.
		return new EditSettings<IPrintSettingsImages>(() => new PrintSettingsImages(
			toggleButton.IsChecked,
			cmbColor.Value,
			cmbSize.Value
		));
	}

	/// <summary>
	/// A settings editor.
	/// </summary>
	/// <typeparam name="TSetting">The setting type.</typeparam>
	protected interface IEditSettings<TSetting> {

		/// <summary>
		/// Returns the current settings.
		/// </summary>
		/// <returns>The settings.</returns>
		TSetting GetCurrent();
	}

	/// <summary>
	/// A settings editor.
	/// </summary>
	/// <typeparam name="TSetting">The setting type.</typeparam>
	/// <param name="getCurrent">The current settings.</param>
	protected sealed class EditSettings<TSetting>(Func<TSetting> getCurrent) : IEditSettings<TSetting> {
		/// <summary>
		/// The delegate runs on every call, so each call builds a new settings object from the
		/// controls' current state.
		/// </summary>
		public TSetting GetCurrent() => getCurrent();
	}

}
