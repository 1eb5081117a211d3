/*
 * Styles a CeTextBox from a theme element and recolours it as it gains or loses focus or is
 * enabled or disabled. UpdateTheme chooses colours by state. When focused, it swaps the theme
 * border for a 1-pixel one and shifts the margin so the box's outer size stays the same.
 */
using Seldavio.Globalization;
using Seldavio.Toolbox;
using System.Windows.Controls;
using System.Windows;
using Wpf = Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    public class CeTextBoxWithStyle : CeTextBox
    {
        private readonly ICeElementStyle style;

        public CeTextBoxWithStyle(CeVisualElement element, bool multiline)
        {
            style = WpfStylist.VisualTheme.GetStyle(element);
            
            // Multiline allows wrapping and Enter for new lines; single-line mode keeps text on
            // one line.
            TextWrapping = multiline ? TextWrapping.Wrap : TextWrapping.NoWrap;
            AcceptsReturn = multiline;

            this.SetFontAndForegroundToControl(style);
            Padding = new Thickness(5, 6, 5, 4);
            Margin = style.Layout.Margin;

            UpdateTheme(WpfControlState.Default);
            // Enabling or disabling re-applies the Default look, which UpdateTheme turns into
            // Disabled when the box is not enabled.
            IsEnabledChanged += (s, e) => UpdateTheme(WpfControlState.Default);
        }

        void UpdateTheme(WpfControlState state)
        {
            // Disabled overrides whatever state is passed in.
            if (!IsEnabled)
                state = WpfControlState.Disabled;

            var textColor = style.ColorMap.Get(state);

            Background = textColor.Background.ToBrush();            
            Foreground = textColor.Foreground.ToBrush();            

            // The margin grows by the theme border width and shrinks by the 1-pixel focus border.
            // Example: margin 5 and border 2 become margin 6 and border 1 when focused, 7 in total
            // either way. With border 0 the margin drops to 4, so the new 1-pixel border fits in
            // the same space.
            if (state == WpfControlState.Selected || state == WpfControlState.HotAndSelected)
            {
                var selectedBorder = new Thickness(1);//Focus border

                BorderThickness = new Thickness(1);
                var borderWidth = style.Layout.BorderThickness;
                var margin = style.Layout.Margin;
                Margin = new Thickness(
                        margin.Left + borderWidth - selectedBorder.Left,
                        margin.Top + borderWidth - selectedBorder.Top,
                        margin.Right + borderWidth - selectedBorder.Right,
                        margin.Bottom + borderWidth - selectedBorder.Bottom);
            }
            else
            {
                Margin = style.Layout.Margin;
                BorderThickness = new Thickness(style.Layout.BorderThickness);
            }
        }

        /// <summary>
        /// Focus switches to the Selected look, and losing focus switches back to Default.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            UpdateTheme(WpfControlState.Selected);
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            UpdateTheme(WpfControlState.Default);
            base.OnLostFocus(e);
        }

    }    

}
