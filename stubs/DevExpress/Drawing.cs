// Stand-in for DevExpress.Drawing (DXFont, DXFontStyle, DXImage), DevExpress.Drawing.Printing
// (DXPaperKind, DXMargins) and DevExpress.Utils (PointFloat): the members SELDAVIO calls.
using System;
using System.IO;

namespace DevExpress.Drawing
{
    /// <summary>
    /// Only Regular, Bold and Italic are defined here; the DevExpress enum also has Underline and
    /// Strikeout.
    /// </summary>
    [Flags]
    public enum DXFontStyle { Regular = 0, Bold = 1, Italic = 2 }

    public sealed class DXFont
    {
        public DXFont(string name, float size) : this(name, size, DXFontStyle.Regular) { }

        public DXFont(string name, float size, DXFontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; }
        public float Size { get; }
        public DXFontStyle Style { get; }
    }

    /// <summary>An image kept as its bytes; the size is read by PDFsharp.</summary>
    public sealed class DXImage
    {
        private DXImage(byte[] data)
        {
            Data = data;
            using var image = PdfSharp.Drawing.XImage.FromStream(new MemoryStream(data));
            Width = image.PixelWidth;
            Height = image.PixelHeight;
        }

        public byte[] Data { get; }
        public int Width { get; }
        public int Height { get; }

        public static DXImage FromStream(Stream stream)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            return new DXImage(ms.ToArray());
        }
    }
}

namespace DevExpress.Drawing.Printing
{
    /// <summary>
    /// Only four paper kinds are defined here; the DevExpress enum has many more.
    /// </summary>
    public enum DXPaperKind { Custom, Letter, A3, A4 }

    public sealed class DXMargins
    {
        public DXMargins(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public float Left { get; }
        public float Right { get; }
        public float Top { get; }
        public float Bottom { get; }
    }
}

namespace DevExpress.Utils
{
    public readonly struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
    }
}
