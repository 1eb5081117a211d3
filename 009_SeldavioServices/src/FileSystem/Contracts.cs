using Seldavio.Data.Contract;
using Seldavio.Toolbox.Collections;

namespace Seldavio.Services.FileSystem;

/// <summary>
/// PathService places every type except SeldavioApplicationData under a folder tied to the
/// application version family.
/// </summary>
public enum DirectoryType
{
    LocalAppData,
    RoamingAppData,
    Temp,
    UserCache,
    CommonCache,
    AppResources,
    SeldavioApplicationData
}

public interface IPathService
{
    /// <summary>
    /// The folder of the given type; it exists.
    /// </summary>
    string GetDirectoryName(DirectoryType directory);
}

public interface IQueueService
{
    IQueue<T> GetQueue<T>(AccessTypeEnum requestedAccess, IDocumentFile streamHandle, TimeSpan memoryBuffertTime);

    void DumpQueueToDisk<T>(IQueue<T> queue, IDocumentFile streamHandle);
}
