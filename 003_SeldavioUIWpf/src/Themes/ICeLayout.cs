using System.Windows;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents the layout properties for UI elements in the WPF theme.
    /// </summary>
    public interface ICeLayout
    {
        /// <summary>
        /// Gets the corner radius of the UI element.
        /// </summary>
        double CornerRadius { get; }

        /// <summary>
        /// Gets the margin of the UI element.
        /// </summary>
        Thickness Margin { get; }

        /// <summary>
        /// Gets the border thickness of the UI element.
        /// </summary>
        double BorderThickness { get; }

        /// <summary>
        /// Gets the border brush of the UI element.
        /// </summary>
        Brush BorderBrush { get; }
    }
}
