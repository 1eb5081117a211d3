/*
 * Handles image inspection by wrapping the bitmap in an ImageWithChessBoardBackground and showing
 * it in the shared zoom window.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using System.Windows.Media.Imaging;

namespace Seldavio
{
    [Seldavio.Toolbox.IOC.AutoRegister]
    public sealed class ImageZoomWindowInspectImageService : Seldavio.UI.Wpf.Imaging.IInspectImageService
    {
        void Seldavio.UI.Wpf.Imaging.IInspectImageService.Show(BitmapSource bitmap)
        {
            ImageZoomWindow.Show(new ImageWithChessBoardBackground { Source = bitmap });
        }
    }
}
