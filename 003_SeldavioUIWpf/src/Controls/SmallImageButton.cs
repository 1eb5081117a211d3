using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// A small button
    /// </summary>
    /// <remarks>
    /// Used for multiple purposes. Not standardized. 
    /// 
    /// 22-08-25, this comment and the others may be outdated.
    /// 
    /// Not meant to be swollen with features and arguments, if implemented this way its an indication that functionality should
    /// be extended to another/new class instead. 
    /// </remarks>
    public sealed class SmallImageButton : ContentControl
    {
        private readonly Border border;
        private readonly Image imageControl;
        private readonly WpfStateHandler wpfStateHandler;

        private bool enabled = true;

        public event RoutedEventHandler Click;

        public SmallImageButton(IIcon icon, IUITranslator translator, 
            TString toolTip, CeVisualElement elementStyle = CeVisualElement.SmallImageButton)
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
            // Taken from this post on StackOverflow:
            // https://stackoverflow.com/questions/6112373/clickable-wpf-button-label
            MouseDown += (s, e) => e.Handled = true;

            imageControl = new Image 
            { 
                Stretch = Stretch.Uniform, 
            };

            border.Child = imageControl;
            border.SetMaxMinSize(style); 

            Content = border;

            // A single handler attached to the border. SmallButton instead uses a proxy attached
            // to the control itself, because it has two styles.
            wpfStateHandler = new(border, style, bp =>
            {
                border.Background = bp.Background.ToBrush();
                // The icon is redrawn in the state's foreground colour at MaxWidth pixels,
                // truncated, or 16 when the style sets no MaxWidth.
                imageControl.Source = icon.GetBitmap((int)(style.MaxWidth ?? 16), bp.Foreground);
            });
            wpfStateHandler.UpdateState(false);
            new ButtonBehaviour(border, wpfStateHandler, (e )=>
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
