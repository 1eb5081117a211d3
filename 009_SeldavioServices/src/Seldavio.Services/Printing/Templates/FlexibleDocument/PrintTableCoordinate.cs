namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public sealed record PrintTableCell(
	int Column,
	int Row,
	PrintParagraph? Paragraph = null,
	PrintTableCellType CellType = PrintTableCellType.Text,
	int ColumnSpan = MIN_COLSPAN,
	int RowSpan = MIN_ROWSPAN,
	PrintImageBlock? ImageBlock = null,
	PrintColor? CellBackgound = null,
	PrintBorderSide Border = PrintBorderSide.None
) : IPrintTableCoordinate
{
	public const int MIN_ROWSPAN = 1;
	public const int MIN_COLSPAN = 1;
}

/// <summary>
/// Record allowing linking a text cell to a specific coordinate.
/// </summary>
/// <param name="Column">Column</param>
/// <param name="Row">Row</param>
public sealed record PrintTableCoordinate(
	int Column,
	int Row
) : IPrintTableCoordinate;
