namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents the style of a UI element.
    /// </summary>
    public interface ICeElementStyle
    {
        /// <summary>
        /// Gets the font style of the UI element.
        /// </summary>
        ICeFont Font { get; }

        /// <summary>
        /// Gets the color map of the UI element.
        /// </summary>
        ICeColorMap ColorMap { get; }

        /// <summary>
        /// Gets the layout of the UI element.
        /// </summary>
        ICeLayout Layout { get; }

        /// <summary>
        /// Gets the maximum width of the UI element.
        /// </summary>
        double? MaxWidth { get; }

        /// <summary>
        /// Gets the minimum width of the UI element.
        /// </summary>
        double? MinWidth { get; }

        /// <summary>
        /// Gets the minimum height of the UI element.
        /// </summary>
        double? MinHeight { get; }

        /// <summary>
        /// Gets the maximum height of the UI element.
        /// </summary>
        double? MaxHeight { get; }
    }
}
