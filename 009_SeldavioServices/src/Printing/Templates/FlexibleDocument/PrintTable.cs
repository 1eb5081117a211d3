using System.Collections.Generic;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

/// <summary>
/// Aggregation of print table columns and cells.
/// </summary>
/// <param name="Columns">Columns of the table.</param>
/// <param name="TableContents">Table cell contents.</param>
/// <param name="Borders">Shared border attributes for all cells.</param>
public sealed record PrintTable
{
    /// <summary>
    /// Parameter names differ from the property names: columnPrintLayout sets Columns, cells sets
    /// TableContents and border sets Borders.
    /// </summary>
    public PrintTable(
        IReadOnlyList<PrintColumn> columnPrintLayout,
        IReadOnlyList<PrintTableCell> cells,
        PrintBorderSide border = PrintBorderSide.None)
    {
        Columns = columnPrintLayout;
        TableContents = cells;
        Borders = border;
    }

    public IReadOnlyList<PrintColumn> Columns { get; init; }
    public IReadOnlyList<PrintTableCell> TableContents { get; init; }
    public PrintBorderSide Borders { get; init; }
}

/// <summary>
/// Column in a print table.
/// </summary>
/// <param name="RelativeWidth">Relative width of the column.</param>
public sealed record PrintColumn(
    float RelativeWidth
);
