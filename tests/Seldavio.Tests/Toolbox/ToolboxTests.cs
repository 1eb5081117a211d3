/*
 * These xUnit tests check the toolbox's serializers, observable collection, persistent queue,
 * Excel, logging, deferred work, background services and operation results by the values they
 * return. Each test builds its own objects. Anything written to disk goes under a fresh folder
 * from TempFolder, so tests running side by side never share files. Tests that wait on other
 * threads use events or task waits with a time limit, so a hang fails the test instead of stalling
 * the run. Logger is static, so its target is attached and then detached in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Excel;
using Seldavio.Toolbox.FileSystem;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Xunit;

namespace Seldavio.Tests.Toolbox
{
    public sealed record Sample(string Name, int Count, DateTime When);

    public sealed class Weighed
    {
        public Weighed(string name, int weight) => Name = name;
        public string Name { get; }
    }

    public class ToolboxTests
    {
        /// <summary>
        /// Each call gives a new folder under the temp path, named by a GUID in "n" format (32 hex
        /// digits, no hyphens), and creates it so callers can write straight in; the folder is not
        /// deleted afterwards.
        /// </summary>
        internal static string TempFolder()
        {
            var path = Path.Combine(Path.GetTempPath(), "seldavio-tests", Guid.NewGuid().ToString("n"));
            Directory.CreateDirectory(path);
            return path;
        }

        [Fact]
        public void BinarySerializerRoundTrip()
        {
            // The array holds a null element, a null string, a negative count and
            // DateTime.MinValue, so the round trip covers these edge values; record equality
            // compares each element field by field.
            var value = new[] { new Sample("Lyft", 2, new DateTime(2023, 1, 2)), null, new Sample(null, -1, DateTime.MinValue) };
            var back = BinarySerializer.FromBytes<Sample[]>(BinarySerializer.ToBytes(value));
            Assert.Equal(value, back);
            // The declared interface type is given explicitly on both sides, so the bytes are
            // written and read as IReadOnlyList<string> rather than as the array's runtime type.
            Assert.Equal(new[] { "a", "b" }, BinarySerializer.FromBytes<IReadOnlyList<string>>(BinarySerializer.ToBytes<IReadOnlyList<string>>(new[] { "a", "b" })));
            Assert.Equal(new HashSet<string> { "a", "b" }, BinarySerializer.FromBytes<HashSet<string>>(BinarySerializer.ToBytes(new HashSet<string> { "a", "b" })));
            // A constructor parameter with no property to write it from is refused when written, not when the bytes are read back
            Assert.ThrowsAny<Exception>(() => BinarySerializer.ToBytes(new Weighed("Lyft", 2)));
        }

        /// <summary>
        /// A minimal subclass that lets the base collection be driven through a dispatcher chosen
        /// by the test.
        /// </summary>
        private sealed class Names : ObservableCollectionBase<string>
        {
            public Names(IDispatcher dispatcher) : base(dispatcher, null) { }
            public override string New() => string.Empty;
        }

        /// <summary>Waits for the work on another thread, as the UI thread's dispatcher does for a worker.</summary>
        private sealed class OtherThread : IDispatcher
        {
            /// <summary>
            /// The action runs on a new thread and Join blocks the caller until it ends, so the
            /// change happens off the calling thread while the caller still waits for it.
            /// </summary>
            public void Invoke(Action action) { var ui = new Thread(() => action()); ui.Start(); ui.Join(); }
        }

        [Fact]
        public void ObservableCollectionChangedFromAWorkerCanBeReadByItsHandlers()
        {
            var names = new Names(new OtherThread());
            var counts = new List<int>();
            // Count is read inside each handler, so the recorded numbers show what a handler sees
            // at the moment of that change.
            names.CollectionChanged += (s, e) => counts.Add(names.Count);
            // Task.Run makes the changes from a pool thread, not from the test thread.
            var worker = System.Threading.Tasks.Task.Run(() => { names.Add("a"); names.Add("b"); names.RemoveAt(0); });
            Assert.True(worker.Wait(TimeSpan.FromSeconds(30)));
            // Add, Add, RemoveAt give counts 1, 2 and then 1, so each handler saw the collection
            // just after its own change.
            Assert.Equal(new[] { 1, 2, 1 }, counts);
            Assert.Equal("b", names[0]);
        }

        [Fact]
        public void JsonRoundTripAndIndent()
        {
            var sample = new Sample("Maskin", 3, new DateTime(2024, 5, 1));
            var json = sample.ToJson(JsonIndent.Indent);
            // Environment.NewLine is "\r\n" on Windows and "\n" elsewhere, so the indented form is
            // checked for the platform's own line break.
            Assert.Contains(Environment.NewLine, json);
            Assert.Equal(sample, json.FromJson<Sample>());
            // Without the indent option the output is expected to contain no line feed at all.
            Assert.DoesNotContain("\n", sample.ToJson());
        }

        [Fact]
        public void PersistentQueueSurvivesReopen()
        {
            var file = Path.Combine(TempFolder(), "queue");
            var queue = new PersistentQueue<string>(file);
            ((IQueue<string>)queue).Enqueue("first");
            ((IQueue<string>)queue).Enqueue("second");
            // The queue is first in, first out: "first" comes out before "second".
            Assert.Equal("first", ((IQueue<string>)queue).Dequeue());
            ((IDisposable)queue).Dispose();

            // Opening the same file again after Dispose must give back only "second", so the
            // earlier Dequeue was written to the file.
            var reopened = new PersistentQueue<string>(file);
            Assert.Equal(new[] { "second" }, ((IQueue<string>)reopened).DequeueAll());

            // An item dequeued through its peek stays dequeued when the emptied queue takes a new one
            ((IQueue<string>)reopened).Enqueue("third");
            Assert.True(((IQueue<string>)reopened).TryPeek(out var peeked));
            peeked.Dequeue();
            ((IQueue<string>)reopened).Enqueue("fourth");
            // The second Dequeue on the same peek runs after "fourth" was added, and "fourth"
            // still remains, so a used peek does not remove a newer item.
            peeked.Dequeue();
            Assert.Equal(new[] { "fourth" }, ((IQueue<string>)reopened).DequeueAll());
            ((IDisposable)reopened).Dispose();
        }

        [Fact]
        public void ExcelWriteThenLoad()
        {
            var file = Path.Combine(TempFolder(), "sheet.xlsx");
            var sheet = new SimpleExcelSheet(
                new[] { new SimpleExcelColumn(20), new SimpleExcelColumn(30) },
                new[] { new SimpleExcelRow(new[] { new SimpleExcelCell("Risk", false), new SimpleExcelCell("Åtgärd", true) }) });
            ExcelUtil.WriteDocument(file, sheet);
            var loaded = ExcelUtil.LoadDocument(file);
            // Only the cell texts are compared; the non-ASCII text checks that such characters
            // survive the write and load.
            Assert.Equal(new[] { "Risk", "Åtgärd" }, loaded.Rows[0].Cells.Select(x => x.Text));
        }

        [Fact]
        public void FileLoggerWritesErrorsAndSkipsLevelsBelowItsMinimum()
        {
            var folder = TempFolder();
            // The "TEST" name is the prefix matched by "TEST_*.log" below.
            var target = new FileLogTarget("TEST", folder, LogLevel.Info, 100000, 5);
            Logger.Attach(target);
            try
            {
                Logger.GetLogger("LoggerTest").Error("felet syns");
                Logger.GetLogger("LoggerTest").Debug("syns inte");
            }
            finally
            {
                // Detaching in finally keeps the static logger from writing to this target after
                // the test, even when logging throws.
                Logger.Detach(target);
            }
            // All matching files are read together, because the target may spread its output over
            // more than one file.
            var text = string.Concat(Directory.GetFiles(folder, "TEST_*.log").Select(File.ReadAllText));
            Assert.Contains("felet syns", text);
            Assert.DoesNotContain("syns inte", text);
        }

        [Fact]
        public void DeferredRunsWorkAndReportsValueOrError()
        {
            var done = new ManualResetEventSlim();
            int result = 0;
            // The callback is added after the constructor has started the work, and the event lets
            // the test wait for the result (6 * 7 = 42).
            new Deferred<int>(() => 6 * 7).AddCallback(x => { result = x; done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal(42, result);

            var failed = new ManualResetEventSlim();
            Exception error = null;
            new Deferred<int>(() => throw new InvalidOperationException("nej")).AddErrback(ex => { error = ex; failed.Set(); });
            Assert.True(failed.Wait(TimeSpan.FromSeconds(60)));
            // GetBaseException returns the innermost exception, so the check passes whether or not
            // the error arrives wrapped.
            Assert.Equal("nej", error.GetBaseException().Message);

            var completed = new Deferred<int>();
            var calls = new List<string>();
            // This callback adds a second callback while callbacks are running; the Count check
            // adds it only on the first call.
            completed.AddCallback(x => { calls.Add("first"); if (calls.Count == 1) completed.AddCallback(y => calls.Add("second")); });
            completed.Complete(1);
            // No wait follows Complete, so both callbacks, including the one added during the run,
            // are expected to have run before Complete returns.
            Assert.Equal(new[] { "first", "second" }, calls);
        }

        private sealed class CountingService : IBackgroundService
        {
            public int Inits, Runs;
            public bool FailInit;
            public readonly ManualResetEventSlim Ran = new();
            public WorkThreadHandling ThreadHandling => WorkThreadHandling.DedicatedThread;
            public TimeSpan Interval => TimeSpan.FromMilliseconds(10);
            public void InitBackgroundService() { Inits++; if (FailInit) throw new InvalidOperationException("inget nät"); }
            /// <summary>
            /// Ran is set from the second run on, so waiting for it proves the service ran more
            /// than once.
            /// </summary>
            public void ExecuteBackgroundService() { if (++Runs >= 2) Ran.Set(); }
        }

        [Fact]
        public void BackgroundServicesAreInitialisedOnceAndRunRepeatedlyAtStartEvenWhenInitFails()
        {
            var service = new CountingService();
            // This service throws from its init, yet the test expects it to be run repeatedly
            // anyway and to be initialised exactly once.
            var failing = new CountingService { FailInit = true };
            IStartup manager = new BackgroundServiceManager(new[] { service, failing }, new C<IWorkManager>(new WorkManager()), null);
            manager.Start();
            // With && the failing service is waited for only after the first one has run twice.
            Assert.True(service.Ran.Wait(TimeSpan.FromSeconds(60)) && failing.Ran.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal(1, service.Inits);
            Assert.Equal(1, failing.Inits);
        }

        [Fact]
        public void OperationResultCarriesValueOrFailure()
        {
            OperationResult<int> ok = 5.AsSuccess();
            // Passing the result to Assert.True relies on its conversion to bool, which is true
            // for a success.
            Assert.True(ok);
            Assert.Equal(5, ok.GetOrThrow());
            // The cast to the non-generic base and back through As<int> must keep the value 5.
            Assert.Equal(5, ((OperationResult)ok).As<int>().Value);

            var fail = "Gick inte¤".ToTranslatable().AsFail<int>();
            Assert.False(fail);
            // A failed result gives back the supplied default, here -1.
            Assert.Equal(-1, fail.GetValueOrDefault(-1));
            Assert.Equal("Gick inte", fail.Message.ToString());
            // Assert.Throws needs exactly Exception, not a derived type.
            Assert.Throws<Exception>(() => fail.GetOrThrow());
        }
    }
}
