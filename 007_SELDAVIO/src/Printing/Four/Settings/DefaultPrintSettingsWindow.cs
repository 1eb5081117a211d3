/*
 * Builds a print-settings dialog that shows an editor for each settings group picked by the flags.
 * Any group that is not picked keeps its value from the initial settings. On OK, the dialog reads
 * the current value of every group, combines them into a new FlexiblePrintDocumentSettings, stores
 * it as a successful Result and closes. If the window closes any other way, Result stays failed.
 */
using System;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf;
using Seldavio.Globalization.Tools;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Services;

namespace Seldavio.Printing.Four.Settings;

public sealed class DefaultPrintSettingsWindow : PrintSettingsWindowBase<FlexiblePrintDocumentSettings>
{
	public ITryResult<FlexiblePrintDocumentSettings> Result { get; private set; }

	[Flags]
	public enum SettingFlag
	{
		Page = 0x1,
		Font = 0x2,
		Image = 0x4,
		Language = 0x8,
		/// <summary>
		/// All sets every low bit, including unused ones, so it turns on all four groups; for
		/// example, Page | Image is 0x5 and shows only the page and image editors.
		/// </summary>
		All = 0xFF
	}

	/// <summary>
	/// Returns the value passed to its constructor on every call, so a hidden group gives back its
	/// initial settings unchanged.
	/// </summary>
	private sealed class Default<T> : IEditSettings<T>
	{
		private readonly T initialValue;

		public Default(T initial)
		{
			initialValue = initial;
		}

		public T GetCurrent()
		{
			return initialValue;
		}
	}

	private readonly IEditSettings<IPrintSettingsFont> fontSettings;

	private readonly IEditSettings<IPrintSettingsImages> imageSettings;

	private readonly IEditSettings<IPrintSettingsPage> pageSettings;

	private readonly IEditSettings<IPrintSettingsLanguage> languageSettings;

	public DefaultPrintSettingsWindow(IUITranslator translator, IUserHostVariableService userHostVariableService, FlexiblePrintDocumentSettings initialSettings, SettingFlag showSettings)
		: base(translator)
	{
		pageSettings = ((!showSettings.IsFlagSet(SettingFlag.Page)) ? ((IEditSettings<IPrintSettingsPage>)new Default<IPrintSettingsPage>(initialSettings)) : ((IEditSettings<IPrintSettingsPage>)AddEditorPageSettings(initialSettings)));
		fontSettings = ((!showSettings.IsFlagSet(SettingFlag.Font)) ? ((IEditSettings<IPrintSettingsFont>)new Default<IPrintSettingsFont>(initialSettings)) : ((IEditSettings<IPrintSettingsFont>)AddEditorFontSettings(initialSettings)));
		imageSettings = ((!showSettings.IsFlagSet(SettingFlag.Image)) ? ((IEditSettings<IPrintSettingsImages>)new Default<IPrintSettingsImages>(initialSettings)) : ((IEditSettings<IPrintSettingsImages>)AddEditorImageSettings(initialSettings)));
		languageSettings = ((!showSettings.IsFlagSet(SettingFlag.Language)) ? ((IEditSettings<IPrintSettingsLanguage>)new Default<IPrintSettingsLanguage>(initialSettings)) : ((IEditSettings<IPrintSettingsLanguage>)AddEdiorLanguageSettings(initialSettings)));
		// Starts as a failure so that closing without OK reports no settings.
		Result = TryResult<FlexiblePrintDocumentSettings>.Fail;
		this.InitWindowSizeAndLocation(userHostVariableService, "DefaultPrintSettingsWindow");
		base.Title = UITranslatorExtensions.Translate(translator, "Skriv ut¤åtgärd för att skriva ut på papper");
	}

	protected override void OnOk()
	{
		IPrintSettingsImages current = imageSettings.GetCurrent();
		IPrintSettingsPage current2 = pageSettings.GetCurrent();
		// The page value supplies the page setup and the header and footer flags, and the image
		// value supplies the three image fields.
		FlexiblePrintDocumentSettings value = new FlexiblePrintDocumentSettings(current2.PageSetup, fontSettings.GetCurrent().FontScale, current.PrintImages, current.ImageColorType, current.ImageSize, languageSettings.GetCurrent().Language, current2.HideHeader, current2.HideFooter);
		Result = TryResult<FlexiblePrintDocumentSettings>.GetSuccess(value);
		Close();
	}
}
