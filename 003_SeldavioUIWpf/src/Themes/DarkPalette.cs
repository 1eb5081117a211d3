/*
 * Supplies a fixed dark-theme color for each ColorPaletteEnum key through IColorPalette, from one
 * static table built once and shared by all instances. Grayscale keys run from white at 000 to
 * black at 255, which is the reverse of SeldavioColorPalette. Several keys reuse
 * SeldavioColorPalette colors under other names; for example, CYAN takes its BLUE.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes;

public sealed class DarkPalette : IColorPalette
{
	/// <summary>
	/// Entries that read SeldavioColorPalette fields cause that type's static fields to be
	/// initialized before this table is filled.
	/// </summary>
	private static readonly Dictionary<ColorPaletteEnum, Color> colors = new()
	{
		{ ColorPaletteEnum.RED, Color.FromArgb(255, 253, 40, 52) },
		{ ColorPaletteEnum.BLUE, Color.FromArgb(255, 240, 240, 240) },
		{ ColorPaletteEnum.CYAN, SeldavioColorPalette.BLUE },
		{ ColorPaletteEnum.GRAY, Color.FromArgb(255, 130, 130, 130) },
		{ ColorPaletteEnum.ACCENT_1, SeldavioColorPalette.ACCENT_1 },
		{ ColorPaletteEnum.ACCENT_2, SeldavioColorPalette.ACCENT_2 },
		{ ColorPaletteEnum.ACCENT_3, SeldavioColorPalette.ACCENT_3 },
		{ ColorPaletteEnum.GRAY_SCALE_000, Color.FromArgb(255, 255, 255, 255) },
		{ ColorPaletteEnum.GRAY_SCALE_038, Color.FromArgb(255, 206, 206, 206) },
		{ ColorPaletteEnum.GRAY_SCALE_064, Color.FromArgb(255, 188, 188, 188) },
		{ ColorPaletteEnum.GRAY_SCALE_089, Color.FromArgb(255, 160, 160, 160) },
		{ ColorPaletteEnum.GRAY_SCALE_115, Color.FromArgb(255, 135, 135, 135) },
		{ ColorPaletteEnum.GRAY_SCALE_140, Color.FromArgb(255, 110, 110, 110) },
		{ ColorPaletteEnum.GRAY_SCALE_166, Color.FromArgb(255, 90, 90, 90) },
		{ ColorPaletteEnum.GRAY_SCALE_191, Color.FromArgb(255, 64, 64, 64) },
		{ ColorPaletteEnum.GRAY_SCALE_217, Color.FromArgb(255, 40, 40, 40) },
		{ ColorPaletteEnum.GRAY_SCALE_242, Color.FromArgb(255, 17, 17, 17) },
		{ ColorPaletteEnum.GRAY_SCALE_229, Color.FromArgb(255, 30, 30, 30) },
		{ ColorPaletteEnum.GRAY_SCALE_248, Color.FromArgb(255, 15, 15, 15) },
		{ ColorPaletteEnum.GRAY_SCALE_255, Color.FromArgb(255, 0, 0, 0) },
		{ ColorPaletteEnum.GREEN_A_BIT_DARKER, SeldavioColorPalette.GREEN_A_BIT_DARKER },
		{ ColorPaletteEnum.CYAN_LIGHT, SeldavioColorPalette.BLUE_A_BIT_DARKER },
		{ ColorPaletteEnum.CYAN_A_BIT_DARKER, SeldavioColorPalette.BLUE_A_BIT_LIGHTER },
		{ ColorPaletteEnum.BLUE_A_BIT_DARKER, Color.FromArgb(255, 250, 250, 250) },
		{ ColorPaletteEnum.BLUE_A_BIT_LIGHTER, Color.FromArgb(255, 230, 230, 230) }
	};

	/// <summary>
	/// Explicit implementation, reachable only through an IColorPalette reference; a key absent
	/// from the table throws KeyNotFoundException.
	/// </summary>
	Color IColorPalette.GetColor(ColorPaletteEnum palette)
	{
		return colors[palette];
	}
}
