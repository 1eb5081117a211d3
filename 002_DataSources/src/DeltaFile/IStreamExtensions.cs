/*
 * Reads a whole IStream into a byte array from the start, whatever its current position; the
 * stream is left positioned at its end.
 */
namespace Seldavio.Data.DeltaFile
{
    using System.IO;

    public static class IStreamExtensions
    {
        public static byte[] ReadAllBytes(this IStream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                stream.Flush();
                return memoryStream.ToArray();
            }
        }
    }
}
