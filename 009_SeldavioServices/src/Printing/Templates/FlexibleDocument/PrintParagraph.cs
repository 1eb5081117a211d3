/*
 * Immutable paragraph of print text with horizontal and vertical alignment, options and an
 * optional color. All are fixed at construction, and alignment comparisons go through
 * IPrintItemWithTextOrientation.
 */
using System;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument
{
    public sealed class PrintParagraph : IPrintItemWithTextOrientation
    {
        private readonly PrintTextHorizontalAlignment _textHorizontalAlignment;
        private readonly PrintTextVerticalAlignment _textVerticalAlignment;
        private readonly ParagraphOptions _options;
        private readonly PrintColor? _textColor;

        /// <summary>
        /// Empty text with the same Left, Top, None and no-color values the constructor uses as
        /// defaults.
        /// </summary>
        public static readonly PrintParagraph Empty = new PrintParagraph(
            string.Empty,
            textHorizontalAlignment: PrintTextHorizontalAlignment.Left,
            textVerticalAlignment: PrintTextVerticalAlignment.Top,
            options: ParagraphOptions.None,
            textColor: null);

        public PrintParagraph(
            string text,
            PrintTextHorizontalAlignment textHorizontalAlignment = PrintTextHorizontalAlignment.Left,
            PrintTextVerticalAlignment textVerticalAlignment = PrintTextVerticalAlignment.Top,
            ParagraphOptions options = ParagraphOptions.None,
            PrintColor? textColor = null
            )
        {
            _textHorizontalAlignment = textHorizontalAlignment;
            _textVerticalAlignment = textVerticalAlignment;
            _options = options;
            _textColor = textColor;
            // Null text becomes empty, and every "[b]" and "[/b]" marker is removed, so bold
            // markup never reaches Text. For example, "a [b]b[/b]" becomes "a b".
            Text = (text ?? string.Empty).Replace("[b]", string.Empty).Replace("[/b]", string.Empty);
        }

        public string Text { get; }

        public PrintTextHorizontalAlignment TextHorizontalAlignment => _textHorizontalAlignment;

        public PrintTextVerticalAlignment TextVerticalAlignment => _textVerticalAlignment;

        public ParagraphOptions Options => _options;

        public PrintColor? TextColor => _textColor;
    }
}
