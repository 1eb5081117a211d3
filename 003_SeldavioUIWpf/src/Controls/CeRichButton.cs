/*
 * Builds a clickable card whose border holds a two-column grid: an icon on the left, and a caption
 * above wrapping text on the right. Sizes, colours and fonts come from the current theme. Three
 * state handlers, joined under one proxy, repaint the border background, the caption and icon, and
 * the text whenever the visual state changes. A ButtonBehaviour attached to the border drives
 * those state changes and raises Click with this control as sender. Setting Image re-runs the
 * state update so the icon is redrawn in the current caption colour.
 */
using Seldavio.UI.Wpf.Themes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Controls
{
    public class CeRichButton : ContentControl
    {
        private readonly Border border;
        private readonly Image image;
        private readonly TextBlock caption;
        private readonly TextBlock text;
        private readonly WpfProxyStateHandler stateHandler;
        private readonly ButtonBehaviour buttonBehaviour;

        public event RoutedEventHandler Click;

        public CeRichButton()
        {
            // The control itself takes no keyboard focus; pointer interaction goes through the
            // border that ButtonBehaviour is attached to.
            Focusable = false;

            border = new Border
            {
                Cursor = Cursors.Hand
            };

            var borderStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RichButton);
            border.CornerRadius = new CornerRadius(borderStyle.Layout.CornerRadius);
            border.Margin = borderStyle.Layout.Margin;
            border.BorderThickness = new Thickness(borderStyle.Layout.BorderThickness);

            var grid = new Grid();
            border.Child = grid;
            // The icon column is fixed at 30 pixels and the text column is at least 100. The first
            // row is fixed at 35 pixels for the caption, and the second grows up to 1000 for
            // wrapped text.
            grid.ColumnDefinitions.Add(new ColumnDefinition { MaxWidth = 30, MinWidth = 30 });
            grid.ColumnDefinitions.Add(new ColumnDefinition { MinWidth = 100, MaxWidth = 40000 });
            grid.RowDefinitions.Add(new RowDefinition { MaxHeight = 35, MinHeight = 35 });
            grid.RowDefinitions.Add(new RowDefinition { MaxHeight = 1000, MinHeight = 0 });

            // The icon spans both rows of the narrow column, so it stays at the top however tall
            // the wrapped text gets.
            image = grid.AddElement(new Image()                
            {
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(4)
            }, 0, 0, 1, 2);
            
            var captionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RichButtonCaption);
            caption = grid.AddElement(new TextBlock(), 1, 0, 1, 1).SetFontAndForeground(captionStyle);

            var textStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RichButtonText);
            text = grid.AddElement(new TextBlock { TextWrapping = TextWrapping.Wrap }, 1, 1, 1, 1).SetFontAndForeground(textStyle);
            
            grid.HorizontalAlignment = HorizontalAlignment.Left;
            grid.VerticalAlignment = VerticalAlignment.Center;

            Content = border;

            caption.Background = Brushes.Transparent;
            text.Background = Brushes.Transparent;


            // Each handler maps the colours for the current state onto its own elements. The
            // caption handler also re-renders the icon at 24 pixels in the caption foreground
            // colour, so icon and caption share a tint. The lambdas read the icon field at call
            // time, so while no icon is set the image source is just null.
            stateHandler = new WpfProxyStateHandler(
                new WpfStateHandler(this, borderStyle, bp =>
                {
                    border.Background = bp.Background.ToBrush();
                }),
                new WpfStateHandler(this, captionStyle, bp =>
                {
                    image.Source = icon?.GetBitmap(24, bp.Foreground);
                    caption.Foreground = bp.Foreground.ToBrush();
                }),
                new WpfStateHandler(this, textStyle, bp =>
                {
                    text.Foreground = bp.Foreground.ToBrush();
                })
            );
            // Paint the non-pressed state once, so colours are in place before any interaction.
            stateHandler.UpdateState(false);
            // The behaviour is kept in a field. Click is raised with this control, not the border,
            // as sender.
            buttonBehaviour = new ButtonBehaviour(border, stateHandler, e => Click?.Invoke(this, e));

        }

        private Imaging.IIcon icon;
        public Imaging.IIcon Image
        {
            get => icon;
            set
            {
                icon = value;
                // Re-apply the current state, keeping the pressed flag, so the caption handler
                // redraws the new icon; otherwise the image would only change on the next state
                // change.
                stateHandler.UpdateState(stateHandler.IsPressed);
            }
        }

        public string Caption
        {
            get => caption.Text;
            set => caption.Text = value;
        }

        public string Text
        {
            get => text.Text;
            set => text.Text = value;
        }

    }
}
