namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a control that supports selection.
    /// </summary>
    public interface ICeSelectableControl
    {
        /// <summary>
        /// Gets a value indicating whether the control is currently selected.
        /// </summary>
        bool IsSelected { get; }
    }
}
