/*
 * Holds a background and a foreground color and swaps them, for a single pair or for all six state
 * pairs of a CeColorMap.
 */
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes;

public record struct ColorPair(Color Background, Color Foreground)
{
	public static readonly ColorPair Empty = new(Colors.Black, Colors.White);
}

public static class ColorMapExtensions
{
	public static ColorPair Invert(this ColorPair colorPair)
	{
		return new(colorPair.Foreground, colorPair.Background);
	}

	public static CeColorMap Invert(this CeColorMap colorMap)
	{
		// The inverted pairs are passed by position, so this order must match the constructor's.
		return new(colorMap.Default.Invert(), colorMap.Hot.Invert(), colorMap.Disabled.Invert(),
			colorMap.Selected.Invert(), colorMap.Clicked.Invert(), colorMap.HotAndSelected.Invert());
	}
}
