using Seldavio.UI.Wpf.Themes;
using System.Windows;
using System.Windows.Input;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a controller for a CeLinkTextBlock control.
    /// </summary>
    public interface ICeLinkTextBlockController
    {
        /// <summary>
        /// Names the theme style key for the link text; an ICeVisualTheme turns it into font,
        /// colors and layout through GetStyle.
        /// </summary>
        CeVisualElement VisualElement { get; }

        /// <summary>
        /// Gets the text for the CeLinkTextBlock control.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the tooltip for the CeLinkTextBlock control.
        /// </summary>
        string ToolTip { get; }

        /// <summary>
        /// Handles the link click event.
        /// </summary>
        /// <param name="source">The source of the event.</param>
        /// <param name="button">The mouse button that was clicked.</param>
        /// <param name="args">The routed event args.</param>
        void LinkClick(
            FrameworkElement source,
            MouseButton button,
            RoutedEventArgs args);
    }
}
