/*
 * An immutable set of corner, margin and border values for a themed element.
 */
using System.Windows;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{
    public sealed record CeLayout(double CornerRadius, Thickness Margin, double BorderThickness, Brush BorderBrush) : ICeLayout;
}
