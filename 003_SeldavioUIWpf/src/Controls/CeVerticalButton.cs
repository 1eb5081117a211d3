/*
 * Builds a vertical button: a Border holding a two-row grid with a 16-unit icon above a text label
 * rotated 90 degrees. Colors come from the controller's style through a WpfStateHandler, whose
 * callback swaps the background, the text color and the icon bitmap for the current state.
 * ButtonBehaviour sends clicks to the controller.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavio.UI.Wpf.Controls;

public class CeVerticalButton : Border
{
    private readonly ButtonBehaviour buttonBehaviour;

    public CeVerticalButton(IVerticalButtonController controller)
    {
        Grid main = new()
        {
            ColumnDefinitions = { new() { Width = new(1, GridUnitType.Auto) } },
            RowDefinitions = { new() { Height = new(1d, GridUnitType.Auto) }, new() { Height = new(1d, GridUnitType.Auto) }}
        };

        var img = main.AddElement(new Image()
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch,
            Stretch = Stretch.Uniform,
            Margin = new(1, 8, 1, 5)
        }, 0, 0);

        int imageSize = 16;
        // The same size is passed to every GetBitmap call below, so each bitmap is rendered at
        // this size.
        img.SetExactSize(imageSize, imageSize);

        var tb = main.AddElement(new TextBlock()
        {
            Text = controller.Text,
            FontFamily = controller.Style.Font.Family,
            FontSize = controller.Style.Font.Size,
            FontWeight = controller.Style.Font.Weight,
            FontStyle = controller.Style.Font.Style,
            Margin = new(1, 5, 1, 8),
        }, 0, 1);

        controller.Icon?.GetBitmap(imageSize, controller.Style.ColorMap.Get(WpfControlState.Hot).Foreground);
        controller.Icon?.GetBitmap(imageSize, controller.Style.ColorMap.Get(WpfControlState.Default).Foreground);
         
        // LayoutTransform, unlike RenderTransform, rotates before layout, so the grid row measures
        // the text's rotated height and width.
        tb.LayoutTransform = new RotateTransform() { Angle = 90 };
        // Only the left edge gets a border, 4 units wide.
        BorderThickness = new(4, 0, 0, 0);


        this.Child = main;

        // Bitmaps are keyed by foreground color and filled through GetOrAdd from the state
        // callback, so states that share a foreground color share an entry.
        Dictionary<Color,BitmapSource> iconByColor = new Dictionary<Color, BitmapSource>();
        WpfStateHandler handler = new(this, controller.Style, cp =>
        {
            img.Source = iconByColor.GetOrAdd(cp.Foreground, () => controller.Icon?.GetBitmap(imageSize, cp.Foreground));

            Background = cp.Background.ToBrush();
            tb.Foreground = cp.Foreground.ToBrush();
        });

        // Applies the colors of the current state once during construction.
        handler.UpdateState();

        // The click event args are ignored; the controller's Click takes none.
        buttonBehaviour = new ButtonBehaviour(this, handler, e => controller.Click(), null, null);
    }
}




public sealed record VerticalButtonController(ICeElementStyle Style, string Text, IIcon Icon, Action click) : IVerticalButtonController
{
    /// <summary>
    /// A null click action makes Click do nothing.
    /// </summary>
    public void Click() => click?.Invoke();
}
