using System.Linq;
using Seldavio.Globalization;
using Seldavio.Services.Printing;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using System.Windows.Media.Imaging;

namespace Seldavio.Printing.Four.Settings;

/// <summary>
/// Represents a UI element for printing paper size.
/// </summary>
public sealed class PaperSizeCombo : CeComboBox {

	/// <summary>
	/// Also the fallback selection when the initial size matches no entry.
	/// </summary>
	private const string A4 = "A4";
	/// <summary>
	/// Keys must stay unique, because the selected key maps back to its size by first match.
	/// </summary>
	private static readonly PaperSizeItem[] SIZES = [
		new(A4, A4, PrintSize.A4),
		new("A3", "A3", PrintSize.A3),
		new("US Letter", "US Letter", PrintSize.USLetter)
	];

	private sealed record PaperSizeItem(string Key, string Text, PrintSize Size) : IComboItem {
		public BitmapSource? Icon => null;
		/// <summary>
		/// Every size is always selectable.
		/// </summary>
		bool IComboItem.IsDisabled => false;
	}

	/// <summary>
	/// Constructs a new instance.
	/// </summary>
	/// <param name="initialSize">The initial size setting.</param>
	public PaperSizeCombo(PrintSize initialSize) : base(SIZES, false, SIZES.FirstOrDefault(x => PrintSizeComparer.Instance.Equals(initialSize, x.Size))?.Key ?? A4, _ => { }) { }

	/// <summary>
	/// Returns the selected <see cref="PrintSize"/>.
	/// </summary>
	public PrintSize? GetSize() => SIZES.FirstOrDefault(x => x.Key == SelectedKey)?.Size;
	
}
