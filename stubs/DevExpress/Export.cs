// Stand-in for the PDF and DOCX export of DevExpress XtraReports: the pages that PageFiller made are
// written with PDFsharp (text, boxes, borders, images, ellipses) or, as text, with DocumentFormat.OpenXml.
// PDFsharp finds no system fonts off Windows: DejaVuFontResolver serves Debian's DejaVu fonts
// (package fonts-dejavu-core) for every font name; names with "Mono" get DejaVu Sans Mono. On Windows (the program's
// platform) the same faces are Arial and Courier New from the Windows font folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace DevExpress.XtraReports.UI
{
    internal sealed class DejaVuFontResolver : IFontResolver
    {
        private static readonly bool OnWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
        private static readonly string Folder = OnWindows ? Environment.GetFolderPath(Environment.SpecialFolder.Fonts) : "/usr/share/fonts/truetype/dejavu";

        public static void Install()
        {
            if (GlobalFontSettings.FontResolver is null)
            {
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            var mono = familyName.IndexOf("mono", StringComparison.OrdinalIgnoreCase) >= 0;
            if (OnWindows)
            {
                return new FontResolverInfo((mono ? "cour" : "arial") + (bold && italic ? "bi" : bold ? "bd" : italic ? "i" : ""));
            }
            return new FontResolverInfo((mono ? "DejaVuSansMono" : "DejaVuSans") + (bold && italic ? "-BoldOblique" : bold ? "-Bold" : italic ? "-Oblique" : ""));
        }

        public byte[] GetFont(string faceName) => File.ReadAllBytes(Path.Combine(Folder, faceName + ".ttf"));
    }

    internal static class PdfWriter
    {
        public static void Write(XtraReport report, List<Page> pages, XtraPrinting.PdfDocumentOptions options, Stream stream)
        {
            const float k = PageFiller.PointsPerUnit;
            using var document = new PdfDocument();
            document.Info.Title = options.Title;
            document.Info.Author = options.Author;
            document.Info.Subject = options.Subject;
            document.Info.Keywords = options.Keywords;
            document.Info.Creator = options.Application;

            foreach (var page in pages)
            {
                var pdfPage = document.AddPage();
                pdfPage.Width = XUnit.FromPoint(report.PageWidth * k);
                pdfPage.Height = XUnit.FromPoint(report.PageHeight * k);
                using var gfx = XGraphics.FromPdfPage(pdfPage);
                foreach (var b in page.Bricks)
                {
                    var rect = new XRect(b.X * k, b.Y * k, b.W * k, b.H * k);
                    switch (b.Kind)
                    {
                        case BrickKind.Image:
                            using (var image = XImage.FromStream(new MemoryStream(b.Image!)))
                            {
                                gfx.DrawImage(image, rect);
                            }

                            break;
                        // The ellipse is only filled with the back colour and gets no outline,
                        // whereas a DevExpress shape also draws its outline in its fore colour.
                        case BrickKind.Ellipse:
                            gfx.DrawEllipse(new XSolidBrush(XColor.FromArgb(b.Back.ToArgb())), rect);
                            break;
                        default:
                            DrawBox(gfx, b, rect);
                            break;
                    }
                }
            }

            document.Save(stream, false);
        }

        private static void DrawBox(XGraphics gfx, Brick b, XRect rect)
        {
            const float k = PageFiller.PointsPerUnit;
            if (b.Back.A > 0)
            {
                gfx.DrawRectangle(new XSolidBrush(XColor.FromArgb(b.Back.ToArgb())), rect);
            }

            if (b.Lines.Length > 0)
            {
                var font = PageFiller.ToXFont(b.Font);
                var brush = new XSolidBrush(XColor.FromArgb(b.Fore.ToArgb()));
                var lineHeight = font.GetHeight();
                var inner = new XRect(rect.X + b.Padding.Left * k, rect.Y + b.Padding.Top * k,
                    Math.Max(0, rect.Width - (b.Padding.Left + b.Padding.Width) * k), Math.Max(0, rect.Height - (b.Padding.Top + b.Padding.Height) * k));
                // Only the Top/Middle/Bottom start and the Center/Right end of the alignment's
                // name are read, so a justified alignment is drawn left-aligned, whereas
                // DevExpress spreads justified lines to the box width.
                var name = b.Alignment.ToString();
                var free = inner.Height - b.Lines.Length * lineHeight;
                var top = inner.Y + (name.StartsWith("Middle") ? free / 2 : name.StartsWith("Bottom") ? free : 0);
                foreach (var line in b.Lines)
                {
                    var space = inner.Width - gfx.MeasureString(line, font).Width;
                    var left = inner.X + (name.EndsWith("Center") ? space / 2 : name.EndsWith("Right") ? space : 0);
                    gfx.DrawString(line, font, brush, left, top, XStringFormats.TopLeft);
                    top += lineHeight;
                }
            }

            var pen = new XPen(XColor.FromArgb(b.BorderColor.ToArgb()), Math.Max(0.1, b.BorderWidth * 0.75));
            if (b.Borders.HasFlag(BorderSide.Left)) gfx.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom);
            if (b.Borders.HasFlag(BorderSide.Top)) gfx.DrawLine(pen, rect.Left, rect.Top, rect.Right, rect.Top);
            if (b.Borders.HasFlag(BorderSide.Right)) gfx.DrawLine(pen, rect.Right, rect.Top, rect.Right, rect.Bottom);
            if (b.Borders.HasFlag(BorderSide.Bottom)) gfx.DrawLine(pen, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
        }
    }

    /// <summary>
    /// Only text is written, one run per box with only bold kept; positions, images, borders,
    /// colours and italics are dropped, whereas the DevExpress DOCX export keeps the page layout.
    /// </summary>
    internal static class DocxWriter
    {
        /// <summary>One Word paragraph per text box, in page order, top to bottom.</summary>
        public static void Write(List<Page> pages, DocxDocumentOptions options, Stream stream)
        {
            using var document = WordprocessingDocument.Create(stream, DocumentFormat.OpenXml.WordprocessingDocumentType.Document);
            document.PackageProperties.Title = options.Title;
            document.PackageProperties.Creator = options.Author;
            document.PackageProperties.Subject = options.Subject;
            document.PackageProperties.Keywords = options.Keywords;
            var body = new Body();
            foreach (var brick in pages.SelectMany(p => p.Bricks.Where(b => b.Lines.Length > 0).OrderBy(b => b.Y).ThenBy(b => b.X)))
            {
                var run = new Run();
                if (brick.Font.Style.HasFlag(DevExpress.Drawing.DXFontStyle.Bold))
                {
                    run.Append(new RunProperties(new Bold()));
                }

                run.Append(new Text(string.Join(" ", brick.Lines)) { Space = DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
                body.Append(new Paragraph(run));
            }

            document.AddMainDocumentPart().Document = new Document(body);
        }
    }
}
