/*
 * Holds the page setup, font scale, image, language and header or footer options for a flexible
 * print document, exposed through the font, image, page and language settings interfaces.
 */
using Seldavio.Globalization;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument;

public record FlexiblePrintDocumentSettings(
    PrintPageSetup PageSetup,
    float FontScale,
    bool PrintImages,
    PrintImageColorType ImageColorType,
    PrintImageSizeType ImageSize,
    LanguageEnum? Language,
    bool HideHeader,
    bool HideFooter) : IPrintSettingsFont, IPrintSettingsImages, IPrintSettingsPage, IPrintSettingsLanguage
{
    /// <summary>
    /// Baseline: unscaled font, large colour images, no fixed language, header and footer shown.
    /// </summary>
    public static readonly FlexiblePrintDocumentSettings Default = new FlexiblePrintDocumentSettings(
        PageSetup: PrintPageSetup.Default,
        FontScale: 1f,
        PrintImages: true,
        ImageColorType: PrintImageColorType.Color,
        ImageSize: PrintImageSizeType.Large,
        Language: null,
        HideHeader: false,
        HideFooter: false);
}
