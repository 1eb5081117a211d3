/*
 * Builds the page header and footer descriptions for printing: a logo image, a grid of label and
 * value cells, and a flag for page numbers. The header layout follows the page setup's header
 * type, while the footer layout depends only on whether the footer is hidden. Both factory methods
 * also return the decoded image data through an out parameter.
 */
using System;
using System.Collections.Generic;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Services.Printing.Common;

public sealed record PrintPageHeaderFooter
{
    /// <summary>
    /// Width handed to the image resolver for both the header and footer logos.
    /// </summary>
    private const float DEFAULT_IMAGE_WIDTH = 30.0F;

    public PrintPageHeaderFooter(PrintImage Image, IReadOnlyList<PrintPageHeaderFooterContent> Content, bool ShowPageNumber) {
        this.Image = Image;
        this.Content = Content;
        this.ShowPageNumber = ShowPageNumber;
    }

    public PrintImage Image { get; init; }

    public IReadOnlyList<PrintPageHeaderFooterContent> Content { get; init; }

    public bool ShowPageNumber { get; init; }

    public static PrintPageHeaderFooter GetDefaultHeader(ITranslator translator, byte[] imageData, string documentName, string revision, string issuer, string date, string machineType, string machineNo, IPrintSettingsPage printSettings, out PrintImageData printImageData) {
        switch (printSettings.PageSetup.HeaderType) {
            // A full header has two rows of three cells each, with translated labels and null
            // values replaced by empty text. The top row uses widths 40, 40 and 20, and the bottom
            // row uses 20 for each cell.
            case PageHeaderType.FullHeader: {
                PrintImageData.ResolveImageFromBinary(imageData, DEFAULT_IMAGE_WIDTH, out var printImage, out var imgData);
                printImageData = imgData;
                return new PrintPageHeaderFooter(printImage, [
                    new PrintPageHeaderFooterContent(translator.Translate("Dok. id.¤"), documentName ?? string.Empty, 0, 0, 1, 40.0F),
                    new PrintPageHeaderFooterContent(translator.Translate("Utfärdare¤"), issuer ?? string.Empty, 0, 1, 1, 40.0F),
                    new PrintPageHeaderFooterContent(translator.Translate("Datum¤"), date ?? string.Empty, 0, 2, 1, 20.0F),
                    new PrintPageHeaderFooterContent(translator.Translate("Maskintyp¤"), machineType ?? string.Empty, 1, 0, 1, 20.0F),
                    new PrintPageHeaderFooterContent(translator.Translate("Maskinnr¤"), machineNo ?? string.Empty, 1, 1, 1, 20.0F),
                    new PrintPageHeaderFooterContent(translator.Translate("Revisionsnr¤"), revision ?? string.Empty, 1, 2, 1, 20.0F)
                ], false);
            }

            case PageHeaderType.OnlyLogo: {
                PrintImageData.ResolveImageFromBinary(imageData, DEFAULT_IMAGE_WIDTH, out var image, out var imgData);
                printImageData = imgData;
                // A logo-only header keeps the image but has no cells; page numbers are off in
                // every header case.
                return new PrintPageHeaderFooter(image, [], false);
            }

            // Any other header type yields no header and no image data, so callers must handle
            // null for both.
            default:
                printImageData = null;
                return null;
        }
    }

    public static PrintPageHeaderFooter GetDefaultFooter(ITranslator translator, byte[] imageData, string version, string licensee, string documentTitle, IPrintSettingsPage printSettings, out PrintImageData printImageData) {
        PrintImageData.ResolveImageFromBinary(imageData, DEFAULT_IMAGE_WIDTH, out var printImage, out var imgData);
        printImageData = imgData;
        // The image is resolved even when the footer is hidden, so a hidden footer still carries
        // the logo, an empty cell list and page numbering.
        var footerContent = printSettings.HideFooter
            ? EmptyList<PrintPageHeaderFooterContent>.Value
            : new[]
            {
                new PrintPageHeaderFooterContent(translator.Translate("Version¤"), version ?? string.Empty, 0, 0, 1, 17.0F),
                new PrintPageHeaderFooterContent(translator.Translate("Licenstagare¤"), licensee ?? string.Empty, 0, 1, 1, 50.0F),
                new PrintPageHeaderFooterContent(translator.Translate("Utskrift¤namnet på en specifik utskrift"), documentTitle ?? string.Empty, 0, 2, 1, 40.0F)
            };
        
        return new PrintPageHeaderFooter(printImage, footerContent, true);
    }
}
