/*
 * A column described only by its width, with a column-count constant of 600.
 */
namespace Seldavio.Toolbox.Excel;

public sealed record SimpleExcelColumn(
  double Width
)
{
    public const int MAX_COLUMN_COUNT = 600;
}
