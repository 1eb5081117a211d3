/*
 * Defines the light color set as public static colors, some blended from base colors and three
 * parsed from hex codes, and serves them by ColorPaletteEnum key through IColorPalette.
 * DarkPalette reads several of these fields directly. Grayscale names give the channel value, so
 * GRAY_SCALE_000 is black and GRAY_SCALE_255 is white.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes;

public sealed class SeldavioColorPalette : IColorPalette
{
	public static readonly Color RED = Color.FromArgb(255, 253, 40, 52);
	public static readonly Color BLUE = Color.FromArgb(255, 38, 77, 96);
	public static readonly Color CYAN = Color.FromArgb(255, 203, 230, 227);
	public static readonly Color GRAY = Color.FromArgb(255, 64, 64, 64);

	/// <summary>
	/// Static initializers run in textual order, so the base colors must stay declared above these
	/// blends; otherwise the blends would start from default, transparent black values.
	/// </summary>
	public static readonly Color CYAN_LIGHT = CYAN.BlendWith(Colors.White, 0.66);
	public static readonly Color CYAN_A_BIT_DARKER = CYAN.BlendWith(Colors.Black, 0.05);
	public static readonly Color BLUE_A_BIT_DARKER = BLUE.BlendWith(Colors.Black, 0.10);
	public static readonly Color BLUE_A_BIT_LIGHTER = BLUE.BlendWith(Colors.White, 0.10);

	/// <summary>
	/// Each hex code is read as RRGGBB with full alpha; for example, 06798b gives red 6, green 121
	/// and blue 139.
	/// </summary>
	public static readonly Color ACCENT_1 = Parse("06798b");
	public static readonly Color ACCENT_2 = Parse("5b9dbe");
	public static readonly Color ACCENT_3 = Parse("86c5bd");

	public static readonly Color GRAY_SCALE_000 = Color.FromArgb(255, 0, 0, 0);
	public static readonly Color GRAY_SCALE_038 = Color.FromArgb(255, 38, 38, 38);
	public static readonly Color GRAY_SCALE_064 = Color.FromArgb(255, 64, 64, 64);
	public static readonly Color GRAY_SCALE_089 = Color.FromArgb(255, 89, 89, 89);
	public static readonly Color GRAY_SCALE_115 = Color.FromArgb(255, 115, 115, 115);
	public static readonly Color GRAY_SCALE_140 = Color.FromArgb(255, 140, 140, 140);
	public static readonly Color GRAY_SCALE_166 = Color.FromArgb(255, 166, 166, 166);
	public static readonly Color GRAY_SCALE_191 = Color.FromArgb(255, 191, 191, 191);
	public static readonly Color GRAY_SCALE_217 = Color.FromArgb(255, 217, 217, 217);
	public static readonly Color GRAY_SCALE_242 = Color.FromArgb(255, 242, 242, 242);
	public static readonly Color GRAY_SCALE_229 = Color.FromArgb(255, 229, 229, 229);
	public static readonly Color GRAY_SCALE_248 = Color.FromArgb(248, 248, 248, 248);
	public static readonly Color GRAY_SCALE_255 = Color.FromArgb(255, 255, 255, 255);
	public static readonly Color GREEN_A_BIT_DARKER = Color.FromArgb(255, 22, 117, 32);

	/// <summary>
	/// Built after all the fields above for the same ordering reason; if it were declared earlier,
	/// it would store default colors instead of these values.
	/// </summary>
	private static readonly Dictionary<ColorPaletteEnum, Color> colors = new()
	{
		{ ColorPaletteEnum.RED, RED },
		{ ColorPaletteEnum.BLUE, BLUE },
		{ ColorPaletteEnum.CYAN, CYAN },
		{ ColorPaletteEnum.GRAY, GRAY },
		{ ColorPaletteEnum.ACCENT_1, ACCENT_1 },
		{ ColorPaletteEnum.ACCENT_2, ACCENT_2 },
		{ ColorPaletteEnum.ACCENT_3, ACCENT_3 },
		{ ColorPaletteEnum.GRAY_SCALE_000, GRAY_SCALE_000 },
		{ ColorPaletteEnum.GRAY_SCALE_038, GRAY_SCALE_038 },
		{ ColorPaletteEnum.GRAY_SCALE_064, GRAY_SCALE_064 },
		{ ColorPaletteEnum.GRAY_SCALE_089, GRAY_SCALE_089 },
		{ ColorPaletteEnum.GRAY_SCALE_115, GRAY_SCALE_115 },
		{ ColorPaletteEnum.GRAY_SCALE_140, GRAY_SCALE_140 },
		{ ColorPaletteEnum.GRAY_SCALE_166, GRAY_SCALE_166 },
		{ ColorPaletteEnum.GRAY_SCALE_191, GRAY_SCALE_191 },
		{ ColorPaletteEnum.GRAY_SCALE_217, GRAY_SCALE_217 },
		{ ColorPaletteEnum.GRAY_SCALE_242, GRAY_SCALE_242 },
		{ ColorPaletteEnum.GRAY_SCALE_229, GRAY_SCALE_229 },
		{ ColorPaletteEnum.GRAY_SCALE_248, GRAY_SCALE_248 },
		{ ColorPaletteEnum.GRAY_SCALE_255, GRAY_SCALE_255 },
		{ ColorPaletteEnum.GREEN_A_BIT_DARKER, GREEN_A_BIT_DARKER },
		{ ColorPaletteEnum.CYAN_LIGHT, CYAN_LIGHT },
		{ ColorPaletteEnum.CYAN_A_BIT_DARKER, CYAN_A_BIT_DARKER },
		{ ColorPaletteEnum.BLUE_A_BIT_DARKER, BLUE_A_BIT_DARKER },
		{ ColorPaletteEnum.BLUE_A_BIT_LIGHTER, BLUE_A_BIT_LIGHTER }
	};

	/// <summary>
	/// Takes the first six characters as three two-digit hex bytes. A shorter string makes
	/// Substring throw, and non-hex digits make byte.Parse throw a FormatException.
	/// </summary>
	private static Color Parse(string colorCode)
	{
		byte toByte(int start)
		{
			return byte.Parse(colorCode.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
		}

		return Color.FromArgb(255, toByte(0), toByte(2), toByte(4));
	}

	/// <summary>
	/// Explicit implementation used through IColorPalette; a value missing from the table throws
	/// KeyNotFoundException rather than returning a fallback color.
	/// </summary>
	Color IColorPalette.GetColor(ColorPaletteEnum palette)
	{
		return colors[palette];
	}
}
