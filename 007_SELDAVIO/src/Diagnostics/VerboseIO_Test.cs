/*
 * Puts concurrent load on an open document: writer threads set random string properties of the
 * editor document, and reader threads time GetPreviewDetails calls for the editor handle. Start
 * launches the threads, and each one loops until Dispose sets the shared flag. Every loop waits
 * its interval before each action, and exceptions from an action are logged without stopping the
 * loop. Read timings collect in a shared bag whose average is logged after about every hundred
 * samples.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Diagnostics
{
    public sealed class VerboseIO_Test : IDisposable
    {
        private static readonly ILogger logger = Logger.GetLogger<VerboseIO_Test>();
        private static readonly Random rnd = new Random();
        /// <summary>
        /// Readable and writable string properties of ISeldavioDocument, including inherited ones,
        /// computed once for all instances. The selected risk item types JSON is left out because
        /// writing a GUID there would not be a valid selection list.
        /// </summary>
        private static readonly IReadOnlyList<PropertyInfo> stringProperties;

        private readonly IEditorContent editorContent;
        private readonly IDocumentService documentService;
        private Boolean isDisposed;
        /// <summary>
        /// Shared by all reader threads and replaced with a new bag after each average is logged.
        /// </summary>
        private ConcurrentBag<TimeSpan> getPreviewTimes;

        static VerboseIO_Test()
        {
            HashSet<String> propertyBlacklist = new[] { "SelectedRiskItemTypeIdsJson" }.ToHashSet();
            stringProperties = ReflectionUtil.GetPropertiesWithInheritance(typeof(ISeldavioDocument))
                .Where(x => x.PropertyType == typeof(String) && x.CanWrite && x.CanRead && !propertyBlacklist.Contains(x.Name))
                .ToArray();
        }

        public VerboseIO_Test(IEditorContent editorContent, IDocumentService documentService)
        {
            this.editorContent = editorContent;
            this.documentService = documentService;
            this.getPreviewTimes = new ConcurrentBag<TimeSpan>();
        }

        /// <summary>
        /// Threads are started and not kept, so the only way to stop them is Dispose.
        /// </summary>
        public void Start(TimeSpan writeInterval, Int32 writeThreadCount, TimeSpan readInterval, Int32 readThreadCount)
        {
            for (Int32 i = 0; i < writeThreadCount; i++)
            {
                new Thread(() => DoUntilDisposed(WriteRandomProperty, writeInterval)).Start();
            }
            for (Int32 i = 0; i < readThreadCount; i++)
            {
                new Thread(() => DoUntilDisposed(ReadPreviewState, readInterval)).Start();
            }
        }

        private void WriteRandomProperty()
        {
            try
            {
                // Format "N" gives 32 hex digits without hyphens, so each write stores a new
                // value.
                stringProperties[rnd.Next(stringProperties.Count)].SetValue(editorContent.Document, Guid.NewGuid().ToString("N"));
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        private void DoUntilDisposed(Action action, TimeSpan interval)
        {
            while (!isDisposed)
            {
                // The thread sleeps before acting, so the first action comes one interval after
                // Start. The flag is checked again after the sleep so that no action starts once
                // Dispose has been seen.
                Thread.Sleep(interval);
                if (!isDisposed)
                {
                    action();
                }
            }
        }

        private void ReadPreviewState()
        {
            try
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                documentService.GetPreviewDetails(editorContent.Handle);
                stopwatch.Stop();
                getPreviewTimes.Add(stopwatch.Elapsed);
                // The check uses >= because several reader threads can add samples before one of
                // them resets the bag.
                if (getPreviewTimes.Count >= 100)
                {
                    logger.Debug("Avg get preview time: " + getPreviewTimes.Average(x => x.TotalMilliseconds).ToString() + " ms");
                    getPreviewTimes = new ConcurrentBag<TimeSpan>();
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        public void Dispose()
        {
            // Dispose does not wait for the threads; each one exits after its current sleep or
            // action finishes.
            isDisposed = true;
        }
    }
}
