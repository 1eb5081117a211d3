/*
 * Supplies a placeholder icon. Its bitmap is a fully transparent square of the requested size at
 * 192 DPI, and the color argument is ignored.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Represents an EmptyIcon.
    /// </summary>
    public sealed class EmptyIcon : IIcon
    {
        /// <summary>
        /// Shared single instance; the private constructor stops others being created.
        /// </summary>
        public static readonly EmptyIcon Instance = new();
        
        private EmptyIcon() { }

        /// <inheritdoc cref="IIcon.GetBitmap"/>
        public BitmapSource GetBitmap(int size, Color? color) => 
            new WriteableBitmap(size, size, 192, 192, PixelFormats.Bgra32, null);
    }
}
