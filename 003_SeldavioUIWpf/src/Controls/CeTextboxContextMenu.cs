/*
 * Context menu for text boxes with two items bound to the standard Paste and Copy commands.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using System.Windows.Controls;
using System.Windows.Input;

namespace Seldavio.UI.Wpf.Controls
{
    public class CeTextboxContextMenu : ContextMenu
    {
        public CeTextboxContextMenu(ITranslator translator)
        {
            // Headers are translated once, when the menu is built, so they do not follow a later
            // language change.
            Items.Add(new MenuItem { Header = UITranslatorExtensions.Translate(translator, "Klistra in¤"), Command = ApplicationCommands.Paste });
            Items.Add(new MenuItem { Header = UITranslatorExtensions.Translate(translator, "Kopiera¤"), Command = ApplicationCommands.Copy });
        }
    }
}
