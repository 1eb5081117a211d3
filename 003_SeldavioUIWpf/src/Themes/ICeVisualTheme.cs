using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{

    /// <summary>
    /// Model is design wise debatable (for optimizing: see handling of ICeFont).
    /// but suits two but muliyiple needs.
    /// * Globally the only one thing required is a change of theme
    ///   this is the main purpose. Hence we can start with just one instance
    ///   of CeTheme. If the controls (only) fetch the instances they need
    ///   at initialization time, it is a crude but working solution.
    ///   Next step is to have a CeThemeService that has a way to broadcast
    ///   change-theme-events to all its (WPF-)subscribers
    /// * This package is intended to be a template-model, so that at a later
    ///   stage users might benefit from it.
    /// </summary>
    public interface ICeVisualTheme
    {
        /// <summary>
        /// Palette colors are looked up by ColorPaletteEnum.
        /// </summary>
        IColorPalette ColorPalette { get; }
        FontFamily DefaultFontFamily { get; }
        /// <summary>
        /// Maps one CeVisualElement to its font, color map, layout and size limits.
        /// </summary>
        ICeElementStyle GetStyle(CeVisualElement element);
    }
}
