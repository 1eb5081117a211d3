/*
 * A combo box listing three paper sizes keyed by string. It preselects the entry whose size
 * matches the initial one and falls back to A4, and it maps the selected key back to a PrintSize.
 */
using Seldavio.Services.Printing;
using Seldavio.UI.Wpf.Controls;
using System;
using System.Linq;

namespace Seldavio.Printing.Four.Settings;

public sealed class PaperOrientationCombo : CeComboBox
{
    private const string A4 = "A4";
    private static readonly PaperSizeItem[] SIZES = [
        new("A4", "A4", PrintSize.A4),
        new("A3", "A3", PrintSize.A3),
        new("US Letter", "US Letter", PrintSize.USLetter)
    ];
    /// <summary>
    /// An initial size equal to A3 selects "A3", and an unmatched size selects "A4"; the change
    /// callback does nothing.
    /// </summary>
    public PaperOrientationCombo(PrintSize initialSize) : base(SIZES, false, (SIZES.FirstOrDefault(x => PrintSizeComparer.Instance.Equals(initialSize, x.Size)))?.Key ?? A4, notused => { })
    {
    }
    /// <summary>
    /// Yields null when SelectedKey matches none of the three keys.
    /// </summary>
    public PrintSize? GetSize() => SIZES.FirstOrDefault(x => x.Key == SelectedKey)?.Size;

    private sealed record PaperSizeItem(string Key, string Text, PrintSize Size) : IComboItem
    {
        /// <summary>
        /// Entries have no icon and are never disabled.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource? Icon => null;

        bool IComboItem.IsDisabled => false;
    }
}
