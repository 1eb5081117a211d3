// Stand-in for the page building of DevExpress XtraReports (no layout engine beyond this): bands go onto
// pages one below the other in band order (report header, then per data row the group headers whose
// group changed and the detail band), page header and footer on each page. A label's text is wrapped to
// its width, a table's cells stand side by side, a control pushes down the controls below it when it
// grows, and a row's content that passes the page bottom moves to the next page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using PdfSharp.Drawing;

namespace DevExpress.XtraReports.UI
{
    internal enum BrickKind { Box, Image, Ellipse, PageBreak }

    /// <summary>One thing drawn on a page, in report units (1/100 inch).</summary>
    internal sealed class Brick
    {
        public BrickKind Kind;
        public float X, Y, W, H;
        public string[] Lines = [];
        public DXFont Font = new("Arial", 9.75F);
        public Color Fore, Back = Color.Transparent, BorderColor;
        public BorderSide Borders;
        public float BorderWidth;
        public RectangleF Padding;
        public TextAlignment Alignment;
        public byte[]? Image;
    }

    internal sealed class Page
    {
        public List<Brick> Bricks { get; } = new();
    }

    internal sealed class PageFiller(XtraReport report)
    {
        public const float PointsPerUnit = 0.72F;
        private static readonly XGraphics Measure;
        private readonly List<Page> pages = new();
        private PageHeaderBand? pageHeader;
        private float headerHeight, contentBottom, y, pageTop;

