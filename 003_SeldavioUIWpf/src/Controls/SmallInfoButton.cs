/*
 * Builds a small circular button showing a question mark, sized from a style's font. The diameter
 * is 1.3 times the font size, so a size of 12 gives a 15.6 circle with corner radius 7.8.
 */
using Seldavio.UI.Wpf.Themes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Controls;

public sealed class SmallInfoButton : Border
{
    private static Brush borderBrush = new SolidColorBrush(Color.FromArgb(255, 51, 51, 51));

    public SmallInfoButton(ICeElementStyle style)
    {
        ICeFont font = style.Font;

        double diameter = font.Size * 1.3;
        this.CornerRadius = new CornerRadius(diameter / 2);
        this.BorderBrush = borderBrush;
        this.SetExactSize(diameter, diameter);
        this.VerticalAlignment = VerticalAlignment.Center;
        this.HorizontalAlignment = HorizontalAlignment.Center;

        // The text colour copies this.BorderBrush, so it depends on that brush being set above.
        // Clone gives the text its own brush instead of sharing the static one.
        TextBlock name = new TextBlock()
        {
            Text = "?",
            FontFamily = font.Family,
            FontSize = font.Size * 0.9,
            FontStyle = font.Style,
            FontWeight = font.Weight,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center,
            Foreground = BorderBrush.Clone()
        };

        this.BorderThickness = new Thickness(2);
        this.Child = name;
    }
}
