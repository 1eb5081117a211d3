namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

/// <summary>
/// Each option is a single bit, so options combine; Bold | Italic is 3.
/// </summary>
[Flags]
public enum ParagraphOptions
{
    None = 0,
    Bold = 1,
    Italic = 2,
    Header = 4,
    Warning = 8,
    Fit = 16,
    BrowseParagraphPadding = 32,
    UsePreformattedText = 64
}
