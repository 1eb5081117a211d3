/*
 * Builds a fixed table of seven folder paths, one for each DirectoryType it knows, and serves them
 * by lookup. All paths are computed once in the constructor, so the user name and special-folder
 * locations are those at construction time. Most entries include the application name and a
 * "version" segment, so each version family gets its own folders. SeldavioApplicationData leaves
 * out the version segment and is shared across versions. Temp and UserCache sit under the
 * machine-wide common application data folder, with a user-name segment to keep each user's data
 * apart. CommonCache sits there without a user-name segment.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Generic;

namespace Seldavio.Services.FileSystem;

[AutoRegister]
public sealed class PathService : IPathService
{
    /// <summary>
    /// Read-only after construction, so lookups need no locking.
    /// </summary>
    private readonly IReadOnlyDictionary<DirectoryType, string> directories;

    public PathService()
    {
        // With a version family of "3", every versioned path gets a "version 3" segment, for
        // example LocalAppData\<name>\version 3.
        string pathVersion = "version " + ApplicationConstants.APPLICATION_VERSION_FAMILY;
        directories = new Dictionary<DirectoryType, string>
        {
            {
                DirectoryType.LocalAppData,
                FileSystemUtil.BuildFolderPath(new[]
                {
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        ApplicationConstants.APPLICATION_NAME,
                        pathVersion
                })
            },
            {
                DirectoryType.RoamingAppData,
                FileSystemUtil.BuildFolderPath(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ApplicationConstants.APPLICATION_NAME,
                    pathVersion
                })
            },
            {
                DirectoryType.Temp,
                FileSystemUtil.BuildFolderPath(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    ApplicationConstants.APPLICATION_NAME,
                    pathVersion,
                    Environment.UserName,
                    "temp"
                })
            },
            {
                DirectoryType.UserCache,
                FileSystemUtil.BuildFolderPath(new []
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    ApplicationConstants.APPLICATION_NAME,
                    pathVersion,
                    Environment.UserName,
                    "cache"
                })
            },
            {
                DirectoryType.CommonCache,
                FileSystemUtil.BuildFolderPath(new []
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    ApplicationConstants.APPLICATION_NAME,
                    pathVersion,
                    "common cache"
                })
            },
            {
                DirectoryType.AppResources,
                FileSystemUtil.BuildFolderPath(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    ApplicationConstants.APPLICATION_NAME,
                    pathVersion,
                    "resources"
                })
            },
            {
                DirectoryType.SeldavioApplicationData,
                FileSystemUtil.BuildFolderPath(new[]
                {
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    ApplicationConstants.APPLICATION_NAME
                })
            }
        };
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a DirectoryType value that has no
    /// entry in the table above.
    /// </summary>
    string IPathService.GetDirectoryName(DirectoryType directory)
        => directories[directory];
}
