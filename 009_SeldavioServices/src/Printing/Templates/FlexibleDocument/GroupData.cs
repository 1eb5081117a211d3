/*
 * Defines immutable records that nest print content five levels deep, from PrintGroupLevel2 down
 * to PrintGroupLevel6, which holds the actual content blocks. Each level keeps a header and a list
 * of the next level down. Each level's GetGroup factory builds a single chain down to level 6,
 * passing PrintHeader.Empty to every inner level so only the requested level carries a header.
 * PrintBlockContent pairs a content type with optional paragraph, table, image or spacing
 * payloads.
 */
using System.Collections.Generic;
using Seldavio.Services.Printing.Common;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Services.Printing.Templates.FlexibleDocument
{
    public sealed record PrintGroupLevel2(PrintHeader Header, IReadOnlyList<PrintGroupLevel3> GroupLevel3)
    {
        /// <summary>
        /// Single-block overload that wraps the block in a one-element array and defers to the list
        /// overload.
        /// </summary>
        public static PrintGroupLevel2 GetGroup(PrintHeader header, PrintBlockContent content)
        {
            return GetGroup(header, content.ToSingleElementArray());
        }

        public static PrintGroupLevel2 GetGroup(PrintHeader header, IReadOnlyList<PrintBlockContent> content)
        {
            // For example, GetGroup(h, blocks) yields Level2(h, [Level3(Empty, [Level4(Empty,
            // [Level5(Empty, [Level6(Empty, blocks)])])])]).
            return new PrintGroupLevel2(header,
                PrintGroupLevel3.GetGroup(PrintHeader.Empty, content).ToSingleElementArray());
        }
    }

    public sealed record PrintGroupLevel3(PrintHeader Header, IReadOnlyList<PrintGroupLevel4> GroupLevel4)
    {
        public static PrintGroupLevel3 GetGroup(PrintHeader header, PrintBlockContent content)
        {
            return GetGroup(header, content.ToSingleElementArray());
        }

        public static PrintGroupLevel3 GetGroup(PrintHeader header, IReadOnlyList<PrintBlockContent> content)
        {
            return new PrintGroupLevel3(header,
                PrintGroupLevel4.GetGroup(PrintHeader.Empty, content).ToSingleElementArray());
        }
    }

    public sealed record PrintGroupLevel4(PrintHeader Header, IReadOnlyList<PrintGroupLevel5> GroupLevel5)
    {
        public static PrintGroupLevel4 GetGroup(PrintHeader header, PrintBlockContent content)
        {
            return GetGroup(header, content.ToSingleElementArray());
        }

        public static PrintGroupLevel4 GetGroup(PrintHeader header, IReadOnlyList<PrintBlockContent> content)
        {
            return new PrintGroupLevel4(header,
                PrintGroupLevel5.GetGroup(PrintHeader.Empty, content).ToSingleElementArray());
        }
    }

    public sealed record PrintGroupLevel5(PrintHeader Header, IReadOnlyList<PrintGroupLevel6> GroupLevel6)
    {
        public static PrintGroupLevel5 GetGroup(PrintHeader header, PrintBlockContent content)
        {
            return GetGroup(header, content.ToSingleElementArray());
        }

        public static PrintGroupLevel5 GetGroup(PrintHeader header, IReadOnlyList<PrintBlockContent> content)
        {
            // Level 6 has no factory, so it is constructed directly here, with the content list
            // passed through unchanged.
            return new PrintGroupLevel5(header, new PrintGroupLevel6(PrintHeader.Empty, content).ToSingleElementArray());
        }
    }

    public sealed record PrintGroupLevel6(PrintHeader Header, IReadOnlyList<PrintBlockContent> Content);

    public sealed record PrintBlockContent
    {
        /// <summary>
        /// Every payload defaults to null, so a block can be built from its type alone; contentType
        /// and the payloads are stored as given, with no cross-check between them.
        /// </summary>
        public PrintBlockContent(
            PrintContentType contentType,
            PrintParagraph? paragraph = null,
            PrintTable? table = null,
            PrintImageBlock? images = null,
            PrintEmptySpace? space = null)
        {
            ContentType = contentType;
            Paragraph = paragraph;
            Table = table;
            Images = images;
            EmptySpace = space;
        }

        public PrintContentType ContentType { get; init; }
        public PrintParagraph? Paragraph { get; init; }
        public PrintTable? Table { get; init; }
        public PrintImageBlock? Images { get; init; }
        public PrintEmptySpace? EmptySpace { get; init; }
    }

    /// <summary>
    /// Height is in millimetres: Default is 10 mm and SmallSpace is 4 mm.
    /// </summary>
    public sealed record PrintEmptySpace(float HeightMillimeters)
    {
        public static readonly PrintEmptySpace Default = new(10);
        public static readonly PrintEmptySpace SmallSpace = new(4);
    }

    public sealed record PrintImageBlock(IReadOnlyList<PrintImage> Images)
    {
        /// <summary>
        /// Empty holds an empty image list, so IsNullOrEmpty reports true for it.
        /// </summary>
        public static readonly PrintImageBlock Empty = new(EmptyList<PrintImage>.Value);
    }

    public static class PrintImageBlockExtensions
    {
        /// <summary>
        /// Returns true for a null block, or when its Images list passes the collection
        /// IsNullOrEmpty check.
        /// </summary>
        public static bool IsNullOrEmpty(this PrintImageBlock? imageBlock)
        {
            return imageBlock == null || imageBlock.Images.IsNullOrEmpty();
        }
    }
}
