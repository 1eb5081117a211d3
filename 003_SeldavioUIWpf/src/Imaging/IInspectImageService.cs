using System.Windows.Media.Imaging;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Represents a service for inspecting images.
    /// </summary>
    public interface IInspectImageService
    {
        /// <summary>
        /// Presents the given bitmap for the user to inspect.
        /// </summary>
        void Show(BitmapSource bitmap);
    }
}
