/*
 * Wraps any IColorPalette and adjusts each color it hands out. It can be passed wherever an
 * IColorPalette is expected, such as DefaultVisualTheme's constructor.
 */
namespace Seldavio.UI.Wpf.Themes
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    using Seldavio.Toolbox.Collections;


    /// <summary> Raises contrast: light grays get lighter, dark grays darker and blue darker. </summary>
    public sealed class HighContrastPalette : IColorPalette
    {
        private IColorPalette inner;
        private readonly Dictionary<ColorPaletteEnum, Color> colors;

        public HighContrastPalette(IColorPalette inner)
        {
            this.inner = inner;
            this.colors = new Dictionary<ColorPaletteEnum, Color>();
        }

        #region IColorPalette implementation

        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an
        /// IColorPalette reference.
        /// </summary>
        Color IColorPalette.GetColor(ColorPaletteEnum palette)
        {
            return this.colors.GetOrAdd(
                palette,
                () =>
                {
                    var color = this.inner.GetColor(palette);

                    // Only neutral grays, with equal R, G and B, are rescaled; grays from 100 to
                    // 160 inclusive pass through unchanged.
                    if ((color.R == color.G) && (color.G == color.B))
                    {
                        // For example, 242 becomes 127 + 121 = 248 and 255 becomes 254, while 64
                        // halves to 32 in the branch below. Alpha is kept.
                        if (color.R > 160)
                        {
                            // Light colors: make them brighter.
                            byte bright = (byte)Math.Min(127 + color.R / 2, 255);
                            return Color.FromArgb(color.A, bright, bright, bright);
                        }
                        else if (color.R < 100)
                        {
                            // Dark grays/blacks: make them darker
                            return Color.FromArgb(
                                color.A,
                                (byte)(color.R / 2),
                                (byte)(color.G / 2),
                                (byte)(color.B / 2));
                        }
                    }
                    else if (color == SeldavioColorPalette.BLUE)
                    {
                        // The whole Color is compared, alpha included. Any other non-gray color is
                        // returned as it came.
                        return SeldavioColorPalette.BLUE_A_BIT_DARKER;
                    }

                    return color;
                });
        }
        #endregion
    }
}
