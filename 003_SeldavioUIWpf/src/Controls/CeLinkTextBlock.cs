/*
 * A themed clickable text link made of a rounded border around a grid that holds one padded text
 * block, colored by a state handler from the controller's visual element style. Left and right
 * clicks both go to the controller's LinkClick along with the mouse button that was used.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls;

public class CeLinkTextBlock : Border
{
    private readonly WpfStateHandler stateHandler;
    private readonly ButtonBehaviour buttonBehaviour;
    public CeLinkTextBlock(ICeLinkTextBlockController controller)
    {
        var linkStyle = WpfStylist.VisualTheme.GetStyle(controller.VisualElement);
        CornerRadius = new CornerRadius(linkStyle.Layout.CornerRadius);

        Grid grid = new Grid
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        // Auto-sized columns and row size the grid to its content, and only the first column
        // receives an element.
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
        Child = grid;

        var tb = new CeTextBlock(controller.VisualElement, controller.Text)
        {
            Margin = new Thickness(18, 3, 18, 3)
        };

        grid.AddElement(tb, 0, 0, 1, 1);

        // The tooltip is attached only when the controller supplies non-empty text.
        if (!string.IsNullOrEmpty(controller.ToolTip))
        {
            this.SetToolTip(controller.ToolTip);
        }

        // Repaints both the border background and the text foreground on each state change.
        stateHandler = new WpfStateHandler(this, linkStyle, cp =>
        {
            Background = cp.Background.ToBrush();
            tb.Foreground = cp.Foreground.ToBrush();
        });

        Cursor = Cursors.Hand;

        stateHandler.UpdateState();
        buttonBehaviour = new ButtonBehaviour(
            this,
            stateHandler,
            e => controller.LinkClick(this, MouseButton.Left, e),
            e => controller.LinkClick(this, MouseButton.Right, e),
            null
            );
    }
}
