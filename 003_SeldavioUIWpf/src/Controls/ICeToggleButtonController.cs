using Seldavio.Globalization;
using Seldavio.Toolbox;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a controller for a CeToggleButton control.
    /// </summary>
    public interface ICeToggleButtonController
    {
        /// <summary>
        /// Gets the tooltip for the CeToggleButton control.
        /// </summary>
        TString ToolTip { get; }

        /// <summary>
        /// Gets the translator for the CeToggleButton control.
        /// </summary>
        ITranslator Translator { get; }

        /// <summary>
        /// Handles the state change callback for the CeToggleButton control.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="isChecked">Indicates whether the button is checked.</param>
        void StateChangeCallback(FrameworkElement sender, bool isChecked);
    }
}
