/*
 * Checks the PDF factory that a container built over the DevExpress printing assembly hands out.
 * Flexible documents, a CE sign and a merge are turned into PDF bytes and read back with PdfPig,
 * and the assertions are made on the extracted words or the page counts. One fact builds a header
 * table directly to check how cells span. Another checks the failure that comes back for data no
 * template claims.
 */
using System;
using System.Linq;
using DevExpress.XtraReports.UI;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.CE;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using UglyToad.PdfPig;
using Xunit;

namespace Seldavio.Tests.Printing
{
    /// <summary>
    /// Hands the assembly that holds DevExpressPdfFactory to the container base, which is how
    /// IPdfFactory can be resolved from it.
    /// </summary>
    public sealed class PrintingContainer : ObjectContainerBase
    {
        public PrintingContainer() : base(true, new[] { typeof(DevExpressPdfFactory).Assembly }) { }
    }

    public sealed record NoTemplateData(string Name);

    public class DevExpressPdfFactoryTests
    {
        // En röd bild, 8 x 4 bildpunkter (PNG).
        private static readonly PrintImageData Image = new("bild", Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAIAAAA8r+mnAAAAEUlEQVR4nGM4o6SEFTFQTwIAuf4iAWrHAc4AAAAASUVORK5CYII="));
        /// <summary>
        /// Its image refers to "bild" by name, so any model using this header must also carry
        /// Image, whose name matches, in its image list.
        /// </summary>
        private static readonly PrintPageHeaderFooter Header = new(new PrintImage("bild", 30), new[] { new PrintPageHeaderFooterContent("Dok. id.", "DOK-17", 0, 0, 1, 40) }, false);

        /// <summary>
        /// A fresh container is built on each call, so no factory state is shared between facts.
        /// </summary>
        private static IPdfFactory Factory() => new PrintingContainer().Get<IPdfFactory>();

        /// <summary>
        /// Joins every word of every page with single spaces, in page order. A phrase such as
        /// "Teknisk dokumentation" is therefore found only if its words come out next to each
        /// other.
        /// </summary>
        internal static string Text(BinaryPrintDocument pdf)
        {
            using var document = PdfDocument.Open(pdf.Data);
            return string.Join(" ", document.GetPages().SelectMany(p => p.GetWords()).Select(w => w.Text));
        }

        /// <summary>
        /// Builds one root section holding a paragraph, a two-column table with a caption row, and
        /// an image block. It adds the shared header, a footer and the document title, then returns
        /// the PDF, throwing if creation fails.
        /// </summary>
        private static BinaryPrintDocument FlexibleDocument(string paragraph)
        {
            var builder = new FlexiblePrintDocumentBuilder();
            var table = new PrintTable(new[] { new PrintColumn(1), new PrintColumn(2) }, new[]
            {
                new PrintTableCell(0, 0, new PrintParagraph("Fara"), PrintTableCellType.ColumnCaption),
                new PrintTableCell(1, 0, new PrintParagraph("Åtgärd"), PrintTableCellType.ColumnCaption),
                new PrintTableCell(0, 1, new PrintParagraph("Klämrisk")),
                new PrintTableCell(1, 1, new PrintParagraph("Skydd monteras")),
            }, PrintBorderSide.All);
            builder.GetRootSection(new PrintHeader("Riskbedömning"))
                .Append(new PrintParagraph(paragraph))
                .Append(table)
                .Append(new PrintImageBlock(new[] { new PrintImage("bild", 40) }));
            // The footer carries "Testfirma AB", which the first fact then finds in the text.
            var footer = new PrintPageHeaderFooter(PrintImage.Empty, new[] { new PrintPageHeaderFooterContent("Licens", "Testfirma AB", 0, 0, 1, 40) }, true);
            // The { Image } list is what the "bild" references in the header and image block are
            // looked up in.
            var model = new FlexiblePrintDocumentModel(FlexiblePrintDocumentSettings.Default, Header, footer, new PrintHeader("Teknisk dokumentation"), builder.Build(), new[] { Image });
            return Factory().CreatePdf(model).GetOrThrow();
        }

        [Fact]
        public void FlexibleDocumentGivesPdfWithItsParagraphAndTableCells()
        {
            var pdf = FlexibleDocument("Maskinen har en press.");

            Assert.Equal(BinaryPrintDocumentType.Pdf, pdf.Type);
            var text = Text(pdf);
            // "1 (1)" is page numbering for a single-page document: the short paragraph keeps it
            // to one page.
            foreach (var expected in new[] { "Teknisk dokumentation", "Riskbedömning", "Maskinen har en press.", "Fara", "Åtgärd", "Klämrisk", "Skydd monteras", "Testfirma AB", "1 (1)" })
            {
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public void CESignGivesPdfWithItsValues()
        {
            var model = new PrintCESignModel(FlexiblePrintDocumentSettings.Default, new PrintImage("bild", 80), new PrintHeader("CE-skylt"), "Förslag till utformning på CE-skylt", Header,
                new[] { new PrintCESignModelValues("Tillverkare:", "Firma AB"), new PrintCESignModelValues("Maskintyp:", "Press X200") }, new[] { Image });

            var text = Text(Factory().CreatePdf(model).GetOrThrow());

            // "DOK-17" comes only from Header, so it shows the page header is printed on the CE
            // sign too.
            foreach (var expected in new[] { "CE-skylt", "Förslag till utformning på CE-skylt", "Tillverkare:", "Firma AB", "Maskintyp:", "Press X200", "DOK-17" })
            {
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public void MergedPdfHasThePagesOfBoth()
        {
            var first = FlexibleDocument("Första.");
            // 600 copies of the sentence are meant to push the second document past one page. The
            // assertion below checks that this happened, so the merge is not merely checked as one
            // page plus one page.
            var second = FlexibleDocument(string.Join(" ", Enumerable.Repeat("Andra dokumentet är långt.", 600)));

            var merged = Factory().MergePdfs(new[] { first, second }).GetOrThrow();

            using var document = PdfDocument.Open(merged.Data);
            using var secondDocument = PdfDocument.Open(second.Data);
            Assert.True(secondDocument.NumberOfPages > 1);
            // The first document is one page, so the merged count must be exactly one more than
            // the second's count.
            Assert.Equal(1 + secondDocument.NumberOfPages, document.NumberOfPages);
        }

        [Fact]
        public void AHeaderCellSpansItsColumnsAndAnEmptyColumnAfterACellKeepsItsPlace()
        {
            // The first content spans two columns in row 0. The second sits in row 1, column 0
            // only, which leaves column 1 of that row with nothing in it.
            var header = new PrintPageHeaderFooter(PrintImage.Empty, new[] { new PrintPageHeaderFooterContent("Dok. id.", "DOK-17", 0, 0, 2, 40), new PrintPageHeaderFooterContent("Rev.", "A", 1, 0, 1, 10) }, false);
            // Works with the header table directly, without making a PDF. The width, the empty
            // image lookup, the theme scale and the colour type only feed layout.
            var table = (XRTable)header.GetHeaderFooterControl(500, new ImageLookup(new PrintImageData[0]), new DevExpressTheme(1f), PrintImageColorType.Color)!;

            // The counts 1, 1, 2, 2 expect the spanning content to give rows of one cell each.
            // They expect the row-1 content to give rows of two cells, the empty column 1 keeping
            // its own cell.
            Assert.Equal(new[] { 1, 1, 2, 2 }, table.Rows.Select(x => x.Cells.Count));
        }

        [Fact]
        public void DataWithoutTemplateFails()
        {
            var result = Factory().CreatePdf(new NoTemplateData("okänd"));

            // The operation result is used as a bool here, false meaning failure. Its message
            // names the full type name of the data.
            Assert.False(result);
            Assert.Equal("Cannot resolve dev express report template from data type " + typeof(NoTemplateData).FullName, result.Message.ToString());
        }
    }
}
