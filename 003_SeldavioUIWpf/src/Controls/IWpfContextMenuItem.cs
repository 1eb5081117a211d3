namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents an item in a context menu.
    /// </summary>
    public interface IWpfContextMenuItem
    {
        /// <summary>
        /// Gets a value indicating whether the item is a separator.
        /// </summary>
        bool IsSeparator { get; }
    }
}
