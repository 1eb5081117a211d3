using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// This should be the standard button.
    /// </summary>
    /// <remarks>
    /// 22-08-26, note above is outdated. Wpf has alot of properties impossible to override if inheriting from wpf.button.
    /// It is a good idea to not use Wpf.Button and instead built functionality from WPF primitives. The standardization into
    /// one button is good in that regard.
    /// </remarks>
    public sealed class SmallButton : ContentControl
    {       
        private readonly StackPanel stackPanel;
        private readonly Border border;
        private readonly WpfProxyStateHandler wpfStateHandler;
        private readonly Image imageControl;
        private readonly TextBlock caption;

        private bool enabled = true;

        public event RoutedEventHandler Click;

        public SmallButton(IIcon icon, TString text, IUITranslator translator,
            TString toolTip, CeVisualElement elementStyle = CeVisualElement.SmallButton)
        {
            ICeElementStyle style = WpfStylist.VisualTheme.GetStyle(elementStyle);

            border = new Border
            {
                CornerRadius = new(style.Layout.CornerRadius),
                Margin = style.Layout.Margin,
                BorderThickness = new(style.Layout.BorderThickness),
                Cursor = System.Windows.Input.Cursors.Hand,             
            };
            // A tooltip is only attached when one is given.
            if (!toolTip.IsNullOrEmpty())
            {
                border.SetToolTip(toolTip.Translate(translator));
            }

            // If a element has a Border or is a Panel, then it will by default capture the mouse. 
            // This event will be handled preventing event propagation but not
            // not preventing event from being raised.
            // meaning a WpfStateHandler that hookson the OnMouseDown event on a Panel etc
            // will not be able to capture the event if this method of preventing the OnMouseDown
            // to be captured is used.
            MouseDown += (s, e) => e.Handled = true;

            // The uneven margin leaves less space on the right, between the icon and the caption.
            imageControl = new Image 
            { 
                Stretch = Stretch.Uniform,
                Margin = new(4, 4, 1, 4)
            };


            ICeElementStyle buttonCaptionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.SmallButtonCaption);

            caption = new TextBlock().SetFontAndForeground(buttonCaptionStyle);
            caption.HorizontalAlignment = HorizontalAlignment.Center;
            caption.VerticalAlignment = VerticalAlignment.Center;
            // A Transparent background makes the caption hit-testable across its whole area.
            caption.Background = Brushes.Transparent;            
            caption.Text = text.Translate(translator);
            
            stackPanel = new StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
            };

            stackPanel.Children.Add(imageControl);
            stackPanel.Children.Add(caption);

            border.Child = stackPanel;
            // Size limits come from the same style as the border's layout values.
            border.SetMaxMinSize(style); 

            Content = border;
  
            wpfStateHandler = new WpfProxyStateHandler(new IWpfStateHandler[]
            {
                new WpfStateHandler(this, style, bp =>
                {
                    border.Background = bp.Background.ToBrush();
                    stackPanel.Background = bp.Background.ToBrush();
                    // The bitmap is rebuilt on each state change so the icon takes the state's
                    // foreground colour. Its size is the style's MaxWidth, cast and truncated
                    // (12.9 becomes 12), or 12 when unset.
                    imageControl.Source = icon.GetBitmap((int)(style.MaxWidth ?? 12), bp.Foreground);
                }),
                new WpfStateHandler(this, buttonCaptionStyle, bp =>
                {
                    caption.Foreground = bp.Foreground.ToBrush();
                }),
            });
            wpfStateHandler.UpdateState(false);
            // Hover and press states are shared with both state handlers through the proxy.
            new ButtonBehaviour(border, wpfStateHandler, (e) =>
            {
                // Enabled is checked at click time, so a disabled button raises no Click.
                if (enabled) Click?.Invoke(this, e);
            });
        }

        public bool Enabled
        {
            get => enabled;
            set
            {
                // Forwards to the state handler only on an actual change.
                if (value != enabled)
                {
                    enabled = value;
                    wpfStateHandler.Enabled = enabled;
                }
            }
        }

    }
}
