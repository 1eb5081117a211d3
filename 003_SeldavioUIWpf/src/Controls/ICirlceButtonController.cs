using Seldavio.UI.Wpf.Themes;
using System.Windows.Input;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a controller for a circle button.
    /// </summary>
    public interface ICirlceButtonController
    {
        /// <summary>
        /// Gets the symbol displayed on the button.
        /// </summary>
        char Symbol { get; }

        /// <summary>
        /// Gets the style of the button.
        /// </summary>
        ICeElementStyle Style { get; }

        /// <summary>
        /// Performs the action when the button is clicked.
        /// </summary>
        /// <param name="args">The mouse button event args.</param>
        void Click(MouseButtonEventArgs args);

        /// <summary>
        /// Gets the tooltip of the button.
        /// </summary>
        string GetToolTip();
    }
}
