/*
 * Shows a small info button that opens a popup above itself when the pointer moves over it,
 * filling the popup from a caller-supplied factory. Opening the popup captures the mouse for this
 * control's subtree, so its own preview-move handler keeps receiving movement. When the pointer is
 * more than 28 units from where the popup opened and is not over the popup, the popup closes and
 * the capture is released. The popup field is the shared state: null means nothing is shown, and
 * ClosePopup or the popup's Closed event resets it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio.Measures.Editor;
public class MeasureTooltipControl : Border
{
    public delegate FrameworkElement CreatePopupElement();

    private Popup? popup;

    private Point initialMousePoint;

    public void ClosePopup()
    {
        // Clearing the field lets the next move over the button build a fresh popup and call the
        // factory again.
        if (popup is not null) { popup.IsOpen = false; popup = null; }
    }

    public MeasureTooltipControl(CreatePopupElement createPopupContents)
    {

        var btQuestionMark = new SmallInfoButton(WpfStylist.VisualTheme.GetStyle(CeVisualElement.SmallImageButtonSecondary))
        {
            Margin = new Thickness(6, -2, 6, -2)
        };
        btQuestionMark.Cursor = Cursors.Hand;
        // Preview moves fire repeatedly over the button, so ShowPopup builds a popup only while
        // none exists.
        btQuestionMark.PreviewMouseMove += ShowPopup;
        PreviewMouseMove += OnMouseMoveOutside;
        MouseMove += (s, e) =>
        {
            e.Handled = false;
        };
        Child = btQuestionMark;

        void OnMouseMoveOutside(object s, MouseEventArgs e)
        {
            if (popup is not null && popup.IsOpen)
            {
                Point pointerPos = Mouse.GetPosition(this);
                // Straight-line distance from the opening point: moving from (0,0) to (20,21)
                // gives 29, which is past the 28 threshold.
                var dist = Math.Sqrt(Math.Pow(pointerPos.X - initialMousePoint.X, 2) + Math.Pow(pointerPos.Y - initialMousePoint.Y, 2));

                // Hit-testing the popup content at the pointer keeps the popup open at any
                // distance while the pointer is over it.
                var controlHovered = VisualTreeHelper.HitTest(popup.Child, Mouse.GetPosition(popup.Child)) is not null;

                if (dist > 28 && !controlHovered)
                {
                    ClosePopup();
                    // CaptureMode.None releases the capture taken when the popup opened.
                    Mouse.Capture(this, CaptureMode.None);
                    return;
                }
            }

            e.Handled = false; //allow other handlers to handle this
        }
        void ShowPopup(object s, MouseEventArgs e)
        {
            if (popup is null)
            {
                popup = new Popup()
                {
                    Placement = PlacementMode.Top,
                    StaysOpen = false,
                    PlacementTarget = btQuestionMark,
                    VerticalOffset = 3
                };

                popup.Child = new Border
                {
                    Padding = new Thickness(10),
                    Background = new SolidColorBrush(Color.FromRgb(240, 240, 240)),
                    Child = createPopupContents(),
                    BorderThickness = new(1),
                    BorderBrush = new SolidColorBrush(Color.FromRgb(34, 34, 34))
                };

                initialMousePoint = Mouse.GetPosition(this);

                if (Mouse.Capture(this, CaptureMode.SubTree))
                {
                    popup.IsOpen = true;

                    popup.Closed += (object? b, EventArgs c) =>
                    {
                        this.popup = null;
                    };
                    // With StaysOpen set to true, outside clicks do not close the popup, so
                    // closing is left to the distance check and ClosePopup.
                    popup.StaysOpen = true;
                    popup.Focus();
                }
                else
                {
                    // If capture fails, the popup is discarded unopened so that a later move can
                    // try again.
                    popup = null;
                }
            }
        }
    }
}
