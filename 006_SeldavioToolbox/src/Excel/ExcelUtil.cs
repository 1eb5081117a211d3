/*
 * Converts between a single-sheet .xlsx workbook and the in-memory SimpleExcelSheet model using
 * the Open XML SDK. Writing builds a workbook with one worksheet, a shared string table and a
 * two-format stylesheet. It then emits one Row per input row, storing each text as a shared-string
 * index; a cell with empty text is skipped but still takes up a column position. Loading reads
 * only the first worksheet part, resolves shared-string indexes back to text, and rebuilds each
 * row as a dense cell list ordered by column. Both directions convert between zero-based column
 * indexes and letter references, capped at 600 columns.
 */
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Exceptions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Color = System.Drawing.Color;

#pragma warning disable CA2000 // Dispose objects before losing scope

namespace Seldavio.Toolbox.Excel
{
    using Font = DocumentFormat.OpenXml.Spreadsheet.Font;
    using Text = DocumentFormat.OpenXml.Spreadsheet.Text;

    public static class ExcelUtil
    {
        // ReSharper disable once InconsistentNaming
        private const int MAX_COLUMNS_PER_SHEET = 600;

        /// <summary>
        /// Creates a new workbook file from the sheet and refuses to replace an existing one.
        /// Column widths come from Columns by position and cells come from Rows; the two lists are
        /// not matched against each other.
        /// </summary>
        public static void WriteDocument(string filename, SimpleExcelSheet simpleExcelSheet)
        {
            // The existence check comes first so that SpreadsheetDocument.Create never replaces a
            // file that is already there.
            if (File.Exists(filename))
                throw new Exception("Cannot overwrite the file file " + filename);

            using (var spreadsheet = SpreadsheetDocument.Create(filename, SpreadsheetDocumentType.Workbook))
            {
                // Create the Excel apps parts
                WorkbookPart workbookpart = spreadsheet.AddWorkbookPart();
                workbookpart.Workbook = new Workbook();

                WorksheetPart worksheetPart = workbookpart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);

                var sharedStringTablePart = workbookpart.AddNewPart<SharedStringTablePart>();
                sharedStringTablePart.SharedStringTable = new SharedStringTable();
                // Maps each distinct text to its position in the shared string table, so repeated
                // texts share one entry; it has to start empty together with the table for the
                // positions to line up.
                var stringIndexes = new Dictionary<string, int>();

                // Width of columns
                var columns = new Columns();
                // Column elements use one-based Min/Max, and each width applies to exactly one
                // column; for example, the third SimpleExcelColumn becomes Min = Max = 3.
                uint colnum = 1;
                foreach (SimpleExcelColumn excelColumn in simpleExcelSheet.Columns)
                {
                    columns.Append(
                        new Column
                        {
                            Max = colnum,
                            Min = colnum,
                            Width = excelColumn.Width,
                            CustomWidth = true
                        });
                    colnum++;
                }

                // Columns is inserted as the first child because the worksheet schema requires it
                // to come before SheetData.
                worksheetPart.Worksheet.InsertAt(columns, 0);


                // Pages and sheets
                var sheets = workbookpart.Workbook.AppendChild(new Sheets());
                // The sheet is tied to the worksheet part through its relationship id; SheetId 1
                // and the fixed name fit a workbook that has a single sheet.
                var sheet = new Sheet { Id = spreadsheet.WorkbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "SELDAVIO translations" };
                sheets.Append(sheet);

                // Rows
                int rowindex = 0;
                // The stylesheet has to exist so that the StyleIndex values 0 and 1 used below
                // resolve to the cell formats defined in AddStyleSheet.
                AddStyleSheet(spreadsheet);
                foreach (SimpleExcelRow inrow in simpleExcelSheet.Rows)
                {
                    var outrow = new Row();
                    int colindex = 0;
                    foreach (SimpleExcelCell cell in inrow.Cells)
                    {
                        // Empty or null text produces no Cell element, but colindex still advances
                        // so later cells keep their column; for example, texts "a", "", "b" land
                        // in A1 and C1.
                        if (string.IsNullOrEmpty(cell.Text))
                        {
                            colindex++;
                            continue;
                        }

                        // Style 1 is the wrap-text format and style 0 the plain one, matching the
                        // order of the CellFormats in AddStyleSheet.
                        uint styleIndex = cell.WordWrap ? 1u : 0u;

                        // For example, colindex 2 and rowindex 0 give reference "C1". The stored
                        // cell value is the shared-string index written as text, not the text
                        // itself.
                        var cell2 = new Cell
                        {
                            CellReference = IndexToCellReference(colindex, rowindex),
                            StyleIndex = styleIndex,
                            DataType = CellValues.SharedString,
                            CellValue = new(GetValueHandleString(cell.Text, stringIndexes, sharedStringTablePart))
                        };

                        outrow.Append(cell2);

                        colindex++;
                    }

                    // Rows get no RowIndex and are appended in input order, so that order alone
                    // sets the sheet row numbers.
                    sheetData.Append(outrow);

                    rowindex++;
                }

                // Each part is saved explicitly before the package is saved, and the using block
                // then closes it.
                sharedStringTablePart.SharedStringTable.Save();
                workbookpart.Workbook.Save();
                spreadsheet.Save();
            }
        }

