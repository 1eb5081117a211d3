/*
 * Routes log calls from named loggers to a shared set of log targets. The static constructor reads
 * a file logging configuration from config.json in the log folder, or writes the defaults there if
 * the file is missing, and attaches one FileLogTarget. GetLogger returns one cached logger per
 * source name, and each of these forwards to AppendToLogTargets. That method selects targets that
 * are not disposed and whose MinLevel allows the event, removes disposed targets, and writes to
 * the selected ones outside the lock. Attach and Detach change the target set at any time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Toolbox.Logging
{
    public static class Logger
    {
        private static readonly HashSet<ILogTarget> targets = new(InstanceComparer<ILogTarget>.Instance);

        const string CONFIG_FILENAME = "config.json";
        const int DEFAULT_MAX_FILE_SIZE = 1000000;
        const int DEFAULT_FILE_COUNT = 100;
        const LogLevel DEFAULT_LOG_LEVEL = LogLevel.Error;
        public static readonly string APP_DATA_FOLDER = FileSystemUtil.BuildFolderPath(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seldavio");
        public static readonly string LOG_FOLDER = FileSystemUtil.BuildFolderPath(APP_DATA_FOLDER, "Log");
        private static readonly FileLogTarget.FileLogConfiguration DEFAULT_FILE_CONFIG = new(
                ApplicationName: "SELDAVIO",
                Folder: LOG_FOLDER,
                MinLevel: LogLevel.Error,
                MaxFileSize: 1000000,
                MaxFileCount: 100
                );

        static Logger()
        {
            FileLogTarget.FileLogConfiguration config = DEFAULT_FILE_CONFIG;
            string configPath = Path.Combine(LOG_FOLDER, CONFIG_FILENAME);
            // If the file exists but cannot be read or parsed, the defaults stay in effect.
            if (File.Exists(configPath))
            {
                try
                {
                    config = File.ReadAllText(configPath).FromJson<FileLogTarget.FileLogConfiguration>();
                }
                catch
                {
                    //ignore
                }
            }
            else
            {
                try
                {
                    // Writes the defaults so there is a file to edit. If this write fails, the
                    // defaults are still used for this run.
                    File.WriteAllText(configPath, DEFAULT_FILE_CONFIG.ToJson(JsonIndent.Indent));
                }
                catch
                {
                    //ignore
                }
            }
            // Covers a deserialized value of null, for example a file containing just null.
            config ??= DEFAULT_FILE_CONFIG;

            targets.Add(new FileLogTarget(config));
        }
        static private readonly Dictionary<string, ILogger> loggersByType = [];
        public static ILogger GetLogger(string source)
        {
            // The cache is a plain Dictionary shared by all threads, so lookups and inserts are
            // locked. Repeated calls with the same source return the same logger.
            lock (loggersByType)
            {
                return loggersByType.GetOrAdd(source, () => new NamedLogger(source));
            }
        }
        public static ILogger GetLogger<TImpl>() => GetLogger(typeof(TImpl));
        public static ILogger GetLogger(Type source) => GetLogger(source.FullName!);

        private static void AppendToLogTargets(string source, LogLevel level, string? msg, Exception? ex)
        {
            // Only a null message falls back to the exception message; an empty string is kept as
            // it is.
            msg = msg ?? ex?.Message ?? string.Empty;
            var body = ex?.ToString() ?? string.Empty;
            List<ILogTarget> use;
            DateTime n;
            lock (targets)
            {
                var disposed = false;
                use = new List<ILogTarget>(targets.Count);
                foreach (var t in targets)
                {
                    if (t.IsDisposed)
                    {
                        disposed = true;
                        continue;
                    }
                    // Relies on the numeric order of LogLevel: an event is skipped when its level
                    // is below the target's MinLevel.
                    if (level < t.MinLevel)
                    {
                        continue;
                    }
                    use.Add(t);
                }
                // Disposed targets are removed in a second pass because the set cannot be changed
                // while the first loop is enumerating it.
                if (disposed)
                {
                    foreach (var d in targets.Where(x => x.IsDisposed).ToArray())
                    {
                        targets.Remove(d);
                    }
                }
            }
            // Taken once, so all targets get the same event time. Append runs outside the lock, so
            // a slow target does not block Attach, Detach or other threads that are logging.
            n = DateTime.Now;
            foreach (var d in use) d.Append(level, n, source, msg, body);
        }

        private sealed class NamedLogger : ILogger
        {
            string source;
            public NamedLogger(string source)
            {
                this.source = source;
            }
            void ILogger.Append(LogLevel level, string? msg, Exception? ex = null)
            {
                AppendToLogTargets(source, level, msg, ex);
            }
        }
        public static void Attach(ILogTarget target)
        {
            lock (targets)
            {
                // The set ignores a target that is already attached, so attaching it twice does
                // not write events twice.
                _ = targets.Add(target);
            }
        }

        public static void Detach(ILogTarget targetToRemove)
        {
            lock (targets)
            {
                _ = targets.Remove(targetToRemove);
            }
        }

    }
}
