namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a state handler for WPF controls.
    /// </summary>
    public interface IWpfStateHandler
    {
        /// <summary>
        /// Updates the state of the control.
        /// </summary>
        /// <param name="pressed">Indicates whether the control is pressed.</param>
        void UpdateState(bool pressed = false);

        /// <summary>
        /// Gets or sets a value indicating whether the control is selected.
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the control is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets a value indicating whether the control is pressed.
        /// </summary>
        bool IsPressed { get; }
    }
}
