/*
 * Supplies the WPF context menu for a risk measure editor, with one entry per measure type other
 * than Unspecified, each bound to the requesting controller. FormatMenuItem gives each entry a
 * translated header and a shortcut label.
 */
using System.Windows.Controls;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Translations;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.Risks.Editor;

[AutoRegister]
public sealed class RiskMeasureContextItemService
	(IC<IUITranslator> translator) :
	WpfContextMenuServiceBase<IRiskMeasureContextMenu>,
	IRiskMeasureContextItemService
{
	protected override void FormatMenuItem(MenuItem menuItem, IRiskMeasureContextMenu data)
	{
		menuItem.Header            = data.Type.GetName().Translate(translator.Instance);
		// The label is the enum's integer value plus one, so a type with value 2 shows CTRL+3; WPF
		// only displays InputGestureText and does not bind the key.
		menuItem.InputGestureText  = $"CTRL+{(int) data.Type + 1}";
	}

	IWpfContextMenuSource<IRiskMeasureContextMenu> IRiskMeasureContextItemService.GetContextMenuSource(IRiskMeasureEditorController controller)
	{
		List<IRiskMeasureContextMenu> result = [ ];
		foreach (var measureType in EnumUtil.GetValues<MeasureType>().Where(x => x != MeasureType.Unspecified))
			result.Add(new Menu(controller, measureType));

		return new FixedWpfContextMenuSource<IRiskMeasureContextMenu>(result);
	}

	private sealed record Menu(IRiskMeasureEditorController EditorController, MeasureType Type)
		: IRiskMeasureContextMenu
	{
		public bool IsSeparator => false;
	}
}
