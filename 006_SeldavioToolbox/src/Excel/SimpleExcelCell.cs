/*
 * An immutable cell holding text and a word-wrap flag. Empty is one shared blank cell without
 * wrap.
 */
namespace Seldavio.Toolbox.Excel;

public sealed record SimpleExcelCell(
  string Text,
  bool WordWrap
)
{
    public static readonly SimpleExcelCell Empty = new SimpleExcelCell(string.Empty, WordWrap: false);
}
