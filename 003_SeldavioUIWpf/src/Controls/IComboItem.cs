/*
 * Describes one combo box entry: a key, display text, an icon and a disabled flag.
 */
using Seldavio.Toolbox.WorkInProgress;
using System.Windows.Media.Imaging;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents an item in a combo box.
    /// </summary>
    public interface IComboItem
    {
        /// <summary>
        /// Key is a separate string from the displayed Text.
        /// </summary>
        string Key { get; }
        string Text { get; }

        /// <summary>
        /// This flag is inverted: true means the entry is disabled and false means it is enabled.
        /// </summary>
        [RefactorNote("Det är inte helt intuitivt att ha en IsDisabled flagga då IsEnabled är mer standard.\r\n                        " +
            "Men, båda är behäftade med problemet att det skickas in true resp false som argument i\r\n                        " +
            "konstruktor (och på andra ställen). Jag föreslår att vi byter ut denna mot en\r\n                        " +
            "ComboItemEnabledEnum {Enabled, Disabled} så blir det lättare att läsa där instanser\r\n                        " +
            "av IComboItem skapas")]
        bool IsDisabled { get; }

        BitmapSource Icon { get; }
    }
}
