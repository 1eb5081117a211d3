/*
 * An immutable font description whose stretch is Expanded no matter what it was built with.
 */
using System.Windows;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Themes
{
    public sealed record CeFont(FontFamily Family, double Size, FontWeight Weight, FontStyle Style) : ICeFont
    {
        public FontStretch Stretch => FontStretches.Expanded;
    }
}
