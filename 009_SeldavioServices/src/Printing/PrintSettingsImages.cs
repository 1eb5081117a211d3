using System.Collections.Generic;
using Seldavio.Toolbox;
using static Seldavio.Toolbox.TStringExtensions;

namespace Seldavio.Services.Printing;

/// <summary>
/// Settings for images in the print body.
/// </summary>
/// <param name="PrintImages">Whether to display images in print.</param>
/// <param name="ImageColorType">Color type for images.</param>
/// <param name="ImageSize">Size type for images.</param>
public sealed record PrintSettingsImages(
    bool PrintImages,
    PrintImageColorType ImageColorType,
    PrintImageSizeType ImageSize
) : IPrintSettingsImages;

/// <summary>
/// Extensions for <see cref="PrintImageColorType"/>.
/// </summary>
public static class PrintImageColorTypeExtensions
{
    /// <summary>
    /// Returns the displayable document name of a print image color type.
    /// </summary>
    /// <param name="colorType">Color type value.</param>
    /// <returns>The displayable document name of the print image color type.</returns>
    public static TString GetName(this PrintImageColorType colorType)
    {
        // The indexer throws KeyNotFoundException for a value outside the enum.
        return NAMES[colorType];
    }

    private static readonly IReadOnlyDictionary<PrintImageColorType, TString> NAMES = new Dictionary<PrintImageColorType, TString>
    {
        [PrintImageColorType.BlackAndWhite] = "Svartvitt/gråskala¤".ToTranslatable(),
        [PrintImageColorType.Color] = "Färgbilder¤".ToTranslatable()
    };
}

/// <summary>
/// Extensions for <see cref="PrintImageSizeType"/>.
/// </summary>
public static class PrintImageSizeTypeExtensions
{
    /// <summary>
    /// Returns the width of one image for a print image size type within a container.
    /// </summary>
    /// <param name="size">Print image size type.</param>
    /// <param name="fullWidth">Total valid image width.</param>
    /// <returns>The width of each image when images of the specified size type share the given container width.</returns>
    public static float GetImageWidth(this PrintImageSizeType size, float fullWidth)
    {
        // The enum value is the number of images per row. A width of 170 at Medium gives 85; at
        // Small it gives about 56.67.
        return fullWidth / (int)size;
    }

    /// <summary>
    /// Returns the displayable document name of a print image size type.
    /// </summary>
    /// <param name="size">Print image size type.</param>
    /// <returns>The displayable document name of the print image size type.</returns>
    public static TString GetName(this PrintImageSizeType size)
    {
        return NAMES[size];
    }

    /// <summary>
    /// The count in each label comes from the enum value itself and is marked not to translate, so
    /// the label and the width stay in step.
    /// </summary>
    private static readonly IReadOnlyDictionary<PrintImageSizeType, TString> NAMES = new Dictionary<PrintImageSizeType, TString>
    {
        [PrintImageSizeType.Small] = "Små ([ARG0] bilder per rad)¤".ToTranslatable(((int)PrintImageSizeType.Small).ToString().DontTranslate()),
        [PrintImageSizeType.Medium] = "Medel ([ARG0] bilder per rad)¤".ToTranslatable(((int)PrintImageSizeType.Medium).ToString().DontTranslate()),
        [PrintImageSizeType.Large] = "Stora (1 bild per rad)¤".ToTranslatable(),
    };
}
