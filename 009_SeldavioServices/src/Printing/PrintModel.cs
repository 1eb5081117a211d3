using Seldavio.Globalization;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Services.Printing;

/// <summary>
/// A header of a print group or of the whole document.
/// </summary>
public sealed record PrintHeader
{
    public static readonly PrintHeader Empty = new PrintHeader(string.Empty);

    public PrintHeader(string text, PrintTextHorizontalAlignment horizontalTextAlignment = PrintTextHorizontalAlignment.Left, int? formatAsHeaderLevel = null, PrintAlertFlag alertFlags = PrintAlertFlag.None)
    {
        // Null text becomes empty, so Text is never null after construction.
        Text = text ?? string.Empty;
        HorizontalTextAlignmen = horizontalTextAlignment;
        FormatAsHeaderLevel = formatAsHeaderLevel;
        AlertFlagEnum = alertFlags;
    }

    public string Text { get; init; }

    public PrintTextHorizontalAlignment HorizontalTextAlignmen { get; init; }

    /// <summary>
    /// Header style level to use instead of the group level.
    /// </summary>
    public int? FormatAsHeaderLevel { get; init; }

    public PrintAlertFlag AlertFlagEnum { get; init; }
}

/// <summary>
/// Flags, so colours combine; Red | Yellow is 3.
/// </summary>
[Flags]
public enum PrintAlertFlag
{
    None = 0,
    Red = 1,
    Yellow = 2,
    Green = 4
}

public enum PrintTextHorizontalAlignment
{
    Left,
    Center,
    Right
}

public enum PrintTextVerticalAlignment
{
    Top,
    Middle,
    Bottom
}

[Flags]
public enum PrintBorderSide
{
    None = 0,
    Left = 1,
    Right = 2,
    Top = 4,
    Bottom = 8,
    All = Left | Right | Top | Bottom
}

public enum PrintContentType
{
    Paragraph,
    Table,
    ImageContainer,
    PageBreak,
    EmptySpace
}

public enum PrintTableCellType
{
    Text,
    ColumnCaption,
    RowCaption,
    Image
}

public enum PrintImageColorType
{
    Color,
    BlackAndWhite
}

/// <summary>
/// Image size; the number is the number of images per row.
/// </summary>
public enum PrintImageSizeType
{
    /// <summary>
    /// The value is the number of images per row and is used as a divisor in GetImageWidth, so no
    /// member may be 0.
    /// </summary>
    Large = 1,
    Medium = 2,
    Small = 3
}

public enum PrintOrientation
{
    Portrait,
    Landscape
}

public enum PageHeaderType
{
    None,
    FullHeader,
    OnlyLogo
}

public enum BinaryPrintDocumentType
{
    Pdf,
    WordDocx
}

public static class PrintOrientationExtensions
{
    /// <summary>
    /// Any value other than Landscape gets the portrait label.
    /// </summary>
    public static TString GetName(this PrintOrientation orientation)
        => orientation == PrintOrientation.Landscape ? "Liggande¤liggande papper vid utskrift".ToTranslatable() : "Stående¤stående papper vid utskrift".ToTranslatable();
}

public static class PageHeaderTypeExtensions
{
    /// <summary>
    /// None and any value not listed share the default label.
    /// </summary>
    public static TString GetName(this PageHeaderType headerType) => headerType switch
    {
        PageHeaderType.FullHeader => "Detaljerat¤".ToTranslatable(),
        PageHeaderType.OnlyLogo => "Bara logotyp¤".ToTranslatable(),
        _ => "Inget¤".ToTranslatable()
    };
}

/// <summary>
/// A colour in print, 0-255 per channel.
/// </summary>
public readonly record struct PrintColor(byte R, byte G, byte B)
{
    public static readonly PrintColor Black = new PrintColor(0, 0, 0);
    public static readonly PrintColor LightGray = new PrintColor(211, 211, 211);
    public static readonly PrintColor VeryLightGray = new PrintColor(240, 240, 240);

    /// <summary>
    /// Only pure white counts; 254 in any channel does not.
    /// </summary>
    public bool IsWhite() => R == 255 && G == 255 && B == 255;

    /// <summary>
    /// Whether the perceived brightness (0-255) is below the given value.
    /// </summary>
    public bool IsDarkerThan(int brightness) => 0.299 * R + 0.587 * G + 0.114 * B < brightness;
}

public sealed record PrintSize(double WidthMillimeters, double HeightMillimeters)
{
    /// <summary>
    /// Sizes are given portrait, width before height. PrintPageSetup swaps them for landscape.
    /// </summary>
    public static readonly PrintSize A4 = new PrintSize(210, 297);
    public static readonly PrintSize A3 = new PrintSize(297, 420);
    public static readonly PrintSize USLetter = new PrintSize(215.9, 279.4);
}

