/*
 * Keeps string key/value pairs in memory, loaded lazily from a JSON file in the app resources
 * directory on first access. Set updates the cache and queues each actual change; the queue is
 * flushed every five seconds as a background service and once more at process exit. A flush merges
 * the queue into the file's current contents, rewrites the file and copies the file's other
 * entries back into the cache. A lock on the variables Lazy guards both the cache and the queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.FileSystem;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf;

[AutoRegister]
public sealed class UserHostVariableService : IUserHostVariableService, IBackgroundService
{
    private static readonly ILogger logger = Logger.GetLogger<UserHostVariableService>();
    private static readonly TimeSpan SAVE_INTERVAL = TimeSpan.FromSeconds(5);

    /// <summary>
    /// Keys set since the last successful save, with their newest values.
    /// </summary>
    private readonly Dictionary<string, string> pendingChanges = new();
    private readonly Lazy<string> filePath;
    private readonly Lazy<Dictionary<string, string>> variables;

    public UserHostVariableService(IC<IPathService> pathService)
    {
        ProcessMonitor.AddOnExitAction(SavePendingChanges, 100000);
        filePath = new(() => Path.Combine(pathService.Instance.GetDirectoryName(DirectoryType.AppResources), "userHostVariables.json"));
        // A read or parse failure is logged and yields an empty cache; if a key repeats in the
        // file, its last entry wins.
        variables = new(() =>
        {
            var result = new Dictionary<string, string>();
            try
            {
                if (File.Exists(filePath.Value))
                {
                    foreach (var item in JSon.FromJson<Data[]>(File.ReadAllText(filePath.Value)))
                    {
                        result[item.Key] = item.Value;
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return result;
        });
    }

    private void SavePendingChanges()
    {
        IReadOnlyDictionary<string, Data> pending;
        // The queue is copied and cleared under the lock, so the file I/O runs outside it and any
        // Set made meanwhile goes into a fresh queue.
        lock (variables)
        {
            if (pendingChanges.Count == 0)
            {
                return;
            }

            pending = pendingChanges.ToDictionary(x => x.Key, x => new Data(x.Key, x.Value));
            pendingChanges.Clear();
        }

        try
        {
            var savedData = new Dictionary<string, Data>();
            // The file is opened for exclusive access, so the read, merge and rewrite all happen
            // on one handle.
            using (var stream = FileStreamFactory.Open(filePath.Value, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                var dataBytes = BinaryUtil.ReadAllBytes(stream);
                // An empty file, such as one just created by OpenOrCreate, counts as having no
                // entries.
                var data = dataBytes.Length > 0
                    ? JSon.FromJson<Data[]>(System.Text.Encoding.UTF8.GetString(dataBytes))
                    : Array.Empty<Data>();
                stream.Seek(0, SeekOrigin.Begin);
                var newData = new List<Data>();
                foreach (var item in data)
                {
                    // Pending keys replace their file entries. For example, a file holding a=1 and
                    // b=2 with b=3 pending is written as a=1, b=3, and only a=1 goes into
                    // savedData.
                    if (pending.ContainsKey(item.Key))
                    {
                        continue;
                    }
                    savedData[item.Key] = item;
                    newData.Add(item);
                }
                newData.AddRange(pending.Values);
                var jData = JSon.ToJson(newData.ToArray());
                var bytes = System.Text.Encoding.UTF8.GetBytes(jData);
                // Truncating the stream to the new length drops leftover bytes when the new JSON
                // is shorter than the old.
                stream.SetLength(bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
            // Entries from the file that were not overwritten are copied into the cache, so values
            // present in the file also appear in Get results.
            lock (variables)
            {
                var dict = variables.Value;
                foreach (var item in savedData)
                {
                    dict[item.Key] = item.Value.Value;
                }
            }
        }
        catch (Exception e)
        {
            logger.Error(e);
            // The snapshot is queued again for a later attempt, but a key that was Set again
            // during the failed save keeps that newer value.
            lock (variables)
            {
                foreach (var item in pending.Values)
                {
                    if (!pendingChanges.ContainsKey(item.Key))
                        pendingChanges[item.Key] = item.Value;
                }
            }
        }
    }

    ITryResult<string> IUserHostVariableService.Get(string key)
    {
        lock (variables)
        {
            // The first Get or Set triggers the lazy load from the file.
            return variables.Value.TryGetResult(key);
        }
    }

    void IUserHostVariableService.Set(string key, string value)
    {
        lock (variables)
        {
            // A null key is stored under the empty string.
            key ??= string.Empty;
            // A value equal to the cached one is not queued, so it causes no file write.
            if (!variables.Value.TryGetValue(key, out var currentValue) || currentValue != value)
            {
                variables.Value[key] = value;
                pendingChanges[key] = value;
            }
        }
    }

    WorkThreadHandling IBackgroundService.ThreadHandling => WorkThreadHandling.Lockable;

    TimeSpan IBackgroundService.Interval => SAVE_INTERVAL;

    void IBackgroundService.InitBackgroundService() { }

    void IBackgroundService.ExecuteBackgroundService()
    {
        SavePendingChanges();
    }

    /// <summary>
    /// One key/value entry; the file holds a JSON array of these.
    /// </summary>
    private sealed record Data(string Key, string Value);
}
