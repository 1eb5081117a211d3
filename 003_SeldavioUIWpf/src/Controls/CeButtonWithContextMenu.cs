/*
 * Splits a bordered button into a caption half and a narrow drop-down arrow half, and gives each
 * half its own ButtonBehaviour. ButtonBehaviour hooks an element's mouse events and keeps the set
 * of buttons pressed on it. It reports to an IWpfStateHandler whether any of them are held, and it
 * raises a click callback only when a release matches a press seen on the same element while
 * enabled. CeButtonWithContextMenu feeds both behaviours into one proxy handler that recolours
 * both backgrounds, the caption text and the arrow, and it pushes its Enabled and IsDefaultButton
 * changes into that same handler.
 */
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Dispose detaches the four handlers; until then the element keeps calling into this object
    /// and into the callbacks it holds.
    /// </summary>
    public sealed class ButtonBehaviour : IDisposable
    {
        private readonly FrameworkElement element;
        private readonly IWpfStateHandler stateHandler;
        /// <summary>
        /// Buttons pressed on the element and not yet seen released; a non-empty set is what gets
        /// reported as the pressed state.
        /// </summary>
        private readonly HashSet<MouseButton> pressedButtons = new();
        private readonly Action<MouseButtonEventArgs>? leftClick;
        private readonly Action<MouseButtonEventArgs>? rightClick;
        private readonly Action<MouseButtonEventArgs>? leftDoubleClick;

        /// <summary>
        /// A callback left null makes that gesture do nothing, and the event is then not marked
        /// handled, so it keeps routing.
        /// </summary>
        public ButtonBehaviour(
            FrameworkElement element,
            IWpfStateHandler stateHandler,
            Action<MouseButtonEventArgs>? leftClick = null,
            Action<MouseButtonEventArgs>? rightClick = null,
            Action<MouseButtonEventArgs>? leftDoubleClick = null)
        {
            element.MouseUp += Element_MouseUp;
            element.MouseDown += Element_MouseDown;
            element.MouseEnter += Element_MouseEnter;
            element.MouseLeave += Element_MouseLeave;

            this.element = element;
            this.stateHandler = stateHandler;
            this.leftClick = leftClick;
            this.rightClick = rightClick;
            this.leftDoubleClick = leftDoubleClick;
        }

        /// <summary>
        /// A button released while the pointer is outside may raise no MouseUp here, so on entry
        /// every button that is now up is dropped from the set; otherwise a press dragged off and
        /// released elsewhere would leave the state stuck as pressed.
        /// </summary>
        private void Element_MouseEnter(object sender, MouseEventArgs e)
        {
            element.Cursor = stateHandler.Enabled ? Cursors.Hand : Cursors.Arrow;

            foreach (var releasedButton in e.GetButtonsByState(MouseButtonState.Released))
            {
                pressedButtons.Remove(releasedButton);
            }

            DoUpdateState();
        }

        private void Element_MouseDown(object sender, MouseButtonEventArgs e)
        {
            pressedButtons.Add(e.ChangedButton);
            DoUpdateState();

            // The second press of a left double click (ClickCount 2) calls leftDoubleClick at
            // once; the press itself has already been recorded above.
            if (e.ClickCount == 2 && stateHandler.Enabled && e.ChangedButton == MouseButton.Left && leftDoubleClick != null)
            {
                e.Handled = true;
                leftDoubleClick(e);
            }
        }

        private void Element_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Remove returns false when the press did not start on this element or was cleared on
            // re-entry, so a release on its own never counts as a click.
            bool buttonRelease = pressedButtons.Remove(e.ChangedButton);
            DoUpdateState();

            // Fires only for ClickCount 1: a left press and left release call leftClick, a right
            // pair calls rightClick, and other buttons do nothing.
            if (buttonRelease && stateHandler.Enabled && e.ClickCount == 1)
            {
                if (e.ChangedButton == MouseButton.Left && leftClick != null)
                {
                    e.Handled = true;
                    leftClick(e);
                }
                else if (e.ChangedButton == MouseButton.Right && rightClick != null)
                {
                    e.Handled = true;
                    rightClick(e);
                }
            }
        }

        public void Dispose()
        {
            element.MouseUp -= Element_MouseUp;
            element.MouseDown -= Element_MouseDown;
            element.MouseEnter -= Element_MouseEnter;
            element.MouseLeave -= Element_MouseLeave;
        }

        private void DoUpdateState()
        {
            stateHandler.UpdateState(pressedButtons.Count > 0);
        }

        /// <summary>
        /// The pressed set is kept on leave, so a button held while the pointer goes out still
        /// reports pressed until it is released over the element or cleared on the next entry.
        /// </summary>
        private void Element_MouseLeave(object sender, RoutedEventArgs e)
        {
            DoUpdateState();
        }
    }

    public sealed class CeButtonWithContextMenu : Border, ITranslatableContent
    {
        private readonly TextBlock caption;
        private readonly WpfProxyStateHandler stateHandler;
        private readonly ITranslator translator;
        private readonly ButtonBehaviour buttonBehaviourCaption;
        private readonly ButtonBehaviour buttonBehaviourMenu;
        private bool isDefaultButton;
        private TString text = TString.Empty;
        private bool enabled = true;

        /// <summary>
        /// Two 34-high borders sit in a horizontal StackPanel. The caption half rounds only its
        /// left corners and the 18-wide arrow half only its right ones, so together they read as
        /// one rounded button. Only left clicks are wired: the caption calls callback and the arrow
        /// calls dropDownCallback, both with this control as sender.
        /// </summary>
        public CeButtonWithContextMenu(TString text, ITranslator translator, Action<CeButtonWithContextMenu, RoutedEventArgs>? callback, Action<CeButtonWithContextMenu, RoutedEventArgs>? dropDownCallback)
        {
            this.text = text;
            this.translator = translator;
            Cursor = Cursors.Hand;

            var buttonStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Button);
            Margin = buttonStyle.Layout.Margin;
            this.SetMaxMinSize(buttonStyle);

            var captionStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ButtonCaption);
            caption = new TextBlock();
            caption.SetFontAndForeground(captionStyle);
            caption.HorizontalAlignment = HorizontalAlignment.Center;
            caption.VerticalAlignment = VerticalAlignment.Center;
            caption.Background = Brushes.Transparent;

            // The path runs from (0,3) to (6,3) to (3,6), a downward triangle 6 units wide and 3
            // tall, whose fill and stroke the state handler sets.
            var downArrow = new Path { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center, Margin = new Thickness(6, 2, 2, 2), Data = Geometry.Parse("M 0,3 L 6,3 L 3,6") };

            double cornerRadius = buttonStyle.Layout.CornerRadius;
            var bCaption = new Border();
            bCaption.CornerRadius = new CornerRadius(cornerRadius, 0, 0, cornerRadius);
            bCaption.Height = 34;
            bCaption.Child = caption;
            bCaption.BorderBrush = buttonStyle.Layout.BorderBrush;
            bCaption.BorderThickness = new Thickness(buttonStyle.Layout.BorderThickness);
            bCaption.Background = StylistExtensions.ToBrush(Colors.Transparent);

            var bContextMenu = new Border();
            bContextMenu.CornerRadius = new CornerRadius(0, cornerRadius, cornerRadius, 0);
            bContextMenu.Height = 34;
            bContextMenu.Width = 18;
            bContextMenu.Background = StylistExtensions.ToBrush(Colors.Transparent);
            bContextMenu.Child = downArrow;
            bContextMenu.BorderBrush = buttonStyle.Layout.BorderBrush;
            bContextMenu.BorderThickness = new Thickness(buttonStyle.Layout.BorderThickness);

            var stackPanel = new StackPanel { Orientation = Orientation.Horizontal };
            stackPanel.Add(bCaption);
            stackPanel.Add(bContextMenu);
            Child = stackPanel;

            // One proxy shared by both behaviours: two handlers set the half backgrounds from the
            // button style, and two set the arrow and caption colours from the caption style's
            // foreground.
            stateHandler = new WpfProxyStateHandler(
                new WpfStateHandler(bCaption, buttonStyle, bp => { bCaption.Background = bp.Background.ToBrush(); }),
                new WpfStateHandler(bContextMenu, buttonStyle, bp => { bContextMenu.Background = bp.Background.ToBrush(); }),
                new WpfStateHandler(bContextMenu, captionStyle, bp => 
                {
                    var brush = bp.Foreground.ToBrush();
                    if (downArrow != null)
                    {
                        downArrow.Fill = brush;
                        downArrow.Stroke = brush;
                    }
                }),
                new WpfStateHandler(bCaption, captionStyle, bp => { var brush = bp.Foreground.ToBrush(); caption.Foreground = brush; })
            );
            // Pushes the not-pressed state once, so colours are applied before any mouse activity.
            stateHandler.UpdateState(false);

            buttonBehaviourCaption = new ButtonBehaviour(bCaption, stateHandler, e => { callback?.Invoke(this, e); });
            buttonBehaviourMenu = new ButtonBehaviour(bContextMenu, stateHandler, e => { dropDownCallback?.Invoke(this, e); });

            UpdateText();
        }

        public TString Text
        {
            get => text;

            set
            {
                text = value;
                UpdateText();
            }
        }

        /// <summary>
        /// A null Text is replaced with TString.Empty; the caption shows the translated text
        /// upper-cased with the current culture.
        /// </summary>
        private void UpdateText()
        {
            if (text == null)
            {
                text = TString.Empty;
            }

            caption.Text = text.Translate(translator).ToUpper();
        }

        public bool Enabled
        {
            get => enabled;

            set
            {
                // Forwarded to the proxy only on a real change, so setting the same value again
                // does nothing.
                if (value != enabled)
                {
                    enabled = value;
                    stateHandler.Enabled = enabled;
                }
            }
        }

        public bool IsDefaultButton
        {
            get => isDefaultButton;

            set
            {
                // IsDefaultButton maps onto the handler's Selected state, again only on change.
                if (value != isDefaultButton)
                {
                    isDefaultButton = value;
                    stateHandler.Selected = isDefaultButton;
                }
            }
        }

        /// <summary>
        /// Re-runs the translation so the caption follows a language switch.
        /// </summary>
        public void UpdateLanguage()
        {
            UpdateText();
        }
    }
}