        static PageFiller()
        {
            DejaVuFontResolver.Install();
            Measure = XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        public List<Page> Fill()
        {
            var bands = report.Bands.ToList();
            pageHeader = bands.OfType<PageHeaderBand>().FirstOrDefault();
            var pageFooter = bands.OfType<PageFooterBand>().FirstOrDefault();
            var detail = bands.OfType<DetailBand>().FirstOrDefault();
            var groups = bands.OfType<GroupHeaderBand>().OrderByDescending(x => x.Level).ToList();

            headerHeight = pageHeader is null ? 0 : Render(pageHeader, new List<Brick>());
            var footerHeight = pageFooter is null ? 0 : Render(pageFooter, new List<Brick>());
            contentBottom = report.PageHeight - report.Margins.Bottom - footerHeight;
            NewPage();

            foreach (var band in bands.OfType<ReportHeaderBand>())
            {
                AddBands(band);
            }

            var rows = report.Rows();
            if (rows is null)
            {
                AddBands(detail);
            }
            else
            {
                for (var i = 0; i < rows.Count; i++)
                {
                    report.RowChanged(i);
                    var changed = i == 0 ? groups : groups.SkipWhile(g => g.GroupFields.All(f => Equals(Field(rows[i - 1], f), Field(rows[i], f))));
                    AddBands([.. changed, detail]);
                }
            }

            for (var i = 0; i < pages.Count; i++)
            {
                var e = new PrintOnPageEventArgs(i, pages.Count);
                if (pageHeader is not null && HasPageHeader(i))
                {
                    pageHeader.RaisePrintOnPage(e);
                    AddAt(pages[i], pageHeader, report.Margins.Top);
                }

                if (pageFooter is not null)
                {
                    pageFooter.RaisePrintOnPage(e);
                    AddAt(pages[i], pageFooter, contentBottom);
                }
            }

            return pages;
        }

        private static object? Field(object? row, GroupField field) => row?.GetType().GetProperty(field.FieldName)?.GetValue(row);

        private bool HasPageHeader(int pageIndex) => pageHeader is not null && (pageIndex > 0 || pageHeader.PrintOn == PrintOnPages.AllPages);

        private void NewPage()
        {
            pages.Add(new Page());
            if (HasPageHeader(pages.Count - 1))
            {
                // Measured anew for each page, as it prints anew on each page (its BeforePrint may size it).
                headerHeight = Render(pageHeader!, new List<Brick>());
            }

            pageTop = y = report.Margins.Top + (HasPageHeader(pages.Count - 1) ? headerHeight : 0);
        }

        private void AddAt(Page page, Band band, float top)
        {
            var bricks = new List<Brick>();
            Render(band, bricks);
            foreach (var brick in bricks)
            {
                brick.X += report.Margins.Left;
                brick.Y += top;
                page.Bricks.Add(brick);
            }
        }

        /// <summary>Puts bands (one below the other) onto the pages, a new page where they don't fit.</summary>
        private void AddBands(params Band?[] bands)
        {
            var bricks = new List<Brick>();
            var height = 0F;
            foreach (var band in bands.OfType<Band>())
            {
                var bandBricks = new List<Brick>();
                var h = Render(band, bandBricks);
                bandBricks.ForEach(b => b.Y += height);
                bricks.AddRange(bandBricks);
                height += h;
            }

            // Kept together on a new page when they fit on one, else begun here.
            if (y + height > contentBottom && y > pageTop && height <= contentBottom - report.Margins.Top - headerHeight)
            {
                NewPage();
            }

            var origin = y;
            foreach (var line in bricks.GroupBy(b => b.Y).OrderBy(g => g.Key))
            {
                var lineHeight = line.Max(b => b.H);
                if (line.Any(b => b.Kind == BrickKind.PageBreak))
                {
                    if (pages[pages.Count - 1].Bricks.Count > 0)
                    {
                        NewPage();
                    }

                    origin = pageTop - line.Key;
                }
                else if (origin + line.Key + lineHeight > contentBottom && origin + line.Key > pageTop)
                {
                    NewPage();
                    origin = pageTop - line.Key;
                }

                foreach (var brick in line.Where(b => b.Kind != BrickKind.PageBreak))
                {
                    brick.X += report.Margins.Left;
                    brick.Y += origin;
                    pages[pages.Count - 1].Bricks.Add(brick);
                }
            }

            y = origin + height;
        }

        private static float Render(Band band, List<Brick> bricks) => Place(band, 0, 0, bricks);

        /// <summary>Places a control (and what it holds) at x, y; gives the height it takes.</summary>
        private static float Place(XRControl control, float x, float y, List<Brick> bricks)
        {
            if (!control.RaiseBeforePrint() || !control.Visible)
            {
                return 0;
            }

            switch (control)
            {
                case XRPageBreak:
                    bricks.Add(new Brick { Kind = BrickKind.PageBreak, X = x, Y = y });
                    return 0;
                case XRTable table:
                    return PlaceTable(table, x, y, bricks);
                case XRLabel label:
                    return PlaceLabel(label, x, y, label.WidthF, bricks).H;
                case XRPictureBox pictureBox:
                    bricks.Add(Box(pictureBox, x, y, pictureBox.WidthF, pictureBox.HeightF));
                    if (pictureBox.ImageSource?.Image is { } image)
                    {
                        var scale = Math.Min(pictureBox.WidthF / image.Width, pictureBox.HeightF / image.Height);
                        bricks.Add(new Brick { Kind = BrickKind.Image, X = x, Y = y, W = image.Width * scale, H = image.Height * scale, Image = image.Data });
                    }

                    return pictureBox.HeightF;
                case XRShape shape:
                    bricks.Add(new Brick { Kind = BrickKind.Ellipse, X = x, Y = y, W = shape.WidthF, H = shape.HeightF, Back = shape.FillColor });
                    return shape.HeightF;
                default:
                    return Math.Max(control.HeightF, PlaceChildren(control, x, y, bricks));
            }
        }

        /// <summary>Places the controls at their locations; a control that grows past its designed size pushes down those below it.</summary>
        private static float PlaceChildren(XRControl parent, float x, float y, List<Brick> bricks)
        {
            var placed = new List<(float Bottom, float Growth)>();
            var height = 0F;
            foreach (var child in parent.Controls.OrderBy(c => c.TopF).ToList())
            {
                var shift = placed.Where(p => p.Bottom <= child.TopF + 0.01F).Select(p => p.Growth).DefaultIfEmpty(0).Max();
                shift = Math.Max(0, shift);
                var designBottom = child.TopF + child.HeightF;
                var h = Place(child, x + child.LeftF, y + child.TopF + shift, bricks);
                placed.Add((designBottom, child.TopF + shift + h - designBottom));
                height = Math.Max(height, child.TopF + shift + h);
            }

            return height;
        }

        private static float PlaceTable(XRTable table, float x, float y, List<Brick> bricks)
        {
            var top = 0F;
            var index = 0;
            // A cell with RowSpan covers the rows it spans: the cells below it in those rows (the report's placeholders) are not drawn.
            var spans = new List<(Brick Box, float Left, float Right, int LastRow)>();
            foreach (var row in table.Rows)
            {
                if (!row.RaiseBeforePrint() || !row.Visible)
                {
                    continue;
                }

                var cells = row.Cells.Where(c => c.RaiseBeforePrint() && c.Visible).ToList();
                var sum = cells.Sum(c => c.WidthF);
                var scale = table.WidthF > 0 && sum > table.WidthF ? table.WidthF / sum : 1F;
                var left = 0F;
                var boxes = new List<Brick>();
                foreach (var cell in cells)
                {
                    var width = cell.WidthF * scale;
                    if (!spans.Any(s => s.LastRow >= index && left + 0.01F >= s.Left && left + 0.01F < s.Right))
                    {
                        var box = PlaceLabel(cell, x + left, y + top, width, bricks);
                        if (cell.RowSpan > 1)
                        {
                            spans.Add((box, left, left + width, index + cell.RowSpan - 1));
                        }
                        else
                        {
                            boxes.Add(box);
                        }
                    }

                    left += width;
                }

                // The last row of a span grows when the spanning cell needs more height than its rows give.
                var ending = spans.Where(s => s.LastRow == index).ToList();
                var rowHeight = boxes.Select(b => b.H).Concat(ending.Select(s => s.Box.Y + s.Box.H - y - top)).DefaultIfEmpty(0).Max();
                boxes.ForEach(b => b.H = Math.Max(rowHeight, row.HeightF));
                top += Math.Max(rowHeight, row.HeightF);
                ending.ForEach(s => s.Box.H = y + top - s.Box.Y);
                index++;
            }

            return top;
        }

        /// <summary>A label's box with its text wrapped to the width, grown to fit text and controls.</summary>
        private static Brick PlaceLabel(XRLabel label, float x, float y, float width, List<Brick> bricks)
        {
            var box = Box(label, x, y, width, label.HeightF);
            bricks.Add(box);
            var font = ToXFont(box.Font);
            box.Lines = Wrap(label.Text ?? "", font, (width - box.Padding.Left - box.Padding.Width) * PointsPerUnit);
            var textHeight = box.Lines.Length == 0 ? 0 : box.Lines.Length * (float)font.GetHeight() / PointsPerUnit + box.Padding.Top + box.Padding.Height;
            var height = label.CanGrow ? Math.Max(label.HeightF, textHeight) : label.HeightF;
            if (label.CanShrink && label.Controls.Count == 0)
            {
                height = Math.Min(height, textHeight);
            }

            box.H = label.CanGrow ? Math.Max(height, PlaceChildren(label, x, y, bricks)) : height;
            if (label is not XRTableCell && box.Lines.Length > 1)
            {
                // A label's lines stand one by one, so that a long text goes on over the next page.
                var lineHeight = (float)font.GetHeight() / PointsPerUnit;
                bricks.AddRange(box.Lines.Select((line, i) => new Brick
                {
                    X = x, Y = y + box.Padding.Top + i * lineHeight, W = width, H = lineHeight, Lines = [line],
                    Font = box.Font, Fore = box.Fore, Alignment = box.Alignment,
                    Padding = new RectangleF(box.Padding.Left, 0, box.Padding.Width, 0),
                }));
                box.Lines = [];
                if (box.Back.A == 0 && box.Borders == BorderSide.None)
                {
                    bricks.Remove(box);
                }
            }

            return box;
        }

        /// <summary>A box with the control's colours, borders and padding (Padding: left, top, right as Width, bottom as Height).</summary>
        private static Brick Box(XRControl control, float x, float y, float width, float height)
        {
            var p = control.Padding;
            var k = 100F / p.Dpi;
            return new Brick
            {
                X = x, Y = y, W = width, H = height,
                Font = control.Font, Fore = control.ForeColor, Back = control.BackColor,
                Borders = control.Borders, BorderColor = control.BorderColor, BorderWidth = control.BorderWidth,
                Padding = new RectangleF(p.Left * k, p.Top * k, p.Right * k, p.Bottom * k),
                Alignment = control.TextAlignment,
            };
        }

        public static XFont ToXFont(DXFont font)
        {
            var style = (font.Style.HasFlag(DXFontStyle.Bold) ? XFontStyleEx.Bold : XFontStyleEx.Regular)
                        | (font.Style.HasFlag(DXFontStyle.Italic) ? XFontStyleEx.Italic : XFontStyleEx.Regular);
            return new XFont(font.Name, font.Size, style);
        }

        /// <summary>Breaks the text at its line breaks and between words so that each line fits the width (points).</summary>
        private static string[] Wrap(string text, XFont font, double width)
        {
            var lines = new List<string>();
            foreach (var paragraph in text.Replace("\r\n", "\n").Split('\n'))
            {
                var line = "";
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && Measure.MeasureString(candidate, font).Width > width)
                    {
                        lines.Add(line);
                        candidate = word;
                    }

                    line = candidate;
                }

                lines.Add(line);
            }

            return text.Length == 0 ? [] : lines.ToArray();
        }
    }
}
