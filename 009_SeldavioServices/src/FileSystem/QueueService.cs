/*
 * Chooses which queue backs a document and can dump what is left in a queue to disk. GetQueue
 * gives a no-op queue unless read-write access is requested. For read-write access it gives an
 * in-memory queue, or a buffered persistent queue stored under LocalAppData. DumpQueueToDisk
 * empties a queue into a binary file and a JSON file in a roaming folder.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.FileSystem;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using System;
using System.IO;
using System.Text;

namespace Seldavio.Services.FileSystem;

[AutoRegister]
public sealed class QueueService : IQueueService
{
    private IPathService pathService;

    public QueueService(IPathService pathService)
    {
        this.pathService = pathService;
    }

    void IQueueService.DumpQueueToDisk<T>(IQueue<T> queue, IDocumentFile streamHandle)
    {
        if (queue.Count > 0)
        {
            var path = FileSystemUtil.BuildFolderPath(new[] { pathService.GetDirectoryName(DirectoryType.RoamingAppData), "Uncommittable queue" });
            // Six hex characters from a new GUID keep repeated dumps of the same document from
            // overwriting each other.
            var unique = Guid.NewGuid().ToString("n").Substring(0, 6);
            var name = streamHandle.Name;

            var filePathDump = Path.Combine(path, name) + "_" + unique + ".data";
            var filePathJson = Path.Combine(path, name) + "_" + unique + ".json";

            // Draining the queue empties it. The one drained list is then written twice, as bytes
            // and as indented JSON, sharing a name and suffix.
            var items = queue.DequeueAll();

            File.WriteAllBytes(filePathDump, items.ToBytes());
            File.WriteAllText(filePathJson, items.ToJson(JsonIndent.Indent));
        }
    }

    IQueue<T> IQueueService.GetQueue<T>(AccessTypeEnum requestedAccess, IDocumentFile streamHandle, TimeSpan memoryBuffertTime)
    {
        if (requestedAccess == AccessTypeEnum.ReadWrite)
        {
            // Without a real file path there is nothing to key a persistent queue on. In that
            // case, and when multiple instances are allowed, items live only in memory.
            if (RuntimeConfigurationManager
                    .Instance
                    .AllowMultipleInstances() ||
                !streamHandle.IsRealFile)
            {
                return new InMemoryQueue<T>();
            }

            var secureFolder = FileSystemUtil.BuildFolderPath(pathService.GetDirectoryName(DirectoryType.LocalAppData), "safe");
            var file = new FileInfo(streamHandle.FullFileName!);
            // The first 12 characters of a SHA-256 hash of the upper-cased folder path keep
            // same-named files in different folders apart. They also map paths that differ only in
            // letter case to the same queue.
            var prefix = Sha256Hash.GetHashString(Encoding.UTF8.GetBytes(file.DirectoryName.ToUpper()))[..12];
            // Strips the extension. For "Report.abc", Name has length 10 and Extension ".abc" has
            // length 4, so [..^4] gives "Report". A file without an extension keeps its whole
            // name.
            var fullKey = Path.Combine(secureFolder, $"{prefix}-{file.Name[..^file.Extension.Length]}");

            try
            {
                return new BufferQueue<T>(new PersistentQueue<T>(fullKey), memoryBuffertTime);
            }
            catch (IOException)
            {
                return new InMemoryQueue<T>();
            }
        }
        return new NopQueue<T>();
    }
}
