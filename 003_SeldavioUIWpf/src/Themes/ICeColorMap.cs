namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents a color map used for UI elements.
    /// </summary>
    public interface ICeColorMap
    {
        /// <summary>
        /// Gets the color pair for the specified control state.
        /// </summary>
        /// <param name="state">The control state.</param>
        /// <returns>The color pair for the specified control state.</returns>
        ColorPair Get(WpfControlState state);
    }
}
