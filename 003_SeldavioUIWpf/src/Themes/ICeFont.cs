using System.Windows;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents a font style for UI elements.
    /// </summary>
    public interface ICeFont
    {
        /// <summary>
        /// Gets the font family.
        /// </summary>
        FontFamily Family { get; }

        /// <summary>
        /// Gets the font size.
        /// </summary>
        double Size { get; }

        /// <summary>
        /// Gets the font weight.
        /// </summary>
        FontWeight Weight { get; }

        /// <summary>
        /// Gets the font style.
        /// </summary>
        FontStyle Style { get; }
    }
}
