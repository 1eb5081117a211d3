/*
 * A tab header that draws a centred, wrapping, translatable label over a state-coloured
 * background, with a one-pixel line along its bottom edge. The tab-line style gives the colour of
 * that line, and the tab style gives the font and the colours for each state. A WpfStateHandler
 * repaints the grid background and the text colour whenever the state is re-evaluated: at
 * construction, on mouse enter and leave, and when UpdateState is called, which SetTabStyle does
 * for each tab. The label stays empty until UpdateText is called with a translator.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.UI.Wpf.Controls;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Themes
{
    public sealed class CeTabHeader : ContentControl
    {
        private readonly Grid grid;

        private readonly TextBlock textBlock;

        private readonly WpfStateHandler stateHandler;

        private readonly Border border;

        private readonly TString text;

        public CeTabHeader(TString text)
        {
            this.VerticalAlignment = VerticalAlignment.Stretch;
            this.HorizontalAlignment = HorizontalAlignment.Stretch;
            grid = new()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            // Star-sized outer columns and rows keep at least 10 px on each side and 5 px above
            // and below the content, while the auto-sized middle row is at least 35 px tall.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star), MinWidth = 10 });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star), MinWidth = 10 });

            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), MinHeight = 5 });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto), MinHeight = 35 });
            grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star), MinHeight = 5 });

            textBlock = grid.AddElement(new TextBlock()
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                TextAlignment = TextAlignment.Center,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 320
            }, 1, 1, 1, 1);

            // The thickness is on the bottom edge only, so the border draws a single line under
            // the header rather than a frame.
            border = grid.AddElement(new Border { 
                BorderThickness = new Thickness(0, 0, 0, 1),
            }, 0, 0, 3, 3);

            Content = grid;
            var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Tab);
            var tabLineStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TabLine);

            // The line takes the background colour of the TabLine style in its default state, not
            // a foreground colour.
            border.BorderBrush = tabLineStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
            border.Background = Brushes.Transparent;

            textBlock.SetFontAndForeground(style);

            // The callback receives the colour pair chosen for the current state and applies it to
            // the grid and the text, so the header itself keeps no background.
            stateHandler = new WpfStateHandler(this, style, colorPair =>
            {
                grid.Background = colorPair.Background.ToBrush();
                textBlock.Foreground = colorPair.Foreground.ToBrush();
            }) { Enabled = true };

            // This runs before the text is stored; it only sets colours, so the order does not
            // matter here.
            UpdateState();
            this.text = text;

        }

        /// <summary>
        /// Hover changes can alter the state, so it is re-evaluated before the base handling.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            stateHandler.UpdateState(false);
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            stateHandler.UpdateState(false);
            base.OnMouseLeave(e);

        }

        public void UpdateState()
        {
            // Selected is true only while the logical parent is a TabItem that is selected; before
            // the header is attached to a tab, it counts as not selected.
            stateHandler.Selected = this.Parent is TabItem tabItem && tabItem.IsSelected;
            stateHandler.UpdateState(false);
        }

        /// <summary>
        /// This is the only place where the label text is set, so it must be called, and called
        /// again whenever the language changes.
        /// </summary>
        public void UpdateText(IUITranslator translator)
        {
            textBlock.Text = text.Translate(translator);
        }
    }
}
