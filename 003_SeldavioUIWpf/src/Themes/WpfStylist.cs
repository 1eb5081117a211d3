/*
 * Global access point for the active visual theme. A built-in default theme is created the first
 * time one is read, and SetTheme replaces it.
 */
using System.Windows;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Themes
{
    [RefactorNote("Det finns ett halvfärdigt stöd för scalining (ändra storlek på typsnitt) i runtime i denna.\r\n                För att göra det lite knöligare finns det också kvar ett äldre stöd för samma sak i de implementationer\r\n                vi har kvar från 3.4. Jag vet inte vad som är en bra väg framåt för detta. Enklast är så klart\r\n                att stänga av 3.4-stödet och låta Wpf skala automatiskt med windows-inställningarna")]
    public static class WpfStylist
    {
        /// <summary>
        /// 10 points at 96 units per inch is 10 × 96 / 72 ≈ 13.33 device-independent units.
        /// </summary>
        public const double DEFAULT_FONT_SIZE = 13.333333333333332; /* 10pt */

        static ICeVisualTheme? currentTheme;
        public static ICeVisualTheme VisualTheme
        {
            get
            {
                // The default theme is built once, on first read, only if no theme was set before.
                currentTheme = currentTheme ?? new DefaultVisualTheme(new SeldavioColorPalette());
                return currentTheme;
            }
        }

        public static void SetTheme(ICeVisualTheme visualTheme)
        {
            // Only the stored field changes; styles read through VisualTheme afterwards come from
            // the new theme.
            if (!InstanceComparer<ICeVisualTheme>.Instance.Equals(currentTheme, visualTheme))
            {
                currentTheme = visualTheme;
            }
        }
    }
}
