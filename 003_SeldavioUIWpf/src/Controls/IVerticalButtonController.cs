using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents an control for a vertical button.
    /// </summary>
    public interface IVerticalButtonController
    {
        /// <summary>
        /// Gets the style of the vertical button.
        /// </summary>
        ICeElementStyle Style { get; }

        /// <summary>
        /// Gets the text displayed on the vertical button.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Gets the icon displayed on the vertical button.
        /// </summary>
        IIcon Icon { get; }

        /// <summary>
        /// Performs the action when the vertical button is clicked.
        /// </summary>
        void Click();
    }
}
