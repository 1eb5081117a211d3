/*
 * Helpers that move theme values (fonts, colours, size limits, margins and borders) onto WPF
 * elements, plus small conversions for colours and thickness. The style setters share
 * SetMaxMinSize, so each of them also overwrites the element's margin with the layout margin.
 * SetStyle hooks the selection change of a tab control so that its tabs are restyled each time the
 * selection moves, going through SetTabStyle for each tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.UI.Wpf.Themes
{
    public static class StylistExtensions
    {
        public static Brush ToBrush(this Color color) => new SolidColorBrush(color);

        /// <summary>
        /// Each channel, alpha included, is mixed linearly: with pos 0.25, red 200 blended with red
        /// 100 gives 200×0.75 + 100×0.25 = 175. Results are clamped to 0–255, so pos values outside
        /// 0–1 saturate; pos 2 gives 200×(−1) + 100×2 = 0. The cast to byte truncates any fraction.
        /// </summary>
        public static Color BlendWith(this Color color, Color blendWith, double pos)
        {
            byte blend(byte byte1, byte byte2)
            {
                return (byte) Math.Max(0, Math.Min(255, (byte1 * (1 - pos)) + (byte2 * pos)));
            }

            return Color.FromArgb(blend(color.A, blendWith.A),
                blend(color.R, blendWith.R),
                blend(color.G, blendWith.G),
                blend(color.B, blendWith.B));

        }

        /// <summary>
        /// Thickness is a struct, so each helper returns a new value with one side replaced and
        /// leaves the others as they were.
        /// </summary>
        public static Thickness SetLeft(this Thickness thickness, double value) => new Thickness(value, thickness.Top, thickness.Right, thickness.Bottom);
        public static Thickness SetRight(this Thickness thickness, double value) => new Thickness(thickness.Left, thickness.Top, value, thickness.Bottom);
        public static Thickness SetTop(this Thickness thickness, double value) => new Thickness(thickness.Left, value, thickness.Right, thickness.Bottom);
        public static Thickness SetBottom(this Thickness thickness, double value) => new Thickness(thickness.Left, thickness.Top, thickness.Right, value);

        /// <summary>
        /// Only family, size, style and weight are copied; the font's Stretch is not applied.
        /// </summary>
        public static void Apply(this ICeFont font, Control element)
        {
            element.FontFamily = font.Family;
            element.FontSize = font.Size;
            element.FontStyle = font.Style;
            element.FontWeight = font.Weight;
        }

        public static void Apply(this ICeFont font, IEnumerable<Control> elements)
        {
            foreach (var element in elements)
            {
                font.Apply(element);
            }
        }

        /// <summary>
        /// Besides the font, the element gets the style's size limits and margin, and the
        /// foreground of the default state, whatever its current state.
        /// </summary>
        public static T SetFontAndForegroundToControl<T>(this T control, ICeElementStyle elementStyle) where T : Control
        {
            SetMaxMinSize(control, elementStyle);

            control.FontFamily = elementStyle.Font.Family;
            control.FontSize = elementStyle.Font.Size;
            control.FontWeight = elementStyle.Font.Weight;
            control.FontStyle = elementStyle.Font.Style;
            control.Foreground = elementStyle.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush();

            return control;
        }

        /// <summary>
        /// The handler is added on every call, so calling this twice on one control restyles its
        /// tabs twice per selection change. Tabs added later are styled only at the next selection
        /// change.
        /// </summary>
        public static TabControl SetStyle(this TabControl control, ICeElementStyle elementStyle)
        {
            control.SelectionChanged += (s, e) => UpdateStyle();
            UpdateStyle();

            void UpdateStyle()
            {
                foreach (var item in control.Items.OfType<TabItem>())
                {
                    item.SetTabStyle(elementStyle);
                }
            }

            return control;
        }

        /// <summary>
        /// Headers that are CeTabHeader only refresh their own state; TextBlock headers are styled
        /// from the given style; headers of any other type are left as they are.
        /// </summary>
        static TabItem SetTabStyle(this TabItem tabItem, ICeElementStyle elementStyle)
        {
            if (tabItem.Header is CeTabHeader header)
            {
                header.UpdateState();
            }

            if (tabItem.Header is TextBlock element)
            {
                element.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                element.SetFontAndForeground(elementStyle);
                // SetFontAndForeground has just set Margin to the layout margin through
                // SetMaxMinSize, so this reset must come after it; the layout margin is used as
                // padding instead, so the coloured background fills it.
                element.Margin = default;
                element.Padding = elementStyle.Layout.Margin;

                // The default colours set a few lines above are overwritten by the colours for the
                // tab's selection state.
                var colorPair = tabItem.IsSelected
                    ? elementStyle.ColorMap.Get(WpfControlState.Selected)
                    : elementStyle.ColorMap.Get(WpfControlState.Default);

                element.Foreground = colorPair.Foreground.ToBrush();
                element.Background = colorPair.Background.ToBrush();
                tabItem.Background = colorPair.Background.ToBrush();
            }

            return tabItem;
        }

        /// <summary>
        /// The same steps as SetFontAndForegroundToControl, needed separately because TextBlock
        /// does not derive from Control.
        /// </summary>
        public static TextBlock SetFontAndForeground(this TextBlock control, ICeElementStyle elementStyle)
        {
            SetMaxMinSize(control, elementStyle);

            control.FontFamily = elementStyle.Font.Family;
            control.FontSize = elementStyle.Font.Size;
            control.FontWeight = elementStyle.Font.Weight;
            control.FontStyle = elementStyle.Font.Style;
            control.Foreground = elementStyle.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush();

            return control;
        }

        /// <summary>
        /// A limit left empty in the style keeps the element's current value, but Margin is always
        /// replaced.
        /// </summary>
        public static void SetMaxMinSize<T>(this T frameworkElement, ICeElementStyle elementStyle) where T : System.Windows.FrameworkElement
        {
            if (elementStyle.MaxWidth.HasValue)
            {
                frameworkElement.MaxWidth = elementStyle.MaxWidth.Value;
            }
            if (elementStyle.MaxHeight.HasValue)
            {
                frameworkElement.MaxHeight = elementStyle.MaxHeight.Value;
            }
            if (elementStyle.MinHeight.HasValue)
            {
                frameworkElement.MinHeight = elementStyle.MinHeight.Value;
            }
            if (elementStyle.MinWidth.HasValue)
            {
                frameworkElement.MinWidth = elementStyle.MinWidth.Value;
            }
            frameworkElement.Margin = elementStyle.Layout.Margin;
        }

        /// <summary>
        /// Nothing is set when the thickness is zero or less, or when the element is not a Control,
        /// such as a TextBlock; otherwise the same thickness is used on all four sides.
        /// </summary>
        static void SetBorder<T>(T frameworkElement, ICeElementStyle elementStyle) where T : System.Windows.FrameworkElement
        {
            if (elementStyle.Layout.BorderThickness > 0)
            {
                if (frameworkElement is Control control)
                {
                    control.BorderThickness = new System.Windows.Thickness(elementStyle.Layout.BorderThickness);
                    control.BorderBrush = elementStyle.Layout.BorderBrush;
                }
            }
        }
    }
}
