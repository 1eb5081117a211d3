/*
 * Draws a clickable round indicator for one alert flag: a coloured dot, ringed when the owner's
 * flag mask has that flag. A left click flips the flag in the mask and hovering lightens the dot.
 * Every visual change goes through UpdateState, which rereads the mask on each call.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Seldavio.UI.Wpf.Controls;

public sealed class AlertFlagToggleButton : Border
{
    private readonly Ellipse ring;
    private readonly Ellipse dot;
    private readonly IAlertFlagToggleButtonController controller;
    private readonly Brush color;
    private readonly Brush dimColor;

    public AlertFlagToggleButton(IAlertFlagToggleButtonController controller)
    {
        this.controller = controller;
        // Only owners that raise PropertyChanged are tracked. For other owners, a change to the
        // mask made elsewhere shows only at the next click, enter or leave event.
        if (controller.Owner is INotifyPropertyChanged npt)
        {
            npt.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(IAlertFlagOwner.AlertFlagMask))
                {
                    this.UpdateState();
                }
            };
        }

        Color color = controller.Flag.GetColor();
        this.color = color.ToBrush();
        this.dimColor = color.BlendWith(Colors.White, 0.7).ToBrush();
        Grid g = new()
        {
            VerticalAlignment = VerticalAlignment.Stretch,
            HorizontalAlignment = HorizontalAlignment.Stretch
        };
        this.Child = g;
        // Rows and columns use 1:3:1 star weights, so the central cell takes three fifths of each
        // side. For example, a 50-pixel button splits into 10, 30 and 10, giving a 30-pixel dot.
        g.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
        g.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(3, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(3, GridUnitType.Star) });
        g.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        g.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

        this.ring = g.AddElement(
            new Ellipse()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                StrokeThickness = 2,
            },
            0, 0, 3, 3);
        this.dot = g.AddElement(
            new Ellipse()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
            },
            1, 1, 1, 1);

        this.MouseDown += (s, e) =>
        {
            // Only the first press of a click counts, so the second press of a double-click does
            // not flip the flag back.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1)
            {
                // The mask is read and this flag is set to the opposite of its current state. The
                // result is then assigned back as a whole value.
                this.controller.Owner.AlertFlagMask
                    = this.controller.Owner.AlertFlagMask.SetAlertFlag(
                        this.controller.Flag,
                        !this.controller.Owner.AlertFlagMask.HasAlertFlag(this.controller.Flag));
                this.UpdateState();
            }
        };

        this.MouseEnter += (s, e) =>
        {
            this.UpdateState(true);
        };

        this.MouseLeave += (s, e) =>
        {
            this.UpdateState();
        };

        this.Cursor = Cursors.Hand;

        this.UpdateState();
    }

    private void UpdateState(bool isHover = false)
    {
        bool hasAlert = this.controller.Owner.AlertFlagMask.HasAlertFlag(this.controller.Flag);
        // Hidden rather than Collapsed keeps the ring's layout space, so the dot does not shift
        // when the flag toggles.
        this.ring.Visibility = hasAlert ? Visibility.Visible : Visibility.Hidden;
        this.ring.Stroke = this.controller.RingBrush;
        this.dot.Fill = isHover ? this.dimColor : this.color;
    }
}