        /// <summary>
        /// Reads the first worksheet into a SimpleExcelSheet that has no column widths and
        /// unwrapped cells; throws FileNotFoundException when the file is missing.
        /// </summary>
        public static SimpleExcelSheet LoadDocument(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("Cannot find file " + filename);

            using (SpreadsheetDocument spreadsheet = SpreadsheetDocument.Open(filename, false))
            {
                WorkbookPart workbookPart = spreadsheet.WorkbookPart ?? spreadsheet.AddWorkbookPart(); //1
                // Only the first worksheet part is read, and First throws if there is no worksheet
                // part or the worksheet has no SheetData.
                SheetData sheetData = workbookPart.WorksheetParts.First().Worksheet.Elements<SheetData>().First(); //2

                var rows = new List<SimpleExcelRow>();
                // The shared string table may be absent; it is only dereferenced for cells typed
                // as shared strings.
                var sharedStringTablePart = workbookPart.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();

                // Rows are taken in document order and their RowIndex is not consulted, so a sheet
                // with rows 1 and 3 yields two consecutive rows.
                foreach (Row row in sheetData.Elements<Row>()) //3
                {
                    var cellByColIndex = new Dictionary<int, SimpleExcelCell>();
                    foreach (Cell cell in row.Elements<Cell>()) //4
                    {
                        // Only the letters of the reference are used; for example, "C7" gives
                        // column 2.
                        int colindex = CellReferenceToColIndex(cell.CellReference.Value);

                        string value;
                        // A cell of type "s" holds an index into the shared string table, so value
                        // "4" yields the fifth item's text. Other cells use their raw value, or an
                        // empty string when they have none.
                        if (((string)cell.DataType) == "s" && int.TryParse(cell.CellValue.Text, out int stringindex))
                        {
                            value = sharedStringTablePart.SharedStringTable.ElementAt(stringindex).InnerText;
                        }
                        else
                        {
                            value = cell.CellValue?.Text ?? string.Empty;
                        }

                        // A later cell with the same column replaces an earlier one, and WordWrap
                        // is read back as false.
                        cellByColIndex[colindex] = new(value, false);
                    }

                    // Cells are spread into a dense list from column 0 up to the highest filled
                    // column, with SimpleExcelCell.Empty in the gaps; for example, cells in B and
                    // D give Empty, B, Empty, D.
                    if (cellByColIndex.Count > 0)
                    {
                        rows.Add(new(
                            Enumerable
                                .Range(0, cellByColIndex.Max(x => x.Key) + 1)
                                .Select(x => cellByColIndex.TryGetValue(x, out SimpleExcelCell cell) ? cell : SimpleExcelCell.Empty)
                                .EnsureList()));
                    }
                    else
                    {
                        // A row with no cells still adds an entry, so the positions of the
                        // following rows are kept.
                        rows.Add(new(EmptyList<SimpleExcelCell>.Value));
                    }
                }

                return new(
                    EmptyList<SimpleExcelColumn>.Value,
                    rows);
            }
        }

