/*
 * Remembers a last-used directory per UserDirectoryType as a user host variable named
 * "userDirectory_" plus the enum name, falling back to the personal documents folder. The
 * extension records a file's directory through a fire-and-forget call, so the caller does not wait
 * on the existence check.
 */
using System;
using System.IO;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf {
    [AutoRegister]
    public sealed class UserPathService : IUserPathService {
        private static readonly TimeSpan CHECK_DIR_EXISTS_TIMEOUT = TimeSpan.FromSeconds(2);
        private readonly IC<IUserHostVariableService> userVairableSerivce;

        public UserPathService(IC<IUserHostVariableService> userVairableSerivce) {
            this.userVairableSerivce = userVairableSerivce;
        }

        string IUserPathService.GetCurrentDirectory(UserDirectoryType directoryType) {
            var key = GetKey(directoryType);
            var val = userVairableSerivce.Instance.Get(key);
            // A missing, blank or not-found value (checked within 2 seconds) counts as unusable;
            // the fallback is then stored so later calls read it directly.
            if (!val.Success || string.IsNullOrWhiteSpace(val.Value) || !FileSystemUtil.CheckDirectoryExists(val.Value, CHECK_DIR_EXISTS_TIMEOUT)) {
                var myDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                this.userVairableSerivce.Instance.Set(key, myDocumentsFolder);
                return myDocumentsFolder;
            }
            return val.Value;
        }

        void IUserPathService.SetDirectory(UserDirectoryType directoryType, string directory) {
            var key = GetKey(directoryType);
            this.userVairableSerivce.Instance.Set(key, directory);
        }

        private static string GetKey(UserDirectoryType directoryType) {
            return "userDirectory_" + directoryType.ToString();
        }
    }

    public static class UserPathServiceExtensions {
        private static readonly TimeSpan CHECK_DIR_EXISTS_TIMEOUT = TimeSpan.FromSeconds(2);
        public static void SetCurrentDirectoryFromFile(this IUserPathService userPathService, string filename, UserDirectoryType directoryType) {
            Async.FireAndForget(() => {
                var fileInfo = new FileInfo(filename);
                // Only a directory confirmed to exist within the timeout is stored; otherwise the
                // previous setting stays.
                if (FileSystemUtil.CheckDirectoryExists(fileInfo.DirectoryName, CHECK_DIR_EXISTS_TIMEOUT)) {
                    userPathService.SetDirectory(directoryType, fileInfo.DirectoryName);
                }
            });
        }
    }
}
