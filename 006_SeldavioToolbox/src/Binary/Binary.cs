using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Toolbox.Binary
{
    public static class ByteArrayComparer
    {
        public static readonly ArrayComparer<byte> Instance = new ArrayComparer<byte>(EqualityComparer<byte>.Default);
    }

    public static class Sha256Hash
    {
        public static byte[] GetHashData(byte[] data)
        {
            using var sha = SHA256.Create();
            return sha.ComputeHash(data);
        }

        public static string GetHashString(byte[] data) => string.Concat(GetHashData(data).Select(x => x.ToString("x2")));
    }

    public static class BinaryUtil
    {
        public static byte[] ReadAllBytes(this Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }

    /// <summary>Bytes kept between runs under a key (e.g. compiled types).</summary>
    public interface IBinaryCache
    {
        ITryResult<byte[]> Get(string key);
        void Set(string key, byte[] value);
        void Delete(string key);
    }
}
