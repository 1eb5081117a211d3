/*
 * Turns the printing layer's page setup, headers, footers, paragraphs, image blocks and tables
 * into DevExpress report bands and controls, then exports the built report to PDF or DOCX bytes. A
 * caller normally runs SetupPage first, since its out docWidth (printable width in hundredths of
 * an inch) is the width every later builder lays controls out against. SetupTitles builds the
 * report, page header and page footer bands through GetHeaderFooterControl, which in turn uses
 * GetPictureBox and the alignment converters. Many controls only get their final width, height or
 * style in BeforePrint or PrintOnPage handlers, so sizes set at construction are provisional until
 * the report is rendered. The export methods call CreateDocument themselves and turn any exception
 * into a failed OperationResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Services.Printing.Templates;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using System.Drawing;
using DevExpress.Drawing.Printing;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using DevExpress.Drawing;
using DevExpress.XtraPrinting.Drawing;
using Seldavio.Toolbox.Images;
using Seldavio.Toolbox.Collections;
using System.ComponentModel;
using System.IO;
using Seldavio.Services;
using Seldavio.Toolbox.Logging;

namespace Seldavio.Printing.DevExpressPdf;

public static class DevExpressReportUtils
{
    #region ::[fields]::

    /// <summary>
    /// Used only by the two export methods to log exceptions before they are returned as failed
    /// results.
    /// </summary>
    private static readonly ILogger logger = Toolbox.Logging.Logger.GetLogger(typeof(DevExpressReportUtils));

    /// <summary>
    /// Used whenever a print image has no MaxWidthMillimeters; 40 mm is about 157.48 report units.
    /// </summary>
    private const float DEFAULT_HEADER_FOOTER_IMAGE_WIDTH_MM = 40;

    private const float IMAGE_MARGIN = 10;

    /// <summary>
    /// Looked up only for portrait pages; a size not listed here, or any landscape page, gets a
    /// custom paper kind with explicit dimensions.
    /// </summary>
    private static readonly Dictionary<PrintSize, DXPaperKind> KNOWN_PAPER_KINDS = new(PrintSizeComparer.Instance)
    {
        { PrintSize.A4, DXPaperKind.A4 },
        { PrintSize.A3, DXPaperKind.A3 },
        { PrintSize.USLetter, DXPaperKind.Letter },
    };

    #endregion

    #region ::[converters]::

    #region ::[TextAlignment]::

    /// <summary>
    /// Marker text put into the generated page-number entry; GetHeaderFooterControl recognises the
    /// cell by this text and replaces it while each page is printed.
    /// </summary>
    private const string PAGE_NUMBER = "#PAGE_NUMBER#";

    /// <summary>
    /// Width is reassigned in BeforePrint, so it wins over any width the layout gave the control
    /// after construction, on every rendering.
    /// </summary>
    public static void AdjustWidthOnPrint(this XRControl control, float width)
    {
        control.BeforePrint += (s, e) => { control.WidthF = width; };
    }

    /// <summary>
    /// The delegate is evaluated on each BeforePrint rather than once, so the width can depend on
    /// values only known at print time.
    /// </summary>
    public static void AdjustWidthOnPrint(this XRControl control, Func<float> width)
    {
        control.BeforePrint += (s, e) =>
        {
            control.WidthF = width.Invoke();
        };
    }

    /// <summary>
    /// Returns a failed result instead of throwing, both when the PDF options fail validation and
    /// when building or exporting throws.
    /// </summary>
    public static OperationResult<BinaryPrintDocument> ExportPdf(this XtraReport report, PrintDocHeader? header)
    {
        try
        {
            // These options belong to the report, so the settings below stay on the report object
            // after the call.
            var exportOptions = report.ExportOptions.Pdf;
            exportOptions.ConvertImagesToJpeg = false;
            exportOptions.ImageQuality = PdfJpegImageQuality.Medium;
            exportOptions.PdfACompatibility = PdfACompatibility.PdfA3a;

            // With a null header, Application and Title fall back to the application name and the
            // other fields to empty strings.
            exportOptions.DocumentOptions.Application = header?.Application ?? ApplicationConstants.APPLICATION_NAME;
            exportOptions.DocumentOptions.Author = header?.Author ?? String.Empty;
            exportOptions.DocumentOptions.Keywords = String.Empty;
            exportOptions.DocumentOptions.Producer = header?.Producer ?? String.Empty;
            exportOptions.DocumentOptions.Subject = header?.Subject ?? String.Empty;
            exportOptions.DocumentOptions.Title = header?.Title ?? ApplicationConstants.APPLICATION_NAME;

            // Validation runs before CreateDocument so invalid options fail without rendering any
            // pages.
            var errors = exportOptions.Validate();
            if (errors.Count > 0)
            {
                var errValue = string.Join(Environment.NewLine, errors);
                Console.WriteLine(errValue); //testing purposes
                return OperationResult<BinaryPrintDocument>.GetFail(errValue.DontTranslate());
            }

            // Pages must be generated before ExportToPdf; this also fires the BeforePrint and
            // PrintOnPage handlers that finish sizes, styles and page numbers.
            report.CreateDocument();
            using var outputStream = new MemoryStream();
            report.ExportToPdf(outputStream, exportOptions);

            return new BinaryPrintDocument(outputStream.ToArray(), BinaryPrintDocumentType.Pdf).AsSuccess();
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            return ex.Message.AsFail<BinaryPrintDocument>();
        }
    }

    /// <summary>
    /// Same flow as ExportPdf but with DOCX options and no option validation step; exceptions are
    /// logged and returned as a failed result.
    /// </summary>
    public static OperationResult<BinaryPrintDocument> ExportWordDocx(this XtraReport report, PrintDocHeader? header)
    {
        try
        {
            var exportOptions = report.ExportOptions.Docx;

            exportOptions.DocumentOptions.Author = header?.Author ?? String.Empty;
            exportOptions.DocumentOptions.Keywords = String.Empty;
            exportOptions.DocumentOptions.Subject = header?.Subject ?? String.Empty;
            exportOptions.DocumentOptions.Title = header?.Title ?? ApplicationConstants.APPLICATION_NAME;

            report.CreateDocument();
            using var outputStream = new MemoryStream();
            report.ExportToDocx(outputStream, exportOptions);

            return new BinaryPrintDocument(outputStream.ToArray(), BinaryPrintDocumentType.WordDocx).AsSuccess();
        }
        catch (Exception ex)
        {
            logger.Error(ex);
            return ex.Message.AsFail<BinaryPrintDocument>();
        }
    }

    /// <summary>
    /// Copies font, colors and padding from the style; any later change, such as in DressUpLabel,
    /// must come after this call or it gets overwritten.
    /// </summary>
    public static void SetStyle(this XRControl control, DevExpressStyle style)
    {
        control.Font = style.Font;
        control.ForeColor = style.ForegroundColor;
        control.BackColor = style.BackgroundColor;
        control.Padding = style.DefaultPadding;
    }

    /// <summary>
    /// docWidth is the page width minus left and right margins, in hundredths of an inch; example:
    /// A4 portrait with 20 mm side margins gives (210 - 40) / 25.4 * 100 ≈ 669.29.
    /// </summary>
    public static void SetupPage(this XtraReport report, PrintPageSetup setup, DevExpressTheme theme, out float docWidth)
    {
        report.SetStyle(theme.DefaultStyle);

        // All MillimeterToReportUnits values assume this unit, so the unit must be set before page
        // sizes and margins are assigned.
        report.ReportUnit = ReportUnit.HundredthsOfAnInch;

        if (setup.Orientation == PrintOrientation.Portrait)
        {
            if (KNOWN_PAPER_KINDS.TryGetValue(setup.Size, out var paperKind))
            {
                report.PaperKind = paperKind;
            }
            else
            {
                report.PaperKind = DXPaperKind.Custom;
                report.PageWidth = (int) MillimeterToReportUnits(setup.Size.WidthMillimeters);
                report.PageHeight = (int) MillimeterToReportUnits(setup.Size.HeightMillimeters);
            }

            docWidth = MillimeterToReportUnits(setup.Size.WidthMillimeters - setup.Margins.LeftMillimeters - setup.Margins.RightMillimeters);
        }
        else
        {
            // Landscape swaps the size's width and height and always uses a custom paper kind,
            // even for A4, A3 or Letter.
            report.PaperKind = DXPaperKind.Custom;
            report.PageWidth = (int)MillimeterToReportUnits(setup.Size.HeightMillimeters);
            report.PageHeight = (int)MillimeterToReportUnits(setup.Size.WidthMillimeters);

            // In landscape the usable width is derived from the size's height, matching the
            // swapped page width.
            docWidth = MillimeterToReportUnits(setup.Size.HeightMillimeters - setup.Margins.LeftMillimeters - setup.Margins.RightMillimeters);
        }

        report.Margins = FromPrintMargin(setup.Margins);
    }

    /// <summary>
    /// Converts to hundredths of an inch: 25.4 mm gives 100, 210 mm gives about 826.77.
    /// </summary>
    public static float MillimeterToReportUnits(double millimeter) => ((float)millimeter) / 25.4F * 100.0F;

    private static DXMargins FromPrintMargin(PrintMargin margin) => new DXMargins
    (
        MillimeterToReportUnits(margin.LeftMillimeters),
        MillimeterToReportUnits(margin.RightMillimeters),
        MillimeterToReportUnits(margin.TopMillimeters),
        MillimeterToReportUnits(margin.BottomMillimeters)
    );

    /// <summary>
    /// Builds a first-page title band, a page header shown on all pages but the first, and a page
    /// footer, all sized to docWidth.
    /// </summary>
    public static void SetupTitles(this XtraReport report, float docWidth, IPrintDocumentWithHeaderFooterAndTitle headerFooterAndTitle, ImageLookup imageLookup, DevExpressTheme theme, PrintImageColorType colorType)
    {
        // The height is a fixed 30.8333 label height plus 10; it is not recomputed when a header
        // control is placed above the title.
        var reportHeader = new ReportHeaderBand
        {
            Name = "ReportHeader",
            HeightF = 30.8333F + 10, // fixed
        };

        var lblTitle = new XRLabel
        {
            Text = headerFooterAndTitle.Title.Text,
            LocationFloat = new(0, 7.708327F), // fixed
            Multiline = true,
            Padding = new(2, 2, 0, 0, 100F),
            SizeF = new(docWidth, 30.8333F), // fixed
            TextAlignment = headerFooterAndTitle.Title.HorizontalTextAlignmen.ToTextAlignment(),
        };
        // The title label is styled with theme.Title during the report's BeforePrint, which
        // replaces any font set on it before that point.
        var titleStyle = theme.GetHeaderStyle(headerFooterAndTitle.Title.FormatAsHeaderLevel ?? 0);
        report.BeforePrint += (s, e) => lblTitle.SetStyle(theme.Title);

        // The first page shows the report header band instead, so the page header is suppressed
        // there.
        var pageHeader = new PageHeaderBand
        {
            PrintOn = PrintOnPages.AllPagesExceptFirst,
            Name = "PageHeader",
        };

        if (headerFooterAndTitle.PageHeader != null)
        {
            // The header control's height is only final once printed, so the band height is taken
            // from it in BeforePrint, plus 10 of spacing.
            var hc = headerFooterAndTitle.PageHeader.GetHeaderFooterControl(docWidth, imageLookup, theme, colorType);
            if (hc != null)
            {
                pageHeader.Controls.Add(hc);

                pageHeader.BeforePrint += (object? o, CancelEventArgs e) =>
                {
                    pageHeader.HeightF = hc.HeightF + 10; // fixed
                };
            }

            // A second, separate control is built from the same header definition for the report
            // header band, so the first page still shows the page header content above the title.
            var dhc = headerFooterAndTitle.PageHeader.GetHeaderFooterControl(docWidth, imageLookup, theme, colorType);
            if (dhc != null)
            {
                reportHeader.Controls.Add(dhc);

                // Pushes the title below the first-page header copy with 10 units of spacing.
                lblTitle.TopF = dhc.HeightF + 10; // fixed
            }
        }

        var pageFooter = new PageFooterBand
        {
            Name = "PageFooter",
        };
        if (headerFooterAndTitle.PageFooter != null)
        {
            // The footer band takes exactly the footer control's height at print time, with no
            // extra spacing.
            var fc = headerFooterAndTitle.PageFooter.GetHeaderFooterControl(docWidth, imageLookup, theme, colorType);
            if (fc != null)
            {
                pageFooter.Controls.Add(fc);

                pageFooter.BeforePrint += (object? o, CancelEventArgs e) =>
                {
                    pageFooter.HeightF = fc.HeightF; // fixed
                };
            }
        }

        ((ISupportInitialize)report).BeginInit();
        // Bands and the title label are added between BeginInit and EndInit so the report sees the
        // new structure as one initialisation.
        reportHeader.Controls.AddRange(new XRControl[] { lblTitle });
        report.Bands.AddRange(new Band[] { pageHeader, reportHeader, pageFooter });
        ((ISupportInitialize)report).EndInit();
    }
    #endregion

    /// <summary>
    /// For black-and-white output the raw bytes are converted to grayscale before decoding, so the
    /// returned image is already gray.
    /// </summary>
    public static DXImage ImageFromBytes(this byte[] data, PrintImageColorType colorType)
    {
        if (colorType == PrintImageColorType.BlackAndWhite)
        {
            data = data.MakeGrayScale();
        }

        using var ms = new MemoryStream(data);

        return DXImage.FromStream(ms);
    }

    /// <summary>
    /// Returns a 1x1 box for an empty image, a red square of the configured width when the image id
    /// is not found in the lookup, and otherwise a zoomed picture.
    /// </summary>
    public static XRPictureBox GetPictureBox(this PrintImage printImage, ImageLookup imageLookup, PrintImageColorType colorType)
    {
        var pictureBox = new XRPictureBox
        {
            BackColor = Color.Transparent,
            Sizing = ImageSizeMode.ZoomImage,
        };

        if (printImage.IsNullOrEmpty())
        {
            pictureBox.SizeF = new(1, 1);
        }
        else
        {
            // MaxWidthMillimeters defaults to 40 mm, so without a setting every found image is
            // about 157.48 units wide.
            var width = MillimeterToReportUnits(printImage.MaxWidthMillimeters ?? DEFAULT_HEADER_FOOTER_IMAGE_WIDTH_MM);
            if (imageLookup.TryGetData(printImage.ImageId, out var data))
            {
                var sourceImage = data.ImageFromBytes(colorType);
                pictureBox.ImageSource = new ImageSource(sourceImage);

                // Height keeps the source aspect ratio; an 800x400 image at width 157.48 gets
                // height 78.74.
                pictureBox.SizeF = new(width, width * sourceImage.Height / sourceImage.Width);
            }
            else
            {
                pictureBox.BackColor = Color.Red;
                pictureBox.SizeF = new(width, width);
            }
        }

        return pictureBox;
    }

    /// <summary>
    /// Returns null for a null definition or one with neither content nor image; otherwise a table,
    /// a picture, or a panel holding both side by side.
    /// </summary>
    public static XRControl? GetHeaderFooterControl(this PrintPageHeaderFooter? printPageHeaderFooter, float docWidth, ImageLookup imageLookup, DevExpressTheme theme, PrintImageColorType colorType)
    {
        if (printPageHeaderFooter == null)
        {
            return null;
        }

        var content = printPageHeaderFooter.Content.Compact();

        // Adds a page-number entry computed from the existing grid, so page numbering takes part
        // in the same column layout as the rest of the content.
        if (printPageHeaderFooter.ShowPageNumber)
        {
            // maxCol is one past the last column any entry covers; for entries spanning columns
            // 0-0, 1-2 and 0-0 it is 3.
            var maxCol = content.IsNullOrEmpty() ? 0 : content.Max(x => x.Col + x.ColSpan);
            // Only entries in row 0 are kept here, despite the variable name.
            var contentWithoutFirst = content.Where(x => x.Row == 0).EnsureList();
            // Takes the larger of row 0's end column and maxCol - 1; with row 0 ending at 3 and
            // maxCol 3 this gives max(3, 2) = 3.
            var maxColLast = Math.Max(contentWithoutFirst.IsNullOrEmpty() ? 0 : contentWithoutFirst.Max(x => x.Col + x.ColSpan), maxCol - 1);

            const float MIN_REL_WIDTH = 1F;
            // Relative width for the page-number entry is one eighth of the total relative width,
            // but never below 1; a total of 16 gives 2, a total of 4 gives 1.
            var sum = Math.Max(MIN_REL_WIDTH, content.IsNullOrEmpty() ? MIN_REL_WIDTH : content.Sum(x => x.RelativeWidth) / 8);

            content = content.Append(new PrintPageHeaderFooterContent(string.Empty, PAGE_NUMBER, 0, maxColLast, 1, sum)).EnsureList();
        }

        // Both counts are zero for empty content; the grid size comes from the largest row index
        // and the largest column end.
        var rowCount = content.IsNullOrEmpty() ? 0 : content.Max(x => x.Row) + 1;
        var sourceColumnCount = content.IsNullOrEmpty() ? 0 : content.Max(x => x.Col + x.ColSpan);

        var hasImage = !printPageHeaderFooter.Image.IsNullOrEmpty();

        if (sourceColumnCount == 0 && !hasImage)
        {
            return null;
        }

        // Image width is converted from millimetres; the table then gets the remaining width minus
        // 10 units of gap.
        var imageWidth = hasImage ? MillimeterToReportUnits(printPageHeaderFooter.Image.MaxWidthMillimeters ?? DEFAULT_HEADER_FOOTER_IMAGE_WIDTH_MM) : 0;

        XRTable? table = null;
        List<float> colWidths = new();
        var dynamicWidth = docWidth;

        if (hasImage)
        {
            dynamicWidth = docWidth - imageWidth - 10;
        }

        if (content.Count > 0)
        {
            table = new XRTable();
            table.AdjustWidthOnPrint(dynamicWidth);

            // Each source column takes the largest relative width among its entries; a column
            // index with no entry starting in it gets width 0 below.
            var maxWidthByCol = content.GroupBy(x => x.Col).ToDictionary(x => x.Key, x => x.Max(c => c.RelativeWidth));
            var relativeSum = maxWidthByCol.Values.Sum();

            // When relative widths sum to zero or less, the width is split evenly across all
            // columns.
            if (relativeSum <= 0)
            {
                colWidths.AddRange(Enumerable.Range(0, sourceColumnCount).Select(x => dynamicWidth / sourceColumnCount));
            }
            else
            {
                // Example: dynamicWidth 532.52 with relative widths 1 and 3 gives columns of
                // 133.13 and 399.39.
                colWidths.AddRange(Enumerable.Range(0, sourceColumnCount).Select(x => dynamicWidth * (maxWidthByCol.TryGetValue(x, out var width) ? width : 0) / relativeSum));
            }

            // Each source row becomes two table rows: one for labels and one for texts, with
            // matching cell widths.
            for (int row = 0; row < rowCount; row++)
            {
                var rowContents = content.Where(x => x.Row == row).EnsureList();

                var firstRow = new XRTableRow();
                var secondRow = new XRTableRow();

                for (int col = 0; col < colWidths.Count; col++)
                {
                    var rowContent = rowContents.Where(x => x.Col == col).EnsureList();
                    // Two entries starting at the same row and column make the layout ambiguous,
                    // so building fails with the conflicting texts in the message.
                    if (rowContent.Count > 1)
                    {
                        throw new Exception($"{rowContent.Count} cell content definitions in row={row}, col={col} (\"{string.Join("\", \"", rowContent.Select(x => x.Text))}\")");
                    }

                    if (rowContent.Count == 1)
                    {
                        // A spanning entry's cell width is the sum of the column widths it covers,
                        // e.g. columns of 100 and 150 with span 2 give 250.
                        var width = Enumerable.Range(col, rowContent[0].ColSpan).Sum(x => colWidths[x]);

                        firstRow.Cells.Add(new XRTableCell { WidthF = width, Text = rowContent[0].Label });

                        var cell = new XRTableCell { WidthF = width, Text = rowContent[0].Text };
                        if (rowContent[0].Text == PAGE_NUMBER)
                        {
                            cell.TextAlignment = TextAlignment.TopRight;
                            // Page numbers are written per rendered page as one-based index and
                            // total; page index 2 of 12 prints "3 (12)".
                            cell.PrintOnPage += (s, e) =>
                            {
                                cell.Text = $"{e.PageIndex + 1} ({e.PageCount})";
                            };
                        }
                        else
                        {
                            cell.Text = rowContent[0].Text;
                        }
                        secondRow.Cells.Add(cell);
                    }
                    else if (!rowContents.Any(x => x.Col < col && !(x.Col + x.ColSpan <= col)))
                    {
                        firstRow.Cells.Add(new XRTableCell { WidthF = colWidths[col] });
                        secondRow.Cells.Add(new XRTableCell { WidthF = colWidths[col] });
                    }
                }

                // Styles are applied at print time, with the label row and text row each getting
                // their own theme style.
                table.BeforePrint += (s, e) =>
                {
                    foreach (var cell in firstRow.Cells.OfType<XRTableCell>())
                    {
                        cell.SetStyle(theme.PageHeaderFooterLabel);
                    }
                    foreach (var cell in secondRow.Cells.OfType<XRTableCell>())
                    {
                        cell.SetStyle(theme.PageHeaderFooterText);
                    }
                };
                table.Rows.Add(firstRow);
                table.Rows.Add(secondRow);
            }

            table.EndInit();
        }

        XRPictureBox? pictureBox = null;

        if (hasImage)
        {
            pictureBox = printPageHeaderFooter.Image.GetPictureBox(imageLookup, colorType);
            // Header and footer images are capped at 60 units high, keeping aspect ratio; a
            // 157.48x78.74 box becomes about 120x60.
            if (pictureBox.HeightF > 60)
            {
                var ratio = pictureBox.WidthF / pictureBox.HeightF;
                pictureBox.HeightF = 60;
                pictureBox.WidthF = 60 * ratio;
            }
        }

        if (pictureBox != null && table != null)
        {
            // The panel's height is only known at print time, so it is set to the taller of
            // picture and table in BeforePrint.
            XRPanel panel = new XRPanel { WidthF = docWidth };
            panel.AdjustWidthOnPrint(docWidth);
            panel.BeforePrint += (s, e) =>
            {
                panel.SizeF = new(docWidth, Math.Max(pictureBox.HeightF, table.HeightF));
            };

            pictureBox.LocationF = new PointF(0F, 0F);
            // The table starts right of the picture with 10 units of gap, matching the 10
            // subtracted when dynamicWidth was computed.
            table.LocationF = new PointF(pictureBox.WidthF + 10, 0F); // after Picture

            panel.Controls.Add(pictureBox);
            panel.Controls.Add(table);

            return panel;
        }
        else
        {
            if (pictureBox != null)
            {
                return pictureBox;
            }
            return table;
        }
    }
    #endregion

    #region ::[content converters]::

    /// <summary>
    /// Lays images out left to right and wraps to a new line when the next image would not fit in
    /// width; each image is first shrunk to fit maxHeight.
    /// </summary>
    public static XRControl GetImageContainerControl(this PrintImageBlock imageBlock, float width, float maxHeight, ImageLookup imageLookup, PrintImageColorType colorType, PrintImageSizeType sizeType)
    {
        var pictureBoxes = new List<XRPictureBox>();

        var offsetY = 0F;
        var offsetX = 0F;

        foreach (var image in imageBlock.Images)
        {
            var pictureBox = image.GetPictureBox(imageLookup, colorType);

            // Scales both sides by the same factor; a 300x400 box with maxHeight 200 becomes
            // 150x200.
            if (pictureBox.HeightF > maxHeight)
            {
                var ratio = maxHeight / pictureBox.HeightF;
                pictureBox.SizeF = new SizeF(pictureBox.SizeF.Width * ratio, pictureBox.SizeF.Height * ratio);
            }
            // Wrapping never happens for the first image, so an image wider than the container
            // still gets a line of its own.
            if (pictureBoxes.Count > 0 && offsetX > 0 && offsetX + 10 + pictureBox.WidthF > width)
            {
                // The new line starts 10 below the lowest bottom edge of all boxes placed so far;
                // example with width 500: boxes of 300 and 250 give 310 + 10 + 250 = 570 > 500, so
                // the second wraps.
                offsetY = pictureBoxes.Max(x => x.TopF + x.HeightF + 10); // larger margin for image
                offsetX = 0;
            }

            pictureBox.LocationF = new PointF(offsetX, offsetY);
            pictureBoxes.Add(pictureBox);
            offsetX += pictureBox.WidthF + 10; // larger margin for image
        }

        var panel = new XRPanel();
        panel.AdjustWidthOnPrint(width);
        panel.Controls.AddRange(pictureBoxes.ToArray());
        return panel;
    }

    /// <summary>
    /// Builds a free-standing paragraph label with the theme's paragraph style and no table
    /// padding.
    /// </summary>
    public static XRLabel GetLabelControl(this PrintParagraph paragraph, float width, DevExpressTheme theme)
    {
        var lblText = new XRLabel();
        DressUpLabel(lblText, paragraph, width, theme.Paragraph, theme, false);

        return lblText;
    }

    /// <summary>
    /// Shared by standalone paragraphs and table cells, whose cells are passed in as labels; a null
    /// paragraph yields an empty, styled label with default alignment and padding.
    /// </summary>
    private static void DressUpLabel(XRLabel lblText, PrintParagraph paragraph, float width, DevExpressStyle style, DevExpressTheme theme, bool isInTableWithBorders)
    {
        lblText.Text = paragraph?.Text ?? string.Empty;
        lblText.Multiline = true;

        // The style is applied first so the paragraph options below can override its font, padding
        // and color.
        lblText.SetStyle(style);

        if (paragraph != null)
        {
            // Bold and italic are added to the existing font style, so both flags together give
            // bold italic.
            if (paragraph.Options.IsFlagSet(ParagraphOptions.Bold))
            {
                lblText.Font = new(lblText.Font.Name, lblText.Font.Size, lblText.Font.Style | DXFontStyle.Bold);
            }
            if (paragraph.Options.IsFlagSet(ParagraphOptions.Italic))
            {
                lblText.Font = new(lblText.Font.Name, lblText.Font.Size, lblText.Font.Style | DXFontStyle.Italic);
            }

            // Left and right padding from the style are kept; only top and bottom change, with
            // browse padding taking priority over table padding.
            if (paragraph.Options.IsFlagSet(ParagraphOptions.BrowseParagraphPadding))
            {
                lblText.Padding = new(lblText.Padding.Left, lblText.Padding.Right, 15, 22);
            }
            else if (isInTableWithBorders)
            {
                lblText.Padding = new(lblText.Padding.Left, lblText.Padding.Right, 6, 5);
            }
            else
            {
                lblText.Padding = new(lblText.Padding.Left, lblText.Padding.Right, 3, 2);
            }

            if (paragraph.Options.IsFlagSet(ParagraphOptions.UsePreformattedText))
            {
                // Preformatted text switches to the theme's monospaced font but keeps size and
                // bold or italic.
                lblText.Font = new(theme.MonospacedFont, lblText.Font.Size, lblText.Font.Style);
            }

            if (paragraph.TextColor is not null)
            {
                lblText.ForeColor = paragraph.TextColor.Value.ToDrawingColor();
            }

            lblText.TextAlignment = paragraph.ToTextAlignment();
        }

        // Registered last so the final width is reapplied at print time regardless of earlier
        // layout.
        lblText.AdjustWidthOnPrint(width);
    }

    /// <summary>
    /// Builds a DevExpress table from positioned cells with row and column spans, filling gaps with
    /// empty cells so every row spans the full width.
    /// </summary>
    public static XRControl GetTableControl(this PrintTable table, float width, DevExpressTheme theme, ImageLookup imageLookup, bool printImages, PrintImageColorType colorType, PrintImageSizeType sizeType)
    {
        // Cells start at this small height and rely on CanGrow to expand to their content.
        const int MAX_ROW_HEIGHT = 5;

        var tableWidth = width;

        var tableContainer = new XRTable { WidthF = tableWidth };
        var borders = ToBorderSide(table.Borders);
        tableContainer.Borders = borders;
        tableContainer.BorderColor = theme.TableBorderColor;
        tableContainer.BorderWidth = theme.TableBorderWidth;

        tableContainer.BeginInit();

        if (!table.TableContents.IsNullOrEmpty())
        {
            Dictionary<IPrintTableCoordinate, PrintTableCell> tableContentMapping = new(PrintTableCoordinateComparer.Instance);

            var rowCount = 0;
            foreach (var item in table.TableContents)
            {
                // The row count is the furthest row any cell reaches including its row span.
                rowCount = Math.Max(rowCount, item.Row + item.RowSpan);

                // The mapping uses a coordinate comparer, so two cells at the same row and column
                // are rejected before layout.
                if (tableContentMapping.TryGetValue(item, out var existingContent))
                {
                    throw new Exception($"Cannot put more than one content in one cell {item.Column},{item.Row}");
                }
                else
                {
                    tableContentMapping[item] = item;
                }
            }

            var totalColWidth = table.Columns.Sum(x => x.RelativeWidth);
            // Widths are truncated to whole units; three equal columns in 500 give 166 each.
            var columnWidths = table.Columns.Select(x => (int)(tableWidth * x.RelativeWidth / totalColWidth)).ToArray();

            // The table width is reset to the sum of truncated widths, 498 in that example, so
            // table and cells agree.
            tableWidth = columnWidths.Sum();

            //DevExpress: For the Table.AddCell() method, the width of the added cell must be larger than zero...
            float getCombinedCellWidth(int column, int columnSpan)
            {
                if (columnSpan <= 1)
                {
                    return columnWidths[column];
                }

                return columnWidths.Skip(column).Take(columnSpan).Sum();
            }

            // emptyCells maps coordinates below a row-spanning cell to that cell; occupiedCells
            // records every coordinate a cell already covers.
            var emptyCells = new Dictionary<IPrintTableCoordinate, PrintTableCell>();
            var occupiedCells = new HashSet<IPrintTableCoordinate>();

            for (var row = 0; row < rowCount; row++)
            {
                var tableRow = new XRTableRow();

                for (var col = 0; col < columnWidths.Length; col++)
                {
                    var coordinate = new PrintTableCoordinate(col, row);
                    if (tableContentMapping.TryGetValue(coordinate, out var cellContent))
                    {
                        // A cell whose origin is already in the occupied set overlaps an earlier
                        // span, which is an error.
                        if (!occupiedCells.Add(cellContent))
                        {
                            throw new Exception($"Overlapping content in cell {coordinate.Column}, {coordinate.Row}");
                        }

                        var combinedCellWidth = getCombinedCellWidth(cellContent.Column, cellContent.ColumnSpan);

                        var cell = new XRTableCell
                        {
                            WidthF = combinedCellWidth,
                        };

                        cell.AdjustWidthOnPrint(combinedCellWidth);

                        cell.RowSpan = cellContent.RowSpan;

                        //add empty cells
                        for (int i = 1; i < cellContent.RowSpan; i++)
                        {
                            // Rows below the origin get placeholder entries so those rows still
                            // receive a cell of the same combined width.
                            emptyCells[new PrintTableCoordinate(cellContent.Column, cellContent.Row + i)] = cellContent;
                        }

                        for (int spanCol = 0; spanCol < cellContent.ColumnSpan; spanCol++)
                        {
                            for (int spanRow = 0; spanRow < cellContent.RowSpan; spanRow++)
                            {
                                occupiedCells.Add(new PrintTableCoordinate(col + spanCol, row + spanRow));
                            }
                        }

                        cell.CanShrink = true;
                        cell.CanGrow = true;
                        cell.TextAlignment = cellContent.Paragraph.ToTextAlignment();
                        if (table.Borders == PrintBorderSide.None)
                        {
                            cell.Borders = ToBorderSide(cellContent.Border);
                        }

                        switch (cellContent.CellType)
                        {
                            case PrintTableCellType.Text:
                                DressUpLabel(cell, cellContent.Paragraph, combinedCellWidth, theme.TableCellText, theme, table.Borders != PrintBorderSide.None);
                                break;
                            case PrintTableCellType.ColumnCaption:
                                DressUpLabel(cell, cellContent.Paragraph, combinedCellWidth, theme.TableColumnCaption, theme, table.Borders != PrintBorderSide.None);
                                break;
                            case PrintTableCellType.RowCaption:
                                DressUpLabel(cell, cellContent.Paragraph, combinedCellWidth, theme.TableRowCaption, theme, table.Borders != PrintBorderSide.None);
                                break;
                            case PrintTableCellType.Image:
                                if (printImages && !cellContent.ImageBlock.IsNullOrEmpty())
                                {
                                    // Image cells keep the table's left, top and bottom borders
                                    // only.
                                    cell.Borders = borders & (BorderSide.Left | BorderSide.Top | BorderSide.Bottom);
                                    // Images may grow up to twice the cell width in height before
                                    // being scaled down.
                                    cell.Controls.Add(cellContent.ImageBlock.GetImageContainerControl(combinedCellWidth, combinedCellWidth * 2, imageLookup, colorType, sizeType));
                                }
                                break;
                            default:
                                throw new Exception("Unknown cell type: " + cellContent.CellType);
                        }

                        if (cellContent.CellBackgound.HasValue)
                        {
                            // A white background is left unset instead of being painted.
                            if (!cellContent.CellBackgound.Value.IsWhite())
                            {
                                cell.BackColor = cellContent.CellBackgound.Value.ToDrawingColor();
                            }
                        }

                        cell.HeightF = MAX_ROW_HEIGHT;
                        tableRow.Cells.Add(cell);

                        // Skips the columns this cell spans so they are not processed again in
                        // this row.
                        col += cellContent.ColumnSpan - 1;
                    }
                    else
                    {
                        // A placeholder under a row span gets a cell as wide as the spanning cell.
                        if (emptyCells.TryGetValue(coordinate, out var spanningCell))
                        {
                            var combinedCellWidth = getCombinedCellWidth(spanningCell.Column, spanningCell.ColumnSpan);

                            var cell = new XRTableCell
                            {
                                WidthF = combinedCellWidth,
                            };
                            cell.AdjustWidthOnPrint(combinedCellWidth);
                            tableRow.Cells.Add(cell);
                        }
                        else if (!occupiedCells.Contains(new PrintTableCoordinate(col, row)))
                        {
                            // add main empty cell
                            var columnWidth = columnWidths[col];
                            var cell = new XRTableCell
                            {
                                WidthF = columnWidth,
                            };
                            cell.AdjustWidthOnPrint(columnWidth);
                            tableRow.Cells.Add(cell);
                        }
                    }
                }

                tableContainer.Rows.Add(tableRow);
            }
        }

        tableContainer.EndInit();

        // Uses the recomputed width, so the table matches its truncated column widths when
        // printed.
        tableContainer.AdjustWidthOnPrint(tableWidth);

        return tableContainer;
    }
    #endregion

    #region ::[ ]::
    /// <summary>
    /// Private key type so the alignment map can be queried with plain enum values.
    /// </summary>
    private record TextAlignmentForMapping(PrintTextHorizontalAlignment TextHorizontalAlignment, PrintTextVerticalAlignment TextVerticalAlignment) : IPrintItemWithTextOrientation { }

    /// <summary>
    /// The comparer makes lookup work for any item carrying the same horizontal and vertical
    /// alignment, not only instances of the record.
    /// </summary>
    private static readonly Dictionary<IPrintItemWithTextOrientation, TextAlignment> ALIGNMENT_MAPPING = new(PrintItemWithTextOrientationComparer.Instance)
    {
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Top), TextAlignment.TopLeft },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Middle), TextAlignment.MiddleLeft },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Left, PrintTextVerticalAlignment.Bottom), TextAlignment.BottomLeft },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Right, PrintTextVerticalAlignment.Top), TextAlignment.TopRight },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Right, PrintTextVerticalAlignment.Middle), TextAlignment.MiddleRight },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Right, PrintTextVerticalAlignment.Bottom), TextAlignment.BottomRight },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Top), TextAlignment.TopCenter },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Middle), TextAlignment.MiddleCenter },
        { new TextAlignmentForMapping(PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Bottom), TextAlignment.BottomCenter },
    };

    /// <summary>
    /// Null input or a combination not in the map falls back to top-left.
    /// </summary>
    public static TextAlignment ToTextAlignment(this IPrintItemWithTextOrientation itemWithTextOrientation)
    {
        if (itemWithTextOrientation is not null && ALIGNMENT_MAPPING.TryGetValue(itemWithTextOrientation, out var textAlignment))
        {
            return textAlignment;
        }

        return TextAlignment.TopLeft;
    }

    /// <summary>
    /// Vertical alignment defaults to top, so passing only Center gives TopCenter.
    /// </summary>
    public static TextAlignment ToTextAlignment(this PrintTextHorizontalAlignment horizontalAlignment, PrintTextVerticalAlignment verticalAlignment = PrintTextVerticalAlignment.Top)
    {
        TextAlignmentForMapping textAlignmentForMapping = new(horizontalAlignment, verticalAlignment);

        if (ALIGNMENT_MAPPING.TryGetValue(textAlignmentForMapping, out var textAlignment))
        {
            return textAlignment;
        }

        return TextAlignment.TopLeft;
    }

    private static readonly Dictionary<BorderSide, PrintBorderSide> CONVERT_BORDER_MASK = new()
    {
        { BorderSide.Left, PrintBorderSide.Left },
        { BorderSide.Right, PrintBorderSide.Right },
        { BorderSide.Top, PrintBorderSide.Top },
        { BorderSide.Bottom, PrintBorderSide.Bottom },
    };

    /// <summary>
    /// Each print border flag is mapped separately and combined, so Left and Bottom together give
    /// BorderSide.Left | BorderSide.Bottom.
    /// </summary>
    public static BorderSide ToBorderSide(PrintBorderSide side)
    {
        var borderSide = BorderSide.None;

        if (side != PrintBorderSide.None)
        {
            foreach (var pair in CONVERT_BORDER_MASK)
            {
                if (side.IsFlagSet(pair.Value))
                {
                    borderSide |= pair.Key;
                }
            }
        }

        return borderSide;
    }

    /// <summary>
    /// The alpha channel is always fully opaque, since only red, green and blue are passed.
    /// </summary>
    public static Color ToDrawingColor(this PrintColor color) => Color.FromArgb((int)color.R, (int)color.G, (int)color.B);
    #endregion
}
