/*
 * Shows a reader's active alert flags as colored, white-rimmed circles and redraws them whenever
 * the reader reports that its alert mask changed. The constructor builds a 3-by-3 grid, subscribes
 * for change notifications where the reader offers them, and then draws once.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.Controls;

public sealed class AlertFlagViewer : Border
{
    private readonly SeldavioDocument.IAlertFlagReader flagReader;
    private readonly Grid grid;

    public AlertFlagViewer(SeldavioDocument.IAlertFlagReader flagReader)
    {
        this.flagReader = flagReader;

        grid = new Grid();
        Child = grid;

        // The 3:1:3 star sizes make the middle row and column a narrow gap between four corner
        // cells.
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star) });

        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

        // A reader without INotifyPropertyChanged is drawn once here and never refreshed.
        // Notifications for any other property name are ignored.
        if (flagReader is INotifyPropertyChanged notifyPropertyChanged)
        {
            notifyPropertyChanged.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SeldavioDocument.IAlertFlagReader.AlertFlagMask))
                {
                    UpdateState();
                }
            };
        }

        UpdateState();
    }

    /// <summary>
    /// Each redraw discards the previous circles. No alerts leaves the control empty, one alert
    /// fills the whole grid with a single circle, and two or more alerts each take a corner cell.
    /// </summary>
    private void UpdateState()
    {
        IReadOnlyList<SeldavioDocument.AlertFlagEnum> alerts = flagReader.AlertFlagMask.ToArray();

        grid.Children.Clear();

        if (alerts.Count == 1)
        {
            grid.AddElement(new System.Windows.Shapes.Ellipse
            {
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                Fill = alerts[0].GetColor().ToBrush(),
                Stroke = System.Windows.Media.Brushes.White,
                StrokeThickness = 1.3,
                Margin = new Thickness(3, 3, 3, 3)
            },
            row: 0, column: 0, rowSpan: 3, columnSpan: 3);
            return;
        }

        if (alerts.Count > 0)
        {
            // Placement fills the left column before the right: n=0 goes to row 0 column 0, n=1 to
            // row 2 column 0, n=2 to row 0 column 2, and n=3 to row 2 column 2.
            for (int n = 0; n < alerts.Count; ++n)
            {
                grid.AddElement(new System.Windows.Shapes.Ellipse
                {
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    Fill = alerts[n].GetColor().ToBrush(),
                    Stroke = System.Windows.Media.Brushes.White,
                    StrokeThickness = 1.3
                },
                row: n % 2 * 2, column: n / 2 * 2, rowSpan: 1, columnSpan: 1);
            }
        }
    }
}
