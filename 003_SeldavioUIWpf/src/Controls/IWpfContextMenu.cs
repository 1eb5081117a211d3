namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a context menu in WPF.
    /// </summary>
    public interface IWpfContextMenu
    {
        /// <summary>
        /// Opens the context menu.
        /// </summary>
        void ForceOpen();

        /// <summary>
        /// Closes the context menu.
        /// </summary>
        void ForceClose();
    }
}
