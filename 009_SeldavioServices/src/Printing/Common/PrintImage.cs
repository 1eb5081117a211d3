/*
 * Immutable image reference made of an id and an optional maximum width in millimeters; Empty has
 * an empty id and no width.
 */
namespace Seldavio.Services.Printing.Common
{
    public sealed record PrintImage(
        string ImageId,
        float? MaxWidthMillimeters
        )
    {
        public static readonly PrintImage Empty = new PrintImage(
            string.Empty,
            null
            );
    }
}
