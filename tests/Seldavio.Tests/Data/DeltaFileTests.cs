/*
 * Exercises the delta file layer end to end on one temporary file per test. Each test builds a
 * FileDataTransactionAdapterFactory with its own migration steps, creates or reopens the file
 * through it, writes values through the adapter's DataTransactionAdapter, and checks what a later
 * Open returns as InitialContent. The Create, Open and Content helpers all use the instance's
 * single path, so a test can close an adapter and read the same file back. Content opens and
 * closes at once, which makes it a read of the stored state only. Stack puts the same undo and
 * manual-persistence layers over an adapter as the document reader does, so edits wait for Commit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Data.Impl;
using Seldavio.Data.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Xunit;

namespace Seldavio.Tests.Data
{
    /// <summary>
    /// Item type for the collection container test; Text is the only member the test sets and reads
    /// back.
    /// </summary>
    public interface IMeasureItem
    {
        string Text { get; set; }
    }

    public sealed class DeltaFileTests : IDisposable
    {
        /// <summary>
        /// Passed to every Create and compared with TryGetFileInformation's result; MoveNameToTitle
        /// targets this type too, so its step applies to files made here.
        /// </summary>
        private static readonly FileTypeId TYPE = new("SELDAVIO", "DeltaDocumentProvider");
        private static readonly DataId NAME = DataId.Create("Machine", "Name");
        private static readonly DataId WEIGHT = DataId.Create("Machine", "Weight");
        /// <summary>
        /// Empty answer collection, so Open is given no answer to any question it may raise.
        /// </summary>
        private static readonly IAnswerCollection NO_ANSWERS = new AnswerCollection(EmptyList<Answer>.Value, true);
        /// <summary>
        /// A fresh name for each test instance, so tests never share or inherit a file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n") + ".seldavio");
        private readonly IDocumentFile file;

        /// <summary>
        /// Only the file object is made here; the file on disk appears with the first Create.
        /// </summary>
        public DeltaFileTests() => file = new FileSystemDocumentFile(path);

        // As DocumentReaderBase does: the types of stored values that are not in mscorlib
        static DeltaFileTests() => TypeResolver.Register(new[] { typeof(ImmutableDataId) });

        /// <summary>
        /// File.Delete does not throw when the file was never written, so tests that fail early
        /// still clean up.
        /// </summary>
        public void Dispose() => File.Delete(path);

        /// <summary>
        /// Returns empty metadata for every id, so the undo layer records changes with no extra
        /// data.
        /// </summary>
        private sealed class NoMeta : IDataMetaResolverManager
        {
            public IDataDeltaMetadata ResolveDelta(DataId dataid, object previous, object next) => DataDeltaMetadata.Empty;
            public IDataMetadata ResolveMeta(DataId dataid) => DataMetadata.Empty;
        }

        /// <summary>
        /// Step at version 1 that renames the id suffix Name to Title; the migration test expects
        /// Machine\Name to come back as Machine\Title.
        /// </summary>
        private sealed class MoveNameToTitle : ChangeDataIdSuffixMigrationStepBase
        {
            public override int Version => 1;
            public override FileTypeId FileType => TYPE;
            protected override IReadOnlyList<DeltaPair> GetTransformations() => new[] { new DeltaPair("Name", "Title") };
        }

        /// <summary>
        /// Each call builds a new factory and migration manager; the steps passed in decide which
        /// content versions it can migrate, and none means the file is taken as it is.
        /// </summary>
        private static IFileDataTransctionAdapterFactory Factory(params IContentDataMigrationStep[] steps)
            => new FileDataTransactionAdapterFactory(new C<IContentDataMigrationManager>(new ContentDataMigrationManager(steps)));

        /// <summary>
        /// Creates the file read-write with no meta items; GetOrThrow turns a failed result into an
        /// exception. Any values go in as one Append, that is one transaction. The caller must
        /// close the returned adapter.
        /// </summary>
        private IFileAdapter Create(IFileDataTransctionAdapterFactory factory, params DataValue[] values)
        {
            var adapter = factory.Create(file, TYPE, EmptyList<FileMetaItem>.Value, AccessTypeEnum.ReadWrite).GetOrThrow();
            if (values.Length > 0)
                adapter.DataTransactionAdapter.Append(values);
            return adapter;
        }

        /// <summary>
        /// MigrateNeither by default, so the stored ids are read as written, without any migration
        /// step applied.
        /// </summary>
        private IFileAdapter Open(IFileDataTransctionAdapterFactory factory, ContentMigrationMode mode = ContentMigrationMode.MigrateNeither)
            => factory.Open(file, AccessTypeEnum.ReadWrite, mode, NO_ANSWERS).GetOrThrow();

        /// <summary>
        /// Closes before returning InitialContent; the tests rely on that list staying readable
        /// after Close.
        /// </summary>
        private IReadOnlyList<DataValue> Content(IFileDataTransctionAdapterFactory factory, ContentMigrationMode mode = ContentMigrationMode.MigrateNeither)
        {
            var adapter = Open(factory, mode);
            adapter.Close();
            return adapter.InitialContent;
        }

        /// <summary>The stack that DocumentReaderBase.CreateDocContainer builds for manual persistence.</summary>
        private static DataSourceWithUndo Stack(IFileAdapter adapter)
        {
            // Keyed with DataIdComparer so ids match by that comparer; a duplicate id in
            // InitialContent would make ToDictionary throw.
            var initial = adapter.InitialContent.ToDictionary(x => x.Id, x => x, DataIdComparer.Instance);
            // From the inside out: a dictionary seeded with the stored values that writes through
            // the transaction adapter, a layer that holds changes until Commit, and the undo stack
            // on top.
            return new DataSourceWithUndo(new ManualPersistenceDataValueSource(new DictionaryDataSource(initial, adapter.DataTransactionAdapter)), new NoMeta());
        }

        /// <summary>
        /// Two edits committed together become one transaction of two changes; an edit made after
        /// Commit and never committed must not reach the file.
        /// </summary>
        [Fact]
        public void CommittedValuesAreInTheFileAfterReopeningAndUncommittedOnesAreNot()
        {
            var factory = Factory();
            var adapter = Create(factory);
            IQueueableDataValueSource source = Stack(adapter);
            source.SetUntyped(NAME, typeof(string), "Press");
            source.SetUntyped(WEIGHT, typeof(int), 1200);
            Assert.Equal(2, source.PendingChangesCount);
            source.Commit();
            Assert.True(adapter.DataTransactionAdapter.Flush());
            // Left pending when Close runs, so the reopened file still reads Press.
            source.SetUntyped(NAME, typeof(string), "Not saved");
            adapter.Close();

            var reopened = Open(factory);
            IDataValueMapper values = Stack(reopened);
            Assert.Equal("Press", values.Get<string>(NAME));
            Assert.Equal(1200, values.Get<int>(WEIGHT));
            // The single transaction holds both committed changes, NAME and WEIGHT.
            Assert.Equal(2, reopened.GetLast(10).Single().Changes.Count);
            // The file's header reports the type given to Create and the DdDocSchemaVersion3
            // content version.
            var info = factory.TryGetFileInformation(file).Value;
            Assert.Equal(TYPE, info.FileType);
            Assert.Equal(FileContentVersionEnum.DdDocSchemaVersion3, info.ContentVersion);
            reopened.Close();
        }

        /// <summary>
        /// The content stores only the id derived from the bytes; the bytes themselves go to the
        /// ImmutableDataProvider, and reading back needs the type registration in the static
        /// constructor.
        /// </summary>
        [Fact]
        public void ImmutableDataIsStoredByHashAndReadBack()
        {
            var factory = Factory();
            var image = new byte[] { 137, 80, 78, 71, 1, 2, 3 };
            var id = ImmutableDataId.GetId(image);
            var adapter = Create(factory);
            adapter.ImmutableDataProvider.Add(id, new ByteArrayImmutableDataReader(image));
            adapter.DataTransactionAdapter.Append(new[] { new DataValue(DataId.Create("Image"), typeof(ImmutableDataId), id) });
            adapter.Close();

            var reopened = Open(factory);
            var stored = (ImmutableDataId)reopened.InitialContent.Single().Value;
            Assert.Equal(image, reopened.ImmutableDataProvider.TryGetReader(stored).Value.ToByteArray());
            // After Remove the id no longer resolves, so TryGetReader fails.
            reopened.ImmutableDataProvider.Remove(stored);
            Assert.False(reopened.ImmutableDataProvider.TryGetReader(stored).Success);
            reopened.Close();
        }

        /// <summary>
        /// The undo and redo loops accept any number of steps, so the checks hold whether the two
        /// name edits share one step or not.
        /// </summary>
        [Fact]
        public void UndoOfTwoEditsRestoresTheOriginalAndRedoTheLastValue()
        {
            var factory = Factory();
            Create(factory, new DataValue(NAME, typeof(string), "Original")).Close();
            var adapter = Open(factory);
            var undo = Stack(adapter);
            IQueueableDataValueSource source = undo;
            source.SetUntyped(WEIGHT, typeof(int), 1); // the first edit is slow (JIT), so the two edits below come within one undo step
            // Ends the step that holds the WEIGHT edit, so the name edits open a new one.
            undo.CloseCurrent();
            source.SetUntyped(NAME, typeof(string), "Middle");
            source.SetUntyped(NAME, typeof(string), "Last");

            // At least one step must exist; the loop below undoes the rest, down to the value read
            // from the file.
            Assert.True(undo.Undo(out _));
            while (undo.Undo(out _)) { } // one step when the two edits come within 80 ms, two on a busy machine
            Assert.Equal("Original", source.Get<string>(NAME));
            Assert.True(undo.Redo(out _));
            while (undo.Redo(out _)) { }
            Assert.Equal("Last", source.Get<string>(NAME));
            // Commit writes only the redone final state, which Content then reads back from the
            // file.
            source.Commit();
            adapter.Close();
            // Matched by path because the stored ids are fresh objects read from the file.
            Assert.Equal("Last", Content(factory).Single(x => x.Id.GetPath() == NAME.GetPath()).Value);
        }

        /// <summary>
        /// Items live in the mapper inside args, not in the container: a second container built
        /// from the same args sees the same items after Remove and none after Clear.
        /// </summary>
        [Fact]
        public void CollectionItemsAreAddedAndRemovedThroughTheirHeaders()
        {
            var data = new CeCollectionContainer<IMeasureItem>.InMemoryMapperForNewCollectionItems(null);
            // The same args, and so the same data, are reused for the containers built further
            // down.
            var args = new CeCollectionContainerConstructorArguments(DataId.Create("Measures"), new SameThread(), data, false, null, new Dictionary<DataId, object>(DataIdComparer.Instance));
            var measures = new CeCollectionContainer<IMeasureItem>(args);
            var guard = measures.New();
            guard.Text = "Guard";
            measures.Add(guard);
            var sign = measures.New();
            sign.Text = "Sign";
            measures.Add(sign);
            Assert.Equal(new[] { "Guard", "Sign" }, measures.Select(x => x.Text));

            Assert.True(measures.Remove(guard));
            Assert.Equal(new[] { "Sign" }, measures.Select(x => x.Text));
            Assert.Equal(new[] { "Sign" }, new CeCollectionContainer<IMeasureItem>(args).Select(x => x.Text));

            // Clear runs with a handler attached to CollectionChanged.
            measures.CollectionChanged += (s, e) => { };
            measures.Clear();
            Assert.Empty(new CeCollectionContainer<IMeasureItem>(args));
        }

        /// <summary>
        /// The file is written by a factory with no steps, then read by one that knows
        /// MoveNameToTitle. The order of the checks matters: MigrateInMemory changes only what is
        /// read, so a MigrateNeither read still finds Name; MigrateFile rewrites the file, after
        /// which even MigrateNeither finds Title.
        /// </summary>
        [Fact]
        public void AnOlderContentVersionIsMigratedInMemoryOrInTheFile()
        {
            Create(Factory(), new DataValue(NAME, typeof(string), "Press")).Close();
            var factory = Factory(new MoveNameToTitle());
            // Opens and closes the file on each call; Single requires exactly one stored value.
            string StoredPath(ContentMigrationMode mode) => Content(factory, mode).Single().Id.GetPath();

            Assert.Equal(@"Machine\Title", StoredPath(ContentMigrationMode.MigrateInMemory));
            Assert.Equal(@"Machine\Name", StoredPath(ContentMigrationMode.MigrateNeither));
            Assert.Equal(@"Machine\Title", StoredPath(ContentMigrationMode.MigrateFile));
            Assert.Equal(@"Machine\Title", StoredPath(ContentMigrationMode.MigrateNeither));
        }

        /// <summary>
        /// The second Append is a transaction whose change records Previous as Press; exporting at
        /// the index just before it gives the file as it stood after the first one.
        /// </summary>
        [Fact]
        public void HistoryExportsTheStateAfterAnEarlierTransaction()
        {
            var factory = Factory();
            var adapter = Create(factory, new DataValue(NAME, typeof(string), "Press"));
            adapter.DataTransactionAdapter.Append(new[] { new DataValue(NAME, typeof(string), "Drill") });
            var last = adapter.GetLast(1).Single();
            Assert.Equal("Press", last.Changes.Single().Previous);
            var exported = adapter.ExportPointInTimeState(last.Index - 1);
            adapter.Close();

            // The exported bytes are a whole delta file on their own: written over the test file,
            // they read back as Press.
            File.WriteAllBytes(path, exported);
            Assert.Equal("Press", Content(factory).Single().Value);
        }

        /// <summary>
        /// An XML document is not a delta file: both the information query and Open return failed
        /// results instead of throwing.
        /// </summary>
        [Fact]
        public void AFileThatIsNotADeltaFileIsNotOpened()
        {
            File.WriteAllText(path, "<seldavioDocument formatVersion=\"3.4\"></seldavioDocument>");
            var factory = Factory();
            Assert.False(factory.TryGetFileInformation(file).Success);
            Assert.False(factory.Open(file, AccessTypeEnum.ReadOnly, ContentMigrationMode.MigrateNeither, NO_ANSWERS));
        }

        /// <summary>
        /// Nine bytes appended after the closed file must not stop the next Open. The test expects
        /// them dropped and the next Append written in their place, so the reread holds exactly the
        /// two values: NAME from the first transaction and WEIGHT from the new one.
        /// </summary>
        [Fact]
        public void ABlockCutShortByACrashIsDroppedAndOverwritten()
        {
            var factory = Factory();
            Create(factory, new DataValue(NAME, typeof(string), "Press")).Close();
            // FileMode.Append positions the stream at the end of the existing content.
            using (var stream = new FileStream(path, FileMode.Append))
                stream.Write(new byte[] { 4, 0, 0, 0, 100, 0, 0, 0, 1 }, 0, 9);

            var adapter = Open(factory);
            adapter.DataTransactionAdapter.Append(new[] { new DataValue(WEIGHT, typeof(int), 1200) });
            adapter.Close();
            Assert.Equal(2, Content(factory).Count);
        }
    }
}
