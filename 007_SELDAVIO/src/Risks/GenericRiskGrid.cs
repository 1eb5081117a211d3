/*
 * Lays out risk items as coloured, bordered text cells on a WPF grid whose size follows the items'
 * coordinates. It also lets callers look items up by any cell and emphasise some of them.
 * SetContent rebuilds everything from scratch: it sizes columns and rows, records which item
 * covers each cell while rejecting overlaps, and adds one CellContent per item. Two maps hold that
 * state: covered cells to items, read by TryGetContentAt, and item coordinates to their cells,
 * read by Highlight. So Highlight only accepts coordinates from the latest SetContent call.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Themes;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Seldavio.Risks;

public class GenericRiskGrid
    : Border
{
    private readonly Grid grid;

    private readonly Dictionary<GenericRiskGridCoordinate, CellContent> cellContentByCoordinate
        = new(GenericRiskGridCoordinateComparer.Instance);

    /// <summary>
    /// Holds every cell an item spans, so a 2×2 item at (1,1) is found under (1,1), (2,1), (1,2)
    /// and (2,2).
    /// </summary>
    private readonly Dictionary<XY, GenericRiskGridContent> cellContentByCell 
        = new(new XYComparer());

    public GenericRiskGrid()
    {
        grid = new();
        Child = grid;
        grid.Margin = new(2.0);
    }

    /// <summary>
    /// Walks column by column: Col 1, Row 2, ColSpan 2, RowSpan 1 yields (1,2) then (2,2); a span
    /// of zero or less yields no cells.
    /// </summary>
    private IReadOnlyList<XY> GetCells(GenericRiskGridCoordinate coordinate)
    {
        var cells = new List<XY>();
        
        for (int colSpan = 0; colSpan < coordinate.ColSpan; colSpan++)
        {
            for (int rowSpan = 0; rowSpan < coordinate.RowSpan; rowSpan++)
            {
                cells.Add(new XY(coordinate.Col + colSpan, coordinate.Row + rowSpan));
            }
        }

        return cells;
    }

    /// <summary>
    /// Every map, definition and child is cleared first, so an empty list leaves a blank grid.
    /// </summary>
    public void SetContent(IReadOnlyList<GenericRiskGridContent> content)
    {
        grid.ColumnDefinitions.Clear();
        grid.RowDefinitions.Clear();
        cellContentByCoordinate.Clear();
        cellContentByCell.Clear();
        grid.Children.Clear();

        ICeElementStyle style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.GenericRiskGridCell);

        if (!content.IsNullOrEmpty())
        {
            // The extent is the furthest edge of any item: Col 2 with ColSpan 2 needs 4 columns,
            // indices 0 to 3; slots no item reaches stay empty at their minimum size.
            var maxCols = content.Max(x => x.Coordinate.Col + x.Coordinate.ColSpan);
            var maxRows = content.Max(x => x.Coordinate.Row + x.Coordinate.RowSpan);

            for (int col = 0; col < maxCols; col++)
            {
                grid.ColumnDefinitions.Add(new() { Width = new GridLength(1, GridUnitType.Auto), MinWidth = 32.0, MaxWidth = 160.0 });
            }

            for (int row = 0; row < maxRows; row++)
            {
                grid.RowDefinitions.Add(new() { Height = new GridLength(1, GridUnitType.Auto), MinHeight = 28.0 });
            }

            var defaultBorder = System.Windows.Media.Colors.Yellow.ToBrush();
            var highlightBorder = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_242).ToBrush();

            foreach (var c in content)
            {
                foreach (var cell in GetCells(c.Coordinate))
                {
                    // Overlaps throw mid-build, so items handled before the clash are already
                    // placed and recorded.
                    if (cellContentByCell.ContainsKey(cell))
                    {
                        throw new System.Exception($"The cell {cell.Col},{cell.Row} is occupied by more than one item");
                    }

                    cellContentByCell[cell] = c;
                }

                var border = grid.AddElement(new CellContent(c.Colors.Background.ToBrush(),
                                                             c.Colors.Foreground.ToBrush(),
                                                             highlightBorder,
                                                             defaultBorder,
                                                             c.Border),
                                             c.Coordinate.Col,
                                             c.Coordinate.Row,
                                             c.Coordinate.ColSpan,
                                             c.Coordinate.RowSpan);

                border.VerticalAlignment = VerticalAlignment.Stretch;
                border.HorizontalAlignment = HorizontalAlignment.Stretch;

                var panel = new StackPanel();
                panel.VerticalAlignment = VerticalAlignment.Center;
                panel.HorizontalAlignment = HorizontalAlignment.Stretch;
                // Caps text width at the 160-unit column maximum times the span, 320 for ColSpan
                // 2, so long text wraps inside the cell.
                panel.MaxWidth = 160.0 * c.Coordinate.ColSpan;

                border.Child = panel;

                // Margin and font family, size and style come from the theme's cell style; weight,
                // alignment and colour come from the item.
                panel.Add(new TextBlock()
                {
                    Text = c.Text,
                    TextWrapping = TextWrapping.Wrap,
                    Margin = style.Layout.Margin,
                    TextAlignment = c.TextAlignment,

                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,

                    FontFamily = style.Font.Family,
                    FontSize = style.Font.Size,
                    FontWeight = c.Bold ? FontWeights.Bold : FontWeights.Normal,
                    FontStyle = style.Font.Style,
                    Foreground = c.Colors.Foreground.ToBrush()
                });

                border.Background = c.Colors.Background.ToBrush();
                cellContentByCoordinate[c.Coordinate] = border;
            }
        }
    }

    /// <summary>
    /// Also matches cells inside a span, not only an item's starting cell; false for an uncovered
    /// cell.
    /// </summary>
    public bool TryGetContentAt(int col, int row, out GenericRiskGridContent content)
    {
        return cellContentByCell.TryGetValue(new(col, row), out content);
    }

    public void ClearContent()
    {
        SetContent(EmptyList<GenericRiskGridContent>.Value);
    }

    /// <summary>
    /// Resets every cell with rising z-indexes, then highlights the requested ones with still
    /// higher z-indexes so their thicker borders draw over neighbours. A coordinate absent from the
    /// map makes the indexer throw KeyNotFoundException.
    /// </summary>
    public void Highlight(IReadOnlyList<GenericRiskGridCoordinate> coordinates)
    {
        int zIndex = 1;

        foreach (var item in cellContentByCoordinate.Values)
        {
            item.Highlight = false;
            Panel.SetZIndex(item, zIndex++);
        }

        foreach (var coordinate in coordinates.EnsureList())
        {
            var item = cellContentByCoordinate[coordinate];
            item.Highlight = true;
            Panel.SetZIndex(item, zIndex++);
        }
    }

    public void ClearHighlight()
    {
        Highlight(EmptyList<GenericRiskGridCoordinate>.Value);
    }

    private record struct XY(int Col, int Row) { }

    private sealed class XYComparer 
        : IEqualityComparer<XY>
    {
        public bool Equals(XY x, XY y)
        {
            return x.Col == y.Col && x.Row == y.Row;
        }

        public int GetHashCode(XY obj)
        {
            // Col plus 100 times Row: (3,2) gives 203; distinct cells such as (100,0) and (0,1)
            // share a hash and Equals keeps them apart.
            return obj.Col + (obj.Row * 100);
        }
    }

    private sealed class CellContent
        : Border
    {
        private readonly Brush defaultBorder;
        private readonly Brush highlightBorder;
        private readonly bool showBorder;

        private bool isHighlighted;

        private const double BORDER_THICKNESS = 1.0;

        public CellContent(Brush background,
                           Brush foreground,
                           Brush defaultBorder,
                           Brush highlightBorder,
                           bool showBorder)
        {
            this.defaultBorder = defaultBorder;
            this.highlightBorder = highlightBorder;
            this.showBorder = showBorder;

            this.Background = background;
            this.BorderBrush = showBorder ? defaultBorder : Brushes.Transparent;

            SetBorderThickness();
        }

        /// <summary>
        /// Negative margins push the border outward across the slot edge. Normal: thickness 1,
        /// margin -0.5, so neighbouring borders coincide on the shared edge. Highlighted: thickness
        /// 5, margin -4.5, so the inner edge stays 0.5 inside the slot, the content does not move,
        /// and the extra 4 units spill over neighbours.
        /// </summary>
        private void SetBorderThickness()
        {
            if (isHighlighted)
            {
                var margin = 5.0 - (BORDER_THICKNESS / 2.0);
                this.Margin = new(-margin);
                this.BorderThickness = new(5);
            }
            else
            {
                var margin = BORDER_THICKNESS / 2.0;
                this.Margin = new(-margin);
                this.BorderThickness = new(BORDER_THICKNESS);
            }
        }

        public bool Highlight
        {
            get => isHighlighted;
            set
            {
                // The flag is kept even without a border, so the getter reports it, but brush and
                // thickness only change for bordered cells.
                isHighlighted = value;

                if (showBorder)
                {
                    this.BorderBrush = value ? highlightBorder : defaultBorder;    
                    SetBorderThickness();
                }
            }
        }
    }
}