        /// <summary>
        /// Adds a styles part with one default font, fill and border, plus two top-aligned cell
        /// formats: index 0 without wrapping and index 1 with wrapping. WriteDocument relies on
        /// this order for its StyleIndex values.
        /// </summary>
        private static WorkbookStylesPart AddStyleSheet(SpreadsheetDocument spreadsheet)
        {
            WorkbookStylesPart newStyleSheet = spreadsheet.WorkbookPart.AddNewPart<WorkbookStylesPart>();
            Stylesheet stylesheet = new ();
            stylesheet.Append(new Fonts(new Font()));
            stylesheet.Append(new Fills(new Fill()));
            stylesheet.Append(new Borders(new Border()));
            stylesheet.Append(new CellFormats(
                new CellFormat(new Alignment() { WrapText = false, Vertical = VerticalAlignmentValues.Top })
                {
                    FontId = 0,
                    FillId = 0,
                    BorderId = 0
                },
                new CellFormat(new Alignment() { WrapText = true, Vertical = VerticalAlignmentValues.Top })
                {
                    FontId = 0,
                    FillId = 0,
                    BorderId = 0,
                }));

            newStyleSheet.Stylesheet = stylesheet;
            newStyleSheet.Stylesheet.Save();

            return newStyleSheet;
        }

        /// <summary>
        /// Builds an A1-style reference from zero-based indexes; under the 600-column cap the loop
        /// runs at most once. For example, colindex 27 gives number 1 ("A") and remainder 1 ("B"),
        /// so with rowindex 4 the result is "AB5".
        /// </summary>
        private static String IndexToCellReference(int colindex, int rowindex)
        {
            Assert.IsTrue(colindex < MAX_COLUMNS_PER_SHEET, $"Too many columns ({MAX_COLUMNS_PER_SHEET})");

            var letters = new List<char>();

            while (colindex >= 26)
            {
                int number = colindex / 26;
                colindex -= number * 26;
                letters.Add((char)(number + 65 - 1));
            }

            letters.Add((char)(colindex + 65));

            return new string(letters.ToArray()) + (rowindex + 1);
        }

        /// <summary>
        /// Reads the letters as a bijective base-26 number, ignoring digits and case, then
        /// subtracts one. For example, "AB5" gives 1*26+2 = 28, minus 1 = 27. Throws when the
        /// result reaches the column cap.
        /// </summary>
        private static int CellReferenceToColIndex(string cellReference)
        {
            var nums = cellReference.ToUpper().Where(char.IsLetter).Select(x => x - 65 + 1).ToArray();

            int result = 0;
            foreach (int num in nums)
            {
                result *= 26;
                result += num;
            }
            result--;

            Assert.IsTrue(result < MAX_COLUMNS_PER_SHEET, $"Too many columns ({MAX_COLUMNS_PER_SHEET})");

            return result;
        }

        /// <summary>
        /// Returns the shared-string index for a value and appends a new SharedStringItem only for
        /// text not seen before; null is stored as an empty string.
        /// </summary>
        private static string GetValueHandleString(string? value, Dictionary<string, int> existingValues, SharedStringTablePart sharedStringTablePart)
        {
            value ??= string.Empty;

            if (!existingValues.TryGetValue(value, out int stringIndex))
            {
                // Insert the text into the SharedStringTablePart.
                sharedStringTablePart.SharedStringTable.AppendChild(new SharedStringItem(new Text(value)));
                // The new index is the dictionary size before insertion, which equals the item's
                // position in the table as long as both grew only through this method. For
                // example, the first three distinct texts get 0, 1 and 2, and a repeat of the
                // first returns 0.
                stringIndex = existingValues.Count;
                existingValues[value] = stringIndex;
            }

            // Refer to the string table entry at stringIndex.
            return stringIndex.ToString();
        }
    }
}
