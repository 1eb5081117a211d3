/*
 * Compresses and decompresses whole byte arrays in memory with the GZip format, so the output of
 * Compress is what Decompress expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;

namespace Seldavio.Toolbox.Compression
{
    public static class ZipUtil
    {
        public static byte[] Compress(byte[] data, CompressionLevel compressionLevel = CompressionLevel.Fastest)
        {
            using (var output = new MemoryStream())
            using (var input = new MemoryStream(data))
            using (var dstream = new GZipStream(output, compressionLevel, false))
			{
				input.CopyTo(dstream);
				// Closing the GZip stream writes its last compressed block and trailer into
				// output. Calling ToArray before this would return truncated data that Decompress
				// cannot fully read.
				dstream.Close();
				return output.ToArray();
			}
        }

        public static byte[] Decompress(byte[] compressedData)
        {
            using (var output = new MemoryStream())
            using (var input = new MemoryStream(compressedData))
            using (var dstream = new GZipStream(input, CompressionMode.Decompress, false))
            {
				dstream.CopyTo(output);
				dstream.Close();
				return output.ToArray();
			}
        }
    }
}
