/*
 * Creates and opens delta files on document files and returns a FileAdapter that serves content,
 * history, change appends and immutable data from one DeltaFileContainer. Open reads the file,
 * then brings its content up to the current version through the migration manager before taking
 * the initial content from the container rows, so callers see migrated values. When Open fails at
 * a step, it returns a failed result with a translatable message and disposes what it opened. The
 * adapter writes each appended change set as one transaction and reports the outcome to registered
 * status callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile.Container;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;

namespace Seldavio.Data.DeltaFile;

/// <summary>Creates and opens delta files (<see cref="DeltaFileContainer"/>) and migrates their content.</summary>
[AutoRegister]
public sealed class FileDataTransactionAdapterFactory : IFileDataTransctionAdapterFactory
{
    private static readonly ILogger logger = Logger.GetLogger<FileDataTransactionAdapterFactory>();
    private readonly IC<IContentDataMigrationManager> migrationManager;

    public FileDataTransactionAdapterFactory(IC<IContentDataMigrationManager> migrationManager)
    {
        this.migrationManager = migrationManager;
    }

    /// <summary>
    /// A missing file fails without being opened; otherwise only the header and first block are
    /// read, and the stream is closed when the method returns.
    /// </summary>
    ITryResult<FileInformation> IFileDataTransctionAdapterFactory.TryGetFileInformation(IDocumentFile file)
    {
        if (!file.Exists)
            return TryResult<FileInformation>.Fail;

        using var stream = file.GetStream(AccessTypeEnum.ReadOnly, FileMode.Open, FileShare.ReadWrite);
        return DeltaFileContainer.TryReadInformation(stream);
    }

    OperationResult<IFileAdapter> IFileDataTransctionAdapterFactory.Create(IDocumentFile file, FileTypeId fileType, IReadOnlyList<FileMetaItem> fileMetaItems, AccessTypeEnum accessType)
    {
        // The creator name and version stored in the meta come from the entry assembly, or from
        // this assembly when there is no entry assembly.
        var creator = (Assembly.GetEntryAssembly() ?? typeof(FileDataTransactionAdapterFactory).Assembly).GetName();
        var meta = new FileMeta(DateTime.UtcNow, creator.Name, creator.Version.ToString(), fileMetaItems);
        try
        {
            // The content version written is the current one for the file type, so Migrate finds
            // nothing to do when this file is opened later.
            var stream = file.GetStream(accessType, FileMode.Create, FileShare.Read);
            var container = DeltaFileContainer.Create(stream, fileType, meta, migrationManager.Instance.GetCurrentVersion(fileType));
            // A new file starts with no initial content.
            return new FileAdapter(container, EmptyValues).AsSuccess<IFileAdapter>();
        }
        catch (IOException e)
        {
            logger.Error(e);
            return OperationResultExtensions.AsFail<IFileAdapter>("Filen [ARG0] kunde inte skapas ([ARG1])¤".ToTranslatable(file.FullFileName, e.Message));
        }
    }

    OperationResult<IFileAdapter> IFileDataTransctionAdapterFactory.Open(IDocumentFile file, AccessTypeEnum accessType, ContentMigrationMode migrationMode, IAnswerCollection answers)
    {
        // Only ReadWrite opens the container for writing; ReadOnly and Export both open it
        // read-only.
        var writable = accessType == AccessTypeEnum.ReadWrite;
        IStream stream;
        try
        {
            // Others may read a file that is edited, and a file that is read may be edited by others
            stream = file.GetStream(accessType, FileMode.Open, writable ? FileShare.Read : FileShare.ReadWrite);
        }
        catch (IOException e)
        {
            return OperationResultExtensions.AsFail<IFileAdapter>("Filen [ARG0] kunde inte öppnas ([ARG1])¤".ToTranslatable(file.FullFileName, e.Message));
        }

        try
        {
            // An exception while reading or migrating is logged, the stream is disposed and a
            // failed result is returned by the catch below.
            var opened = DeltaFileContainer.Open(stream, writable);
            if (!opened)
            {
                stream.Dispose();
                return opened.As<IFileAdapter>();
            }

            var container = opened.Value;
            var migrated = Migrate(container, writable, migrationMode, answers);
            if (!migrated)
            {
                container.Dispose();
                return migrated.As<IFileAdapter>();
            }

            // Initial content is read after migration, so it holds the migrated rows.
            return new FileAdapter(container, container.Rows.Select(x => x.Value.DataValue).ToArray()).AsSuccess<IFileAdapter>();
        }
        catch (Exception e)
        {
            logger.Error(e);
            stream.Dispose();
            return OperationResultExtensions.AsFail<IFileAdapter>("Filen [ARG0] kunde inte läsas ([ARG1])¤".ToTranslatable(file.FullFileName, e.Message));
        }
    }

    /// <summary>
    /// Does nothing with MigrateNeither, or when the stored content version is already at or above
    /// the current one. Otherwise the manager migrates the rows, and the result is written to the
    /// file only for a writable file in MigrateFile or MigrateAndTouch mode; in any other case it
    /// stays in memory. Example: a read-only file opened with MigrateFile is migrated in memory
    /// only.
    /// </summary>
    private OperationResult Migrate(DeltaFileContainer container, bool writable, ContentMigrationMode migrationMode, IAnswerCollection answers)
    {
        var manager = migrationManager.Instance;
        if (migrationMode is ContentMigrationMode.MigrateNeither
            || container.ContentVersion >= manager.GetCurrentVersion(container.FileType))
            return OperationResult.Success;

        // The container is passed along as well, so the migration can read immutable data by id
        // from the file.
        var result = manager.Migrate(container.FileType, container.ContentVersion, container.Rows, container.Meta, container, answers);
        if (!result)
            return result;

        container.ApplyMigration(result.Value, writable && migrationMode is ContentMigrationMode.MigrateFile or ContentMigrationMode.MigrateAndTouch);
        return OperationResult.Success;
    }

    private static readonly IReadOnlyList<DataValue> EmptyValues = Array.Empty<DataValue>();

    /// <summary>An opened delta file: its content, its history and where its changes and immutable data go.</summary>
    private sealed class FileAdapter : IFileAdapter, IDataTransactionAdapter, IImmutableDataProvider
    {
        private readonly DeltaFileContainer container;
        private readonly List<IDataTransactionAdapterStatusCallback> statusCallbacks = new();

        public FileAdapter(DeltaFileContainer container, IReadOnlyList<DataValue> initialContent)
        {
            this.container = container;
            InitialContent = initialContent;
        }

        public IReadOnlyList<DataValue> InitialContent { get; }

        public IDataTransactionAdapter DataTransactionAdapter => this;

        public IImmutableDataProvider ImmutableDataProvider => this;

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Callbacks are copied under the lock so they are called without holding it. On an
        /// IOException each callback gets ProblemSavingFile as not recoverable, and PersistedData
        /// is skipped. On success the ids of the values, with duplicates merged by DataIdComparer,
        /// are reported as persisted; the transaction is stamped with the current user name and UTC
        /// time.
        /// </summary>
        public void Append(IReadOnlyList<DataValue> values)
        {
            IDataTransactionAdapterStatusCallback[] callbacks;
            lock (statusCallbacks) callbacks = statusCallbacks.ToArray();
            try
            {
                container.AppendTransaction(Environment.UserName, DateTime.UtcNow, values.Select(BinaryDataValue.FromDataValue).ToArray());
            }
            catch (IOException e)
            {
                logger.Error(e);
                foreach (var callback in callbacks)
                    callback.AdapeterStatusChanged(new AdapterStatusInformation(DataTransactionAdapterStatus.ProblemSavingFile, e.Message.DontTranslate(), false));
                return;
            }

            var ids = new HashSet<DataId>(values.Select(x => x.Id), DataIdComparer.Instance);
            foreach (var callback in callbacks)
                callback.PersistedData(ids);
        }

        /// <summary>
        /// Only an IOException becomes a failed result; other exceptions pass to the caller.
        /// </summary>
        public OperationResult Flush()
        {
            try
            {
                container.Flush();
                return OperationResult.Success;
            }
            catch (IOException e)
            {
                return OperationResult.GetFail(e.Message.DontTranslate());
            }
        }

        public void RegisterStatusCallback(IDataTransactionAdapterStatusCallback callback)
        {
            lock (statusCallbacks) statusCallbacks.Add(callback);
        }

        public void RegisterDataCallback(IDataTransactionAdapterDataCallback callback)
        {
            // A file opened for writing is not shared for writing, so no transactions come from elsewhere.
        }

        /// <summary>
        /// The source is read in full and appended as one block; success is returned once the
        /// append has not thrown.
        /// </summary>
        OperationResult<ZenonEmpty> IImmutableDataProvider.Add(ImmutableDataId id, IImmutableDataReader source)
        {
            container.AddImmutable(id, source.ToByteArray());
            return ZenonEmpty.Empty.AsSuccess();
        }

        OperationResult<ZenonEmpty> IImmutableDataProvider.Remove(ImmutableDataId id)
        {
            container.RemoveImmutable(id);
            return ZenonEmpty.Empty.AsSuccess();
        }

        ITryResult<IImmutableDataReader> IImmutableDataProvider.TryGetReader(ImmutableDataId id) => container.TryGetReader(id);

        IReadOnlyList<IDataTransaction> IDocumentHistory.GetLast(int count) => container.GetLast(count);

        byte[] IDocumentHistory.ExportPointInTimeState(int index) => container.ExportState(index);

        public void Close() => Dispose();

        /// <summary>
        /// The flag makes repeated calls, including Close, dispose the container only once.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            container.Dispose();
        }
    }
}
