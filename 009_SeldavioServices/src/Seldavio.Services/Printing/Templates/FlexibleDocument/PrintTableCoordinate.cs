/*
 * Defines table cells and bare coordinates, both implementing IPrintTableCoordinate, so a cell
 * holds its column and row plus an optional paragraph, image, background and border. With only
 * column and row given, the constructor yields a text cell spanning one column and one row with no
 * border.
 */
namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public sealed record PrintTableCell : IPrintTableCoordinate
{
	public const int MIN_ROWSPAN = 1;
	public const int MIN_COLSPAN = 1;

	public PrintTableCell(
		int column,
		int row,
		PrintParagraph? paragraph = null,
		PrintTableCellType cellType = PrintTableCellType.Text,
		int columnSpan = MIN_COLSPAN,
		int rowSpan = MIN_ROWSPAN,
		PrintImageBlock? contentBlock = null,
		PrintColor? color = null,
		PrintBorderSide border = PrintBorderSide.None)
	{
		Column = column;
		Row = row;
		Paragraph = paragraph;
		CellType = cellType;
		ColumnSpan = columnSpan;
		RowSpan = rowSpan;
		// The contentBlock argument is stored as ImageBlock; every argument is copied as given,
		// with no range checks.
		ImageBlock = contentBlock;
		CellBackgound = color;
		Border = border;
	}

	public int Column { get; init; }
	public int Row { get; init; }
	public PrintParagraph? Paragraph { get; init; }
	public PrintTableCellType CellType { get; init; }
	public int ColumnSpan { get; init; }
	public int RowSpan { get; init; }
	public PrintImageBlock? ImageBlock { get; init; }
	public PrintColor? CellBackgound { get; init; }
	public PrintBorderSide Border { get; init; }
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
