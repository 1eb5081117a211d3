/*
 * Builds a round button that shows a single character. Its diameter is 1.3 times the style's font
 * size, and a corner radius of half the diameter makes it a circle. A WpfStateHandler recolors the
 * border, background and symbol from the style. Clicks reach the controller with their mouse args,
 * and the tooltip text is fetched from the controller each time the tooltip opens.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Controls;

public sealed class CircleButton : Border
{
    private readonly ButtonBehaviour buttonBehaviour;

    public CircleButton(ICirlceButtonController controller)
    {
        var font = controller.Style.Font;


        // With a font size of 12 the diameter is 15.6, the corner radius 7.8 and the symbol font
        // 10.8.
        var size = font.Size * 1.3;
        CornerRadius = new(size / 2);
        this.SetExactSize(size, size);
        VerticalAlignment = VerticalAlignment.Center;
        HorizontalAlignment = HorizontalAlignment.Center;

        var tb = new TextBlock()
        {
            Text = new string(controller.Symbol, 1),
            FontFamily = font.Family,
            FontSize = font.Size * 0.9,
            FontStyle = font.Style,
            FontWeight = font.Weight,
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Center
        };
        BorderThickness = new(2);

        this.Child = tb;

        var handler = new WpfStateHandler(this, controller.Style, cp =>
        {
            BorderBrush = cp.Foreground.ToBrush();
            Background = cp.Background.ToBrush();
            tb.Foreground = cp.Foreground.ToBrush();
        });

        handler.UpdateState();

        buttonBehaviour = new ButtonBehaviour(this, handler, e => controller.Click(e), null, null);

        // WPF raises ToolTipOpening only when ToolTip is non-null, so a placeholder object is set
        // and the real content is supplied on each opening.
        ToolTip = new object();
        ToolTipOpening += (s, e) => this.SetToolTip(controller.GetToolTip());
    }
}


public sealed record CirlceButtonController(char Symbol, ICeElementStyle Style, string ToolTip, 
    Action<MouseButtonEventArgs> ClickAction) : ICirlceButtonController
{
    /// <summary>
    /// Explicit interface members; a null ClickAction makes clicks do nothing.
    /// </summary>
    void ICirlceButtonController.Click(MouseButtonEventArgs args) => ClickAction?.Invoke(args);
    string ICirlceButtonController.GetToolTip() => ToolTip;
}
