using System;
using System.IO;
using System.Text;

namespace Seldavio.Toolbox.Text
{
    /// <summary>
    /// Represents utility functions for texts
    /// </summary>
    public static class TextUtil
    {
        /// <summary>
        /// Converts a UTF-8 encoded stream into a string
        /// </summary>
        /// <param name="stream">The stream</param>
        /// <returns>The string</returns>
        public static string ToUTF8String(this Stream stream)
        {
            // Rewinds first, so the whole stream is read from any position; the stream must be
            // seekable. Disposing the reader also closes the stream.
            stream.Seek(0, SeekOrigin.Begin);
            using (StreamReader x = new(stream, Encoding.UTF8))
                return x.ReadToEnd();
        }

        /// <summary>
        /// Splits the text into lines
        /// </summary>
        /// <param name="text">The text</param>
        /// <returns>The lines</returns>
        public static string[] GetLines(this string? text)
        {
            if (text == null)
                return Array.Empty<string>();
            // Splits only on this platform's newline, so other line endings stay inside one line;
            // empty text yields one empty line.
            return text.Split([Environment.NewLine], StringSplitOptions.None);
        }
    }
}
