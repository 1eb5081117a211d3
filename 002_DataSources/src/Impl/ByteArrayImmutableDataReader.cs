/*
 * Serves reads from an in-memory byte array.
 */
namespace Seldavio.Data.Impl
{
    using System;

    using Seldavio.Data.Contract;

    public sealed class ByteArrayImmutableDataReader : IImmutableDataReader
    {
        byte[] data;

        public ByteArrayImmutableDataReader(byte[] data)
        {
            this.data = data;
        }

        int IImmutableDataReader.Size => data.Length;

        byte[] IImmutableDataReader.Read(int pos, int byteCount)
        {
            // A whole-array read returns the held array itself, not a copy, so callers must not
            // modify it.
            if (pos == 0 && byteCount == data.Length)
                return data;

            // Example: with ten bytes, Read(2, 3) gives a new three-byte array holding bytes 2 to
            // 4.
            byte[] result = new byte[byteCount];
            Buffer.BlockCopy(data, pos, result, 0, byteCount);
            return result;
        }
    }
}
