/*
 * Buffers formatted log events in memory and appends them to numbered files that roll over by
 * size. A background loop flushes the buffer every 300 ms until the target is disposed or the
 * process exits, and the same flush is registered to run on exit. Events at Warning or above, or
 * any level outside Trace, Info and Debug, are flushed right away on the caller's thread. When a
 * file reaches its size limit, writing moves to the next free index. The oldest files beyond
 * MaxFileCount are deleted 8 seconds after start and on later rollovers, at most once every 30
 * minutes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Toolbox.Logging
{
    public sealed class FileLogTarget : ILogTarget, IDisposable
    {
        public FileLogTarget(string applicationName, string folder, LogLevel level, int maxFileSize, int maxFileCount)
            : this(new FileLogConfiguration(applicationName, folder, level, maxFileSize, maxFileCount))
        {
        }

        public record FileLogConfiguration
        {
            public FileLogConfiguration(string ApplicationName,
                string Folder,
                LogLevel MinLevel,
                int MaxFileSize,
                int MaxFileCount
                )
            {
                this.ApplicationName = ApplicationName;
                this.Folder = Folder;
                this.MinLevel = MinLevel;
                this.MaxFileSize = MaxFileSize;
                this.MaxFileCount = MaxFileCount;
            }

            public string ApplicationName { get; init; }
            public string Folder { get; init; }
            public LogLevel MinLevel { get; init; }
            public int MaxFileSize { get; init; }
            public int MaxFileCount { get; init; }

            public void Deconstruct(out string ApplicationName, out string Folder, out LogLevel MinLevel, out int MaxFileSize, out int MaxFileCount)
            {
                ApplicationName = this.ApplicationName;
                Folder = this.Folder;
                MinLevel = this.MinLevel;
                MaxFileSize = this.MaxFileSize;
                MaxFileCount = this.MaxFileCount;
            }
        }

        readonly FileLogConfiguration config;
        public FileLogTarget(FileLogConfiguration config)
        {
            this.config = config;
            // Makes the flush also run at process exit, so lines the loop has not yet written are
            // still written.
            ProcessMonitor.AddOnExitAction(Flush, int.MaxValue);
            _ = Task.Run(DoUntilDisposed);
            _ = Task.Run(() =>
            {
                // Delay a bit, let start don before maintenance
                Thread.Sleep(8000);
                RemoveOldFiles();
            });
        }
        /// <summary>
        /// Shared by the threads calling Append and the flushing thread; every access goes through
        /// lock(queue).
        /// </summary>
        private readonly List<string> queue = [];
        const int MAX_CHECK_QUEUE_INTERVAL = 300; // millisec
        private string? currentFileName = null;
        /// <summary>
        /// Starts at 0 in every process and only counts up; GetFileName moves it past any index
        /// that already has a file.
        /// </summary>
        private int currentFileIndex = 0;

        private void DoUntilDisposed()
        {
            while (!IsDisposed && !ProcessMonitor.HasExit)
            {
                Thread.Sleep(MAX_CHECK_QUEUE_INTERVAL);
                // Checked again after the sleep, so no flush starts once the target is disposed or
                // the process is exiting.
                if (!IsDisposed && !ProcessMonitor.HasExit)
                {
                    Flush();
                }
            }
        }

        DateTime lastOldFilesRemoval = DateTime.Now;
        private void RemoveOldFiles()
        {
            lastOldFilesRemoval = DateTime.Now;
            // Matches every .log file whose name starts with ApplicationName, including the
            // ApplicationName_NNNNNN.log files written here.
            var list = Directory.GetFiles(config.Folder, config.ApplicationName + "" + "*.log")
                .OrderBy(x => new FileInfo(x).LastWriteTime)
                .ToArray();
            // Files are sorted oldest write first. For example, with MaxFileCount 100 and 105
            // files, the first 5 are deleted; a file that cannot be deleted, for example because
            // it is in use, is skipped.
            if (list.Length > config.MaxFileCount)
            {
                foreach (var f in list.Take(list.Length - config.MaxFileCount))
                {
                    try
                    {
                        File.Delete(f);
                    }
                    catch
                    {
                        //ignore
                    }
                }
            }
        }
        const int ABS_MINIMUM_FILE_SIZE = 512;
        private string GetFileName()
        {
            // The limit is never below 512 bytes, so MaxFileSize 100 acts as 512. Size is checked
            // before each batch is written, so a file can end up larger than the limit by one
            // batch.
            var needNewFile = string.IsNullOrEmpty(currentFileName)
                || new FileInfo(currentFileName).Length >= Math.Max(ABS_MINIMUM_FILE_SIZE, config.MaxFileSize);
            if (needNewFile)
            {
                // Cleanup after the first delayed run is only considered when rolling over, and
                // then only if 30 minutes have passed.
                if (lastOldFilesRemoval.Add(REMOVE_OLD_FILES_INTERVAL) < DateTime.Now)
                {
                    _ = Task.Run(RemoveOldFiles);
                }
                // With ApplicationName SELDAVIO and index 0 the name is SELDAVIO_000000.log. If
                // that file exists, 000001 is tried, and so on, so files from earlier runs are
                // never appended to.
                do
                {
                    currentFileName =
                        Path.Combine(config.Folder, config.ApplicationName + "_" + (currentFileIndex++).ToString().PadLeft(6, '0') + ".log");
                }
                while (File.Exists(currentFileName));
            }
            return currentFileName;
        }

        private static readonly int PROCESS_ID = Process.GetCurrentProcess().Id;
        /// <summary>
        /// Only these levels wait for the background loop; every other level makes Append flush
        /// immediately.
        /// </summary>
        private static readonly HashSet<LogLevel> allowQueuedEvent = [LogLevel.Trace, LogLevel.Info, LogLevel.Debug];
        private static TimeSpan REMOVE_OLD_FILES_INTERVAL = TimeSpan.FromMinutes(30);
        private readonly object flushLock = new();
        private void Flush()
        {
            try
            {
                // flushLock stops the loop, an exit action and Append-triggered flushes from
                // writing at the same time or racing on currentFileName. The queue lock is held
                // only while copying, so Append does not wait for disk IO.
                lock (flushLock)
                {
                    string[] text;
                    lock (queue)
                    {
                        text = queue.ToArray();
                        queue.Clear();
                    }
                    if (text.Length > 0)
                    {
                        // The batch is already removed from the queue, so if this write fails, the
                        // error is swallowed and those lines are not written.
                        File.AppendAllLines(GetFileName(), text);
                    }
                }
            }
            catch
            {
                //ignore
            }
        }
        LogLevel ILogTarget.MinLevel => config.MinLevel;
        public bool IsDisposed { get; private set; } = false;

        void ILogTarget.Append(LogLevel level, DateTime eventTime, string source, string msg, string? body)
        {
            List<string> lines = [];
            msg = string.IsNullOrEmpty(msg) ? "(no message)" : msg;
            body = string.IsNullOrEmpty(body) ? "(no body)" : body;
            // Each event becomes a header line with the time, ticks, thread id and process id,
            // followed by indented level, source, message and body lines.
            lines.Add(string.Format("{0:u}", eventTime) + " [T=" + eventTime.Ticks + "] ThreadID=" + Thread.CurrentThread.ManagedThreadId + " ProcessId=" + PROCESS_ID);
            lines.Add("   #" + level.ToString().ToUpper() + "#");
            lines.Add("   " + source);
            // The message is kept on one line; in the body, each new line gets 7 spaces of
            // indentation instead, so "a" NewLine "b" is written as "   a" and then "       b".
            lines.Add("   " + msg.Replace(Environment.NewLine, " "));
            lines.Add("   " + body.Replace(Environment.NewLine, Environment.NewLine + "       "));
            lock (queue)
            {
                queue.AddRange(lines);
            }
            if (!allowQueuedEvent.Contains(level))
            {
                Flush();
            }
        }
        void IDisposable.Dispose()
        {
            // Only sets the flag: the background loop stops after its current sleep, and Logger
            // drops this target on its next event.
            IsDisposed = true;
        }
    }
}
