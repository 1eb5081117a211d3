/*
 * Code-behind for the verification section of a document. It gives three buttons each a text-item
 * context menu, and the chosen text is appended to the matching document property. The constructor
 * resolves both menu services and translates the labels outside design mode. It then wires each
 * button through SetupContextMenu, passing a menu id and a setter lambda. A click force-opens the
 * button's menu, and picking an item runs MenuCallback. MenuCallback gets the document with
 * TryGetDataContext and passes the text to the lambda, which joins it to the current value through
 * AppendText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio;

public partial class VerificationGroupControl : UserControl
{
	private readonly IWpfContextMenuService<ContextMenuTextElement> wpfContextMenuService;
	private readonly ILegacyWpfContextMenuTextItemService legacyWpfContextMenuTextItemService;
	
	public VerificationGroupControl()
	{
		InitializeComponent();
       
		this.legacyWpfContextMenuTextItemService = SeldavioServices.Get<ILegacyWpfContextMenuTextItemService>();
		this.wpfContextMenuService = SeldavioServices.Get<IWpfContextMenuService<ContextMenuTextElement>>();
		
		if (!DesignerProperties.GetIsInDesignMode(this))
		{
			UpdateLanguage();
		}
		
		SetupContextMenu(this.btnAddVerifiedDirective, LegacyWpfContextMenuTextItemService.VerifiedDirectivesMenu, (d, s) => d.VerifiedDirectives = AppendText(d.VerifiedDirectives, s));
		SetupContextMenu(this.btnAddVerifiedHarmonizedStandards, LegacyWpfContextMenuTextItemService.VerifiedHarmonizedStandardsMenu, (d, s) => d.VerifiedHarmonizedStandards = AppendText(d.VerifiedHarmonizedStandards, s));
		SetupContextMenu(this.btnAddVerifiedNonharmonizedStandards, LegacyWpfContextMenuTextItemService.VerifiedNonharmonizedStandardsAndSpecificationsMenu, (d, s) => d.VerifiedNonharmonizedStandardsAndSpecifications = AppendText(d.VerifiedNonharmonizedStandardsAndSpecifications, s));
	}

	/// <summary>
	/// Links a menu pick to one document property. The menu stays open after a click, and the
	/// callback does nothing when the picked text is null or blank or no ISeldavioDocument can be
	/// taken from the control.
	/// </summary>
	private sealed class MenuCallback(VerificationGroupControl parent, Action<ISeldavioDocument, string> action) : IContextMenuActionCallback<ContextMenuTextElement>
	{
		bool IContextMenuActionCallback<ContextMenuTextElement>.CloseOnClick => false;

		public void Execute(ContextMenuCallbackData<ContextMenuTextElement> callbackData)
		{
			if (string.IsNullOrWhiteSpace(callbackData.MenuElement?.Text))
			{
				return;
			}

			if (parent.TryGetDataContext(out ISeldavioDocument d) == false)
			{
				return;
			}
			
			action(d, callbackData.MenuElement.Text);
		}
	}

	/// <summary>
	/// The source is looked up by menu id, and the menu returned by AttatchContextMenu is captured
	/// by the Click handler, so each button opens only its own menu.
	/// </summary>
	private void SetupContextMenu(Button button, ContextMenuId menuId, Action<ISeldavioDocument, string> action)
	{
		IWpfContextMenuSource<ContextMenuTextElement> source = this.legacyWpfContextMenuTextItemService.GetContextMenuSource(menuId);
		IWpfContextMenu contextMenu = this.wpfContextMenuService.AttatchContextMenu(button, source, new MenuCallback(this, action));
		button.Click += (s, e) => contextMenu.ForceOpen();
	}

	/// <summary>
	/// Trims trailing whitespace from the source, adds a newline and the new text, then trims the
	/// whole result. Example: "A  " and "B" give "A" + NewLine + "B". With a null or empty source,
	/// the leading newline is trimmed away and only "B" remains. With null text, the trailing
	/// newline is trimmed and "A" remains.
	/// </summary>
	private static string AppendText(string? source, string? textToAppend)
	{
		return ((source?.TrimEnd() ?? string.Empty) + Environment.NewLine + (textToAppend ?? string.Empty)).Trim();
	}

	public void UpdateLanguage()
	{
		// The translator is resolved on each call rather than kept in a field.
		var translator = SeldavioServices.Get<IUITranslator>();
		this.lbVerifiedDirectives.Text = translator.Translate("Verifierade direktiv¤");
		this.lbVerifiedHarmonizedStandards.Text = translator.Translate("Verifierade harmoniserade standarder¤");
		this.lbVerifiedNonharmonizedStandards.Text = translator.Translate("Verifierade icke-harmoniserade standarder och specifikationer¤");
		this.lbCertifiedAuthority.Text = translator.Translate("I förekommande fall, anmält organ (EG-typkontroll eller fullständig kvalitetssäkring)¤");
	}

	/// <summary>
	/// The grid and backgroundBorder get the same background colour, and one foreground brush is
	/// built once and shared by every direct TextBlock child of grid.
	/// </summary>
	internal void SetColors(ColorPair colors)
	{
		this.grid.Background = colors.Background.ToBrush();
		this.backgroundBorder.Background = colors.Background.ToBrush();
		var brush = colors.Foreground.ToBrush();
		foreach (TextBlock t in this.grid.Children.OfType<TextBlock>())
		{
			t.Foreground = brush;
		}
	}
}
