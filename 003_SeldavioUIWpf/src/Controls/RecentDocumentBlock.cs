/*
 * Shows one recent document as a clickable card built on a grid. The top row holds the caption,
 * the standard with a migrate button, the percent done, an optional overflow menu and a remove
 * button; the second row holds the text. Three state handlers, each with its own style, are joined
 * in a proxy so the border background and the text foregrounds change together on hover, press and
 * disable. Inner buttons report to the IRecentDocumentBlockCallback, while a click on the card
 * itself raises Click only when enabled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// A block displaying the recent documents.
    /// </summary>
    /// <remarks>
    /// Designed to look like a document. Width will be stretched. Height is only based on the height of text it is displaying.
    /// </remarks>
    public sealed class RecentDocumentBlock : ContentControl
    {
        /// <summary>
        /// Tooltip label for the remove button, public and static so the same translatable text is
        /// reused.
        /// </summary>
        public static readonly TString REMOVE_FROM_LIST_LABEL = 
            "Ta bort från senaste dokument¤".ToTranslatable();

        private readonly Border border;
        private readonly TextBlock caption;
        private readonly TextBlock percentDone;
        private readonly TextBlock standard;
        private readonly SmallButton migrateStandard;
        private readonly StackPanel standardStack;
        private readonly TextBlock text;
        private readonly WpfProxyStateHandler stateHandler;
        /// <summary>
        /// Stays null when the callback does not ask for an overflow menu.
        /// </summary>
        private readonly SmallImageButton overflowMenuButton;
        private readonly SmallImageButton removeFromListButton;
        private readonly ButtonBehaviour buttonBehaviour;

        private bool enabled = true;

        public event RoutedEventHandler? Click;

        public RecentDocumentBlock(IUITranslator translator, IRecentDocumentBlockCallback callback)
        {
            Focusable = false;

            border = new Border();

            ICeElementStyle baseStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RecentDocumentBlock);
            border.CornerRadius = new(baseStyle.Layout.CornerRadius);
            border.Margin = baseStyle.Layout.Margin;
            border.BorderThickness = new(baseStyle.Layout.BorderThickness);
         
            // Star widths 55:50:10:1:1 share the width subject to each column's minimum; at 1170
            // px one star is 10 px, so the two button columns are held at their 30 px minimum.
            Grid grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch };
            border.Child = grid;

            // Define columns
            grid.ColumnDefinitions.Add(new()
            {
                MinWidth = 100,
                Width = new(55, GridUnitType.Star),
            });
            grid.ColumnDefinitions.Add(new()
            {
                MinWidth = 100,
                Width = new(50, GridUnitType.Star),
            });
            grid.ColumnDefinitions.Add(new()
            {
                MinWidth = 50,
                Width = new(10, GridUnitType.Star),
            });
            grid.ColumnDefinitions.Add(new()
            {
                MinWidth = 30,
                Width = new(1, GridUnitType.Star),
            });
            grid.ColumnDefinitions.Add(new()
            {
                MinWidth = 30,
                Width = new(1, GridUnitType.Star),
            });

            // Define rows
            grid.RowDefinitions.Add(new()
            {
                MaxHeight = 40,
                MinHeight = 40,
            });
            // The first row is fixed at 40 px, while this one grows with the text from 30 to 1000
            // px.
            grid.RowDefinitions.Add(new()
            {
                MaxHeight = 1000,
                MinHeight = 30,
            });

            if (callback.ShowOverflowMenu)
            {
                overflowMenuButton = grid.AddElement(new SmallImageButton(IconResources.GetIcon(IconEnum.ThreeDotsVertical), translator, TString.Empty), 3, 0);
                // The button itself is passed along with the event arguments.
                overflowMenuButton.Click += (s, e) => callback.OverflowClick(overflowMenuButton, e);
            }

            // Always created, unlike the overflow button, and given a translated tooltip.
            removeFromListButton = grid.AddElement(new SmallImageButton(IconResources.GetIcon(IconEnum.Close), translator, REMOVE_FROM_LIST_LABEL), 4, 0);
            removeFromListButton.Click += (s, e)=> callback.RemoveFromList();


            ICeElementStyle previewStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RecentDocumentBlockCaption);
            // Caption, standard and percent done share the caption style, so one handler recolours
            // all three.
            caption = grid.AddElement(new TextBlock().SetFontAndForeground(previewStyle), 0, 0);
                        
           

            standardStack = new()
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            grid.AddElement(standardStack, 1, 0);

            // Visible by default; setting Convertable to false collapses it, freeing its space in
            // the right-aligned stack.
            migrateStandard = standardStack.Add(new SmallButton(IconResources.GetIcon(IconEnum.ImportFile), "Migrera till EU 2023/1230¤".ToTranslatable(), translator, TString.Empty)
            {
                HorizontalAlignment = HorizontalAlignment.Right,
            });
            migrateStandard.Click += (s, e) => callback.Migrate();

            standard = standardStack.Add(
                new TextBlock 
                { 
                    HorizontalAlignment = HorizontalAlignment.Right,
                }.SetFontAndForeground(previewStyle));
            
            percentDone = grid.AddElement(new TextBlock 
            { 
                HorizontalAlignment = HorizontalAlignment.Right 
            }.SetFontAndForeground(previewStyle), 2, 0);
            
            ICeElementStyle textStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RecentDocumentBlockText);
            // Line height follows the font size, so a size of 12 gives 19.2.
            this.text = grid.AddElement(new TextBlock { LineHeight = 1.6 * textStyle.Font.Size }.SetFontAndForeground(textStyle), 0, 1, 4);

            Content = border;
            
            // Transparent rather than no brush keeps the text blocks hit-testable while the border
            // background shows through.
            caption.Background = Brushes.Transparent;
            standard.Background = Brushes.Transparent;
            percentDone.Background = Brushes.Transparent;
            text.Background = Brushes.Transparent;

            // All three handlers watch the whole control, so hovering anywhere on the card changes
            // every part; each maps the state through its own style.
            stateHandler = new(new IWpfStateHandler[]
            {
                new WpfStateHandler(this, baseStyle, bp =>
                {
                    border.Background = bp.Background.ToBrush();
                }),
                new WpfStateHandler(this, previewStyle, bp =>
                {
                    caption.Foreground = bp.Foreground.ToBrush();
                    standard.Foreground = bp.Foreground.ToBrush();
                    percentDone.Foreground = bp.Foreground.ToBrush();
                }),
                new WpfStateHandler(this, textStyle, bp =>
                {
                    text.Foreground = bp.Foreground.ToBrush();
                }),
            });

            // Paints the initial unpressed colours before any mouse event.
            stateHandler.UpdateState(false);
                       
            buttonBehaviour = new ButtonBehaviour(border, stateHandler, (e) =>
            {
                // A disabled card swallows its own clicks; the inner buttons do not check this
                // flag.
                if (enabled) Click?.Invoke(this, e);
            });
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

        public bool Enabled
        {
            get => enabled;
            set 
            { 
                // Only a real change reaches the proxy, which repaints all three handlers.
                if (value != enabled)
                {
                    enabled = value;
                    stateHandler.Enabled = enabled;
                }
            }
        }

        /// <summary>
        /// Reads true only for Visible; false sets Collapsed, which removes the migrate button from
        /// layout instead of leaving a gap.
        /// </summary>
        public bool Convertable
        {
            get => migrateStandard.Visibility == Visibility.Visible;
            set => migrateStandard.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }

        public string Standard 
        { 
            get => standard.Text;
            set => standard.Text = value;
        }

        public string PercentDone
        {
            get => percentDone.Text;
            set => percentDone.Text = value;
        }
    }
}
