/*
 * Names the palette colors that IColorPalette.GetColor turns into actual colors.
 */
namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents the color palette enumeration.
    /// </summary>
    public enum ColorPaletteEnum
    {
        //Primary Colors
        RED,
        BLUE,
        CYAN,
        GRAY,

        //Secondary colors
        ACCENT_1,
        ACCENT_2,
        ACCENT_3,

        /// <summary>
        /// No member has an explicit value, so each member's value is its position. RED is 0,
        /// ACCENT_1 is 4 and GRAY_SCALE_000 is 7. Inserting a member shifts every value after it.
        /// </summary>
        GRAY_SCALE_000,

        GRAY_SCALE_038,
        GRAY_SCALE_064,
        GRAY_SCALE_089,
        GRAY_SCALE_115,
        GRAY_SCALE_140,
        GRAY_SCALE_166,
        GRAY_SCALE_191,
        GRAY_SCALE_217,
        GRAY_SCALE_242,
        GRAY_SCALE_229,
        GRAY_SCALE_248,
        GRAY_SCALE_255,

        GREEN_A_BIT_DARKER,
        CYAN_LIGHT,
        CYAN_A_BIT_DARKER,
        BLUE_A_BIT_DARKER,
        BLUE_A_BIT_LIGHTER
}
}
