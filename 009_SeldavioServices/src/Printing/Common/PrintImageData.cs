/*
 * Pairs raw image bytes with an id. ResolveImageFromBinary turns a byte array into a PrintImage
 * reference and a PrintImageData payload that share one new id, or into two nulls when no bytes
 * are given.
 */
using System;

namespace Seldavio.Services.Printing.Common
{
    public sealed record PrintImageData(
        string Id,
        byte[] Data
        )
    {
        public static void ResolveImageFromBinary(byte[] imageData, float imageWidth, out PrintImage image, out PrintImageData printImageData)
        {
            if (imageData != null)
            {
                // A fresh GUID in "n" format (32 hex digits, no hyphens) links this reference to
                // its bytes.
                var id = Guid.NewGuid().ToString("n");

                printImageData = new PrintImageData(id, imageData);
                image = new PrintImage(id, imageWidth);
            }
            else
            {
                printImageData = null;
                image = null;
            }
        }
    }
}
