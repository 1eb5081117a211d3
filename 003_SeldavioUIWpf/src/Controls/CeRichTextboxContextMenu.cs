using System.Windows.Controls;
using System.Windows.Input;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;

namespace Seldavio.UI.Wpf.Controls;

/// <summary>
/// this is a help object to avoid inserting ContextMenu items to all textboxes in the application.
/// </summary>
public class CeRichTextboxContextMenu : ContextMenu
{
    /// <summary>
    /// Headers are translated only at construction.
    /// </summary>
    public CeRichTextboxContextMenu(ITranslator translator)
    {
        // Without a CommandTarget, the commands act on the element holding keyboard focus.
        Items.Add(new MenuItem { Header = translator.Translate("Kopiera¤"), Command = ApplicationCommands.Copy });
        Items.Add(new MenuItem { Header = translator.Translate("Markera allt¤"), Command = ApplicationCommands.SelectAll });
    }
}
