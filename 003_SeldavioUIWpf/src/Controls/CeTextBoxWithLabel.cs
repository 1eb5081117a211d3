/*
 * Builds a text field with a floating label: a border with a bottom line wraps a grid whose top
 * row holds the label and whose lower row holds a transparent inner TextBox. Focus, text, enabled
 * and mouse-over changes all funnel into RefreshLayout. It picks a visual state, recolours label,
 * text and border from three theme styles, and moves the label between the top row and the text
 * row. Ctrl+V in the inner box is first offered to an image paste target, and the inner box's
 * TextChanged and LostFocus are re-raised from this control.
 */
using Seldavio.Globalization;
using Seldavio.Toolbox;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using Wpf = Seldavio.UI.Wpf;
using System.Windows.Controls.Primitives;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Imaging;


namespace Seldavio.UI.Wpf.Controls
{
    public class CeTextBoxWithLabel : Border, Globalization.ITranslatableContent
    {   
        public CeTextBoxWithLabel(TString labelText, Seldavio.Globalization.ITranslator translator, 
            bool multiline, IImagePasteTarget imagePasteTarget = null)
        {
            boxStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TextBoxWithLabel);
            labelStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TextBoxWithLabel_Label);
            textStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TextBoxWithLabel_Text);
            this.imagePasteTarget = imagePasteTarget ?? NoopImagePasteTarget.Instance;
            
            // Only a 2-pixel bottom line is drawn; its colour is set per state in RefreshLayout.
            BorderThickness = new Thickness(0, 0, 0, 2);
            CornerRadius = new CornerRadius(boxStyle.Layout.CornerRadius);
            Margin = boxStyle.Layout.Margin;

            var grid = new Grid()
            {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
            };
            // Row 0 is a fixed 14-pixel strip for the raised label; row 1 is at least 34 pixels
            // and grows with multiline text.
            grid.RowDefinitions.Add(new RowDefinition { MinHeight = 14, MaxHeight = 14 });
            grid.RowDefinitions.Add(new RowDefinition { MinHeight = 34, Height = new GridLength(1.0d, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.0d, GridUnitType.Star) });

            // Style is cleared and background and border made transparent, so the outer border and
            // the label behind show through.
            innerTextbox = grid.AddElement(new TextBox()
            {
                Style = null,
                TextWrapping = multiline ? TextWrapping.Wrap : TextWrapping.NoWrap,
                AcceptsReturn = multiline,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                Margin = textStyle.Layout.Margin
            }, 0, 1, 1, 1);
            // Layout is refreshed on every change that can alter the state or whether the label
            // should float.
            innerTextbox.TextChanged += (s, e) => RefreshLayout();
            innerTextbox.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
            innerTextbox.GotFocus += (s, e) => RefreshLayout();
            innerTextbox.LostFocus += (s, e) => RefreshLayout();
            innerTextbox.LostFocus += (s, e) => LostFocus?.Invoke(this, e);
            innerTextbox.IsEnabledChanged += (s, e) => RefreshLayout();
            // V pressed with left Ctrl or right Alt held is offered to the paste target first.
            // Only a successful image paste marks the key handled; otherwise the normal text paste
            // proceeds. The handler reads the constructor argument, not the field, hence the null
            // check.
            innerTextbox.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.V && (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightAlt)))
                {
                    if (imagePasteTarget != null && imagePasteTarget.PasteImageFromClipboard().Success)
                        e.Handled = true;
                }
            };
            // The inner box shows no context menu; a menu can be set on the outer control instead.
            innerTextbox.ContextMenu = null;

            label = grid.AddElement(new TextBlock()
            {
                Text = labelText.Translate(translator),
                Margin = labelStyle.Layout.Margin
            }, 0, 0, 1, 1);

            Child = grid;
            this.labelText = labelText;
            this.translator = translator;
            // Run once, so the label starts in the right row with colours applied.
            RefreshLayout();
        }

        /// <summary>
        /// Swaps the label style; RefreshLayout then re-applies its colours and, while floating,
        /// its size and margin.
        /// </summary>
        public void SetLabelElement(CeVisualElement element)
        {
            this.labelStyle = WpfStylist.VisualTheme.GetStyle(element);
            label.Margin = labelStyle.Layout.Margin;
            RefreshLayout();
        }


        public ContextMenu ContextMenu
        {
            get => base.ContextMenu;
            set
            {
                // Setting a non-null menu here also keeps the inner box's menu null.
                base.ContextMenu = value;
                if (value != null)
                {
                    innerTextbox.ContextMenu = null;
                }
            }
        }        

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Mouse-over decides the Hot state, so colours are re-evaluated on enter and on leave.
            RefreshLayout();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            RefreshLayout();
            base.OnMouseLeave(e);
        }

        private IImagePasteTarget imagePasteTarget;

        public event TextChangedEventHandler TextChanged;
        public event RoutedEventHandler LostFocus;

        #region Public API        

        private TString labelText;
        public TString LabelText
        {
            get => labelText;
            set
            {
                // Setting the label text translates and shows it at once.
                labelText = value;
                UpdateLanguage();
            }
        }        

        public string Text //The text in the textbox
        {
            get => innerTextbox.Text;
            set => innerTextbox.Text = value;
        }

        /// <summary>
        /// The enabled state is that of the inner text box; changing it triggers RefreshLayout
        /// through IsEnabledChanged.
        /// </summary>
        public bool IsEnabled
        {
            get => innerTextbox.IsEnabled;
            set => innerTextbox.IsEnabled = value;
        }          
        #endregion

        #region Private part

        ICeElementStyle boxStyle;
        ICeElementStyle labelStyle;
        ICeElementStyle textStyle;
        

        protected readonly TextBox innerTextbox;
        private readonly TextBlock label;

        private readonly Seldavio.Globalization.ITranslator translator;

        /// <summary>
        /// State priority is Disabled, then Selected when the inner box has focus, then Hot under
        /// the mouse, else Default. Focus counts as content, so the label floats while typing even
        /// into an empty box. Example: empty and unfocused, the label sits in row 1 at the text
        /// font size like a placeholder; focusing moves it to row 0 at the label size.
        /// </summary>
        void RefreshLayout()
        {
            var hasContent = !string.IsNullOrEmpty(Text);
            var state = WpfControlState.Default;

            if (!IsEnabled)
            {
                state = WpfControlState.Disabled;
            }
            else if (innerTextbox.IsFocused)
            {
                state = WpfControlState.Selected;
                hasContent = true;
            }
            else if (IsMouseOver)
            {
                state = WpfControlState.Hot;
            }


            var labelTone = labelStyle.ColorMap.Get(state);
            label.Foreground = labelTone.Foreground.ToBrush();

            var textTone = textStyle.ColorMap.Get(state);
            innerTextbox.Foreground = textTone.Foreground.ToBrush();

            var boxTone = boxStyle.ColorMap.Get(state);
            BorderBrush = boxTone.Foreground.ToBrush();
            Background = boxTone.Background.ToBrush();

            if (hasContent)
            {
                Grid.SetRow(label, 0);
                label.FontSize = labelStyle.Font.Size;
                label.Margin = labelStyle.Layout.Margin;
            }
            else
            {
                Grid.SetRow(label, 1);
                label.FontSize = textStyle.Font.Size;
                label.Margin = textStyle.Layout.Margin;
            }            
            // The text box lies above the label, so clicks in row 1 reach it while its transparent
            // background leaves the placeholder label visible.
            Panel.SetZIndex(innerTextbox, 1);            
            Panel.SetZIndex(label, 0);            
        }

        public void UpdateLanguage()
        {
            label.Text = labelText.Translate(translator);
        }
        #endregion
    }


    

}
