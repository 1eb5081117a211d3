/*
 * Removes empty rows from a table's cell layout. Compact checks that every span is at least 1.
 * CompactRecursive then finds rows that no cell starts or ends on and deletes them from the bottom
 * up. It shrinks spans that cross a deleted row and moves later cells up, then repeats until no
 * such row is left. The result is a copy of the table with only TableContents replaced.
 */
using Seldavio.Toolbox.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument
{
    public static class PrintTableExtensions
    {
        public static PrintTable Compact(this PrintTable table)
        {
            // With no cells there is nothing to compact, so the table is returned as it is.
            if (table.TableContents.IsNullOrEmpty()) return table;

            if (table.TableContents.Any(x => x.RowSpan < 1)) throw new Exception($"Minimum {nameof(PrintTableCell.RowSpan)} is {1}");
            if (table.TableContents.Any(x => x.ColumnSpan < 1)) throw new Exception($"Minimum {nameof(PrintTableCell.ColumnSpan)} is {1}");


            var resultCells = CompactRecursive(table.TableContents, 0);

            return table with { TableContents = resultCells };
        }

        private static IReadOnlyList<PrintTableCell> CompactRecursive(IReadOnlyList<PrintTableCell> source, int stack)
        {
            // Each deeper call follows a pass that removed at least one row, so passing 100 levels
            // stops with an exception.
            if (stack > 100)
                throw new Exception("Eternal loop?");

            var rowStartIndices = source.Select(x => x.Row).ToHashSet();
            var rowEndIndices = source.Select(x => x.Row + x.RowSpan - 1).ToHashSet();

            // One past the last row any cell reaches. A cell at row 3 with RowSpan 2 ends on row
            // 4, giving 5.
            var maxRow = rowEndIndices.Max() + 1;

            var emptyRows = new List<int>(maxRow);

            for (var i = 0; i < maxRow; i++)
            {
                // Rows lying strictly inside a tall span also count as empty, so compaction
                // shortens such spans.
                if (!rowStartIndices.Contains(i) && !rowEndIndices.Contains(i))
                    emptyRows.Add(i);
            }


            if (emptyRows.Count > 0)
            {
                // Going from the highest index down keeps the smaller indices still waiting valid
                // after each shift.
                foreach (var emptyRowIndex in emptyRows.OrderByDescending(x => x))
                {
                    var resultCells = new List<PrintTableCell>();

                    foreach (var cell in source)
                    {
                        if (cell.Row + cell.RowSpan - 1 < emptyRowIndex)
                        {
                            resultCells.Add(cell);
                        }
                        else if (cell.Row < emptyRowIndex)
                        {
                            // The cell starts above the removed row and reaches it, so it loses
                            // one row of span.
                            resultCells.Add(cell with { RowSpan = cell.RowSpan - 1 });
                        }
                        else // >
                        {
                            // No cell starts on an empty row, so this cell starts below it and
                            // moves up one.
                            resultCells.Add(cell with { Row = cell.Row - 1 });
                        }
                    }

                    source = resultCells;
                }

                // Checks the shifted cells again and returns them once a pass finds no empty row.
                return CompactRecursive(source, stack + 1);
            }

            return source;
        }
    }
}
