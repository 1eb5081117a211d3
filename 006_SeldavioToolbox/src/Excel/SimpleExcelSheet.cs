/*
 * A sheet combines column widths with rows of cells. Empty shares one sheet with no columns and no
 * rows, built from EmptyList values.
 */
using System.Collections.Generic;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Toolbox.Excel;

public sealed record SimpleExcelSheet(
  IReadOnlyList<SimpleExcelColumn> Columns,
  IReadOnlyList<SimpleExcelRow> Rows
)
{
    public static readonly SimpleExcelSheet Empty = new SimpleExcelSheet(EmptyList<SimpleExcelColumn>.Value, EmptyList<SimpleExcelRow>.Value);
}
