/*
 * An icon that can be drawn as a WPF bitmap at a requested size.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Represents an icon
    /// </summary>
    [Simplify("I praktiken används bara de ikoner som är inbakade i seldavio3\\\\Seldavio.UI.Wpf\\\\Resources\\\\Icons.\r\n                " +
        "strukturen kom till för att man skulle kunna ha användar-definierade ikoner och ett UI som dynamiskt\r\n                " +
        "kan få ikoner från backend. Men nu finns det bara en IIconProvider och om det inte ska bli\r\n                " +
        "några fler kan vi referera till ikoner via IconEnum överallt istället. Blir mindre kod så\r\n                " +
        "och den som blir kvar är enklare att läsa")]
    public interface IIcon
    {
        /// <summary>
        /// Color is optional and defaults to null, in which case no color is passed. What size and
        /// color do to the bitmap is up to the implementation.
        /// </summary>
        BitmapSource GetBitmap(int size, Color? color = null);
    }
}