public sealed class PrintSizeComparer : EqualityComparerBase<PrintSize>
{
    public static readonly PrintSizeComparer Instance = new PrintSizeComparer();

    private PrintSizeComparer() : base(null) { }

    /// <summary>
    /// Exact double comparison, so 215.9 must match bit for bit.
    /// </summary>
    protected override bool AreNonNullEqual(PrintSize x, PrintSize y)
        => x.WidthMillimeters == y.WidthMillimeters && x.HeightMillimeters == y.HeightMillimeters;

    /// <summary>
    /// The hash is a sum, so 210×297 and 297×210 share a hash but are not equal.
    /// </summary>
    protected override int GetNonNullHashCode(PrintSize obj)
        => obj.WidthMillimeters.GetHashCode() + obj.HeightMillimeters.GetHashCode();
}

public sealed record PrintMargin(double LeftMillimeters, double RightMillimeters, double TopMillimeters, double BottomMillimeters);

public sealed record PrintPageSetup(PrintSize Size, PrintOrientation Orientation, PrintMargin Margins, PageHeaderType HeaderType)
{
    /// <summary>
    /// The default print area is 210 - 20 - 20 = 170 mm wide and 297 - 15 - 15 = 267 mm high.
    /// </summary>
    public static readonly PrintPageSetup Default = new PrintPageSetup(PrintSize.A4, PrintOrientation.Portrait, new PrintMargin(20, 20, 15, 15), PageHeaderType.FullHeader);

    /// <summary>
    /// Landscape swaps the sides. A4 landscape with the default margins gives 297 - 40 = 257 mm of
    /// print width.
    /// </summary>
    private double PaperWidth => Orientation == PrintOrientation.Portrait ? Size.WidthMillimeters : Size.HeightMillimeters;

    private double PaperHeight => Orientation == PrintOrientation.Portrait ? Size.HeightMillimeters : Size.WidthMillimeters;

    /// <summary>
    /// Width inside the margins, in millimeters.
    /// </summary>
    public double GetPrintWidth() => PaperWidth - Margins.LeftMillimeters - Margins.RightMillimeters;

    /// <summary>
    /// Height inside the margins, in millimeters.
    /// </summary>
    public double GetPrintHeight() => PaperHeight - Margins.TopMillimeters - Margins.BottomMillimeters;
}

public interface IPrintSettingsFont
{
    float FontScale { get; }
}

public interface IPrintSettingsImages
{
    bool PrintImages { get; }
    PrintImageColorType ImageColorType { get; }
    PrintImageSizeType ImageSize { get; }
}

public interface IPrintSettingsPage
{
    PrintPageSetup PageSetup { get; }
    bool HideHeader { get; }
    bool HideFooter { get; }
}

public interface IPrintSettingsLanguage
{
    LanguageEnum? Language { get; }
}

/// <summary>
/// Data for a print template, found by its id.
/// </summary>
public interface IPrintTemplateData
{
    string TemplateId { get; }
}

public interface IPrintDocumentWithHeaderFooterAndTitle
{
    PrintPageHeaderFooter PageHeader { get; }
    PrintPageHeaderFooter PageFooter { get; }
    PrintHeader Title { get; }
}

public interface IPdfFactory
{
    OperationResult<BinaryPrintDocument> CreatePdf<T>(T templateData, PrintDocHeader? header = null);

    OperationResult<BinaryPrintDocument> MergePdfs(IReadOnlyList<BinaryPrintDocument> binaryPrintDocumentsToMerge);
}

public interface IWordDocxFactory
{
    OperationResult<BinaryPrintDocument> CreateWordDocX<T>(T templateData, PrintDocHeader? header = null);
}

public interface IPrintTableCoordinate
{
    int Column { get; }
    int Row { get; }
}

public interface IPrintItemWithTextOrientation
{
    PrintTextHorizontalAlignment TextHorizontalAlignment { get; }
    PrintTextVerticalAlignment TextVerticalAlignment { get; }
}

/// <summary>
/// A section of a document being built; sections within it become the lower group levels.
/// </summary>
public interface IPrintDocumentBuilderSection
{
    /// <summary>
    /// Each Append returns the same section, so calls can be chained.
    /// </summary>
    IPrintDocumentBuilderSection Append(PrintParagraph paragraph);
    IPrintDocumentBuilderSection Append(PrintTable table);
    IPrintDocumentBuilderSection Append(PrintImageBlock block);
    IPrintDocumentBuilderSection Append(PrintEmptySpace space);
    IPrintDocumentBuilderSection AppendPageBreak();
    /// <summary>
    /// Returns a new child section whose path is this section's path plus the child. Content
    /// appended to it lands one group level deeper.
    /// </summary>
    IPrintDocumentBuilderSection GetSection(PrintHeader header);
}
