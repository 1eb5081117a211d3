using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents a color palette for WPF theming.
    /// </summary>
    public interface IColorPalette
    {
        /// <summary>
        /// Gets the color associated with the specified color palette enum.
        /// </summary>
        /// <param name="palette">The color palette enum.</param>
        /// <returns>The color associated with the specified color palette enum.</returns>
        Color GetColor(ColorPaletteEnum palette);
    }
}
