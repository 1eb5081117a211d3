/*
 * Builds one fixed set of Roboto text styles for DevExpress reports. Sizes derive from an
 * 8.75-point base times a caller-given scale, and the set also holds table border settings and a
 * monospaced font name. All styles are created once in the constructor and exposed as read-only
 * properties. The header styles are also kept in an array, so GetHeaderStyle can pick them by
 * level: 0 for the title, 1–6 for the headers.
 */
using System;
using DevExpress.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;
using System.Drawing;

namespace Seldavio.Printing.DevExpressPdf
{    
    public sealed class DevExpressTheme
    {
        const float MIN_FONT_SIZE = 4f;
        const float DEFAULT_FONT_SIZE = 8.75f; // points är libgdiplus:s enhet för textstorlek (medan windows har en1/96 av en tum)        

        readonly DevExpressStyle[] headerStyles;

        public const int TITLE_STYLE_HEADER_LEVEL = 0;

        public DevExpressTheme(float fontScale)
        {
            // A scale below 0.5 is raised to 0.5, so zero or negative input gives half-size text
            // rather than invalid font sizes.
            fontScale = Math.Max(0.5f, fontScale);
            // The size is multiplier × 8.75 × scale, floored at 4 points. For example, scale 1 and
            // multiplier 0.55 give 4.8125, while scale 0.5 and multiplier 0.55 give 2.40625, which
            // is raised to 4.
            float z(float multiplier = 1f) => Math.Max(MIN_FONT_SIZE, multiplier * DEFAULT_FONT_SIZE * fontScale);
            var defaultFontName = "Roboto";
            // PaddingInfo takes left, right, top, bottom, so this gives 20 above, 3 below and no
            // side padding. Most styles share it.
            var pad = new PaddingInfo(0, 0, 20, 3);

            TableBorderColor = Color.FromArgb(128, 128, 128);
            var darkGray = Color.FromArgb(80, 80, 80);
            var lightGray = Color.FromArgb(230, 230, 230);
            DefaultStyle = new DevExpressStyle(new DXFont(defaultFontName, z(), DXFontStyle.Regular), Color.Black, Color.Transparent, pad);
            Title = new DevExpressStyle(new DXFont(defaultFontName, z(2.2f), DXFontStyle.Regular), Color.Black, Color.Transparent, pad);
            Header1 = new DevExpressStyle(new DXFont(defaultFontName, z(1.5f), DXFontStyle.Regular), Color.Black, Color.Transparent, pad);
            Header2 = new DevExpressStyle(new DXFont(defaultFontName, z(1.25F), DXFontStyle.Regular), Color.Black, Color.Transparent, pad);
            Header3 = new DevExpressStyle(new DXFont(defaultFontName, z(1), DXFontStyle.Bold), Color.Black, Color.Transparent, pad);
            // Header4 alone uses white text on dark gray with side padding, so it renders as a
            // filled band.
            Header4 = new DevExpressStyle(new DXFont(defaultFontName, z(1), DXFontStyle.Bold), Color.White, darkGray, new PaddingInfo(9, 9, 10, 5));
            Header5 = new DevExpressStyle(new DXFont(defaultFontName, z(), DXFontStyle.Bold), Color.Black, Color.Transparent, pad);
            Header6 = new DevExpressStyle(new DXFont(defaultFontName, z(), DXFontStyle.Bold), Color.Black, Color.Transparent, pad);
            Paragraph = new DevExpressStyle(new DXFont(defaultFontName, z(), DXFontStyle.Regular), Color.Black, Color.Transparent, pad);

            PageHeaderFooterLabel = new DevExpressStyle(new DXFont(defaultFontName, z(.55f), DXFontStyle.Italic), Color.DarkGray, Color.Transparent, new PaddingInfo(6, 6, 0, 1));
            PageHeaderFooterText = new DevExpressStyle(new DXFont(defaultFontName, z(.7f), DXFontStyle.Regular), Color.FromArgb(24, 24, 24), Color.Transparent, new PaddingInfo(6, 6, 0, 3));

            // Table text gets 9 on each side, 3 above and 12 below, shared by cell text and row
            // captions.
            var tablePad = new PaddingInfo(9, 9, 3, 12);
            TableCellText = new DevExpressStyle(new DXFont(defaultFontName, z(), DXFontStyle.Regular), Color.Black, Color.Transparent, tablePad);
            TableColumnCaption = new DevExpressStyle(new DXFont(defaultFontName, z(.75f), DXFontStyle.Bold), Color.Black, lightGray, new PaddingInfo(9, 9, 3, 3));
            TableRowCaption = new DevExpressStyle(new DXFont(defaultFontName, z(.9f), DXFontStyle.Regular), Color.FromArgb(24, 24, 24), Color.Transparent, tablePad);

            TableBorderWidth = .3f;
            MonospacedFont = "Roboto Mono";
            // The array index equals the header level, so Title must stay first to match
            // TITLE_STYLE_HEADER_LEVEL.
            headerStyles =
            [
                Title,
                Header1,
                Header2,
                Header3,
                Header4,
                Header5,
                Header6,
            ];
        }

        /// <summary>
        /// A level outside 0–6 throws IndexOutOfRangeException.
        /// </summary>
        public DevExpressStyle GetHeaderStyle(int level) => headerStyles[level];

        public string MonospacedFont { get; }

        public Color TableBorderColor { get; }
        public float TableBorderWidth { get; }

        public DevExpressStyle DefaultStyle { get; }
        public DevExpressStyle Title { get; }
        public DevExpressStyle Header1 { get; }
        public DevExpressStyle Header2 { get; }
        public DevExpressStyle Header3 { get; }
        public DevExpressStyle Header4 { get; }
        public DevExpressStyle Header5 { get; }
        public DevExpressStyle Header6 { get; }
        public DevExpressStyle Paragraph { get; }


        public DevExpressStyle PageHeaderFooterLabel { get; }
        public DevExpressStyle PageHeaderFooterText { get; }

        public DevExpressStyle TableCellText { get; }
        public DevExpressStyle TableColumnCaption { get; }
        public DevExpressStyle TableRowCaption { get; }
    }
}
