/*
 * Stores cache entries as files in a "binarycache" folder under the user-cache directory. Each
 * file is named by the SHA-256 hash string of the key's UTF-8 bytes, so any key string maps to one
 * fixed file name. Get, Set and Delete all find the file through GetFileName. Set creates the
 * folder when it is needed, and Get reports Fail for a missing file or an IOException.
 */
using System.IO;
using System.Text;
using Seldavio.Services.FileSystem;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Keeps cached data (e.g. compiled types) as files in the user's cache folder, one file per key.
    /// </summary>
    [AutoRegister]
    public sealed class FileBinaryCache : IBinaryCache
    {
        private readonly IC<IPathService> pathService;

        public FileBinaryCache(IC<IPathService> pathService)
        {
            this.pathService = pathService;
        }

        /// <summary>
        /// Hashing keeps characters that a path cannot hold out of the name; two keys share a file
        /// only if their hashes are equal.
        /// </summary>
        private string GetFileName(string key) =>
            Path.Combine(pathService.Instance.GetDirectoryName(DirectoryType.UserCache), "binarycache", Sha256Hash.GetHashString(Encoding.UTF8.GetBytes(key)));

        ITryResult<byte[]> IBinaryCache.Get(string key)
        {
            var fileName = GetFileName(key);
            try
            {
                // If the file is removed between the Exists check and the read, the
                // FileNotFoundException derives from IOException and also ends as Fail.
                return File.Exists(fileName) ? TryResult<byte[]>.GetSuccess(File.ReadAllBytes(fileName)) : TryResult<byte[]>.Fail;
            }
            catch (IOException)
            {
                return TryResult<byte[]>.Fail;
            }
        }

        void IBinaryCache.Set(string key, byte[] value)
        {
            var fileName = GetFileName(key);
            Directory.CreateDirectory(Path.GetDirectoryName(fileName)!);
            // Writing to an existing key replaces the earlier bytes.
            File.WriteAllBytes(fileName, value);
        }

        void IBinaryCache.Delete(string key)
        {
            var fileName = GetFileName(key);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }
    }
}
