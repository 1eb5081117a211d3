/*
 * A start-page panel that shows a rounded CadetBlue box with four stacked lines of text, each a
 * fresh random GUID.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class ChangeLogOnStartPage : PageElementContentControlBase
    {
        public ChangeLogOnStartPage()
        {
            Focusable = false;

            var stackPanel = new StackPanel
            {
                Orientation = Orientation.Vertical,
                VerticalAlignment = VerticalAlignment.Bottom,
                Background = Brushes.CadetBlue,
            };
            // Each GUID is generated anew when the control is built, so the text differs every
            // time the page is created.
            for (var i = 0; i < 4; i++)
            {
                stackPanel.Children.Add(new TextBlock()
                {
                    Text = Guid.NewGuid().ToString()
                });
            }

            var border = new Border()
            {
                Background = Brushes.CadetBlue,
                CornerRadius = new CornerRadius(5)
            };
            // The border and the panel share the same background, so the rounded corners only show
            // against whatever lies behind the control.
            border.Child = stackPanel;
            Content = border;

        }
    }
}
