/*
 * A row holds its cells as a read-only list, in order.
 */
using System.Collections.Generic;

namespace Seldavio.Toolbox.Excel;

public sealed record SimpleExcelRow(
  IReadOnlyList<SimpleExcelCell> Cells
)
{
}
