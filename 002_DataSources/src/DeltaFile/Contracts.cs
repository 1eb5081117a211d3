using System;
using System.Collections.Generic;
using System.IO;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;

namespace Seldavio.Data.DeltaFile;

/// <summary>The stream of a document file.</summary>
public interface IStream : IDisposable
{
    /// <summary>
    /// Setting Position and calling Seek both move the same read and write point; Length is the
    /// current size of the stored data.
    /// </summary>
    long Position { get; set; }

    long Length { get; }

    int Read(byte[] array, int offset, int count);

    int ReadByte();

    void Write(byte[] array, int offset, int count);

    long Seek(long offset, SeekOrigin origin);

    void SetLength(long value);

    void CopyTo(Stream destination);

    void Flush();

    void Close();
}

/// <summary>The version of the layout of a delta file (not of its content, see <see cref="Migrations.IContentDataMigrationManager"/>).</summary>
public enum FileContentVersionEnum
{
    /// <summary>
    /// Zero is the default value, so a version that was never set reads as NoVersionInformation.
    /// </summary>
    NoVersionInformation = 0,
    DdDocSchemaVersion2 = 2,
    DdDocSchemaVersion3 = 3,
}

/// <summary>What to do when the content of an opened file is older than the migration steps.</summary>
public enum ContentMigrationMode
{
    /// <summary>Neither content nor immutable data is migrated: the file is read as stored.</summary>
    MigrateNeither,

    /// <summary>The file is left as it is (a file opened for reading): the content is migrated in memory.</summary>
    MigrateImmutableData,

    /// <summary>The content is migrated in memory; the file is not changed.</summary>
    MigrateInMemory,

    /// <summary>The content is migrated and the migration is written to the file (when opened for writing).</summary>
    MigrateFile,

    /// <summary>As <see cref="MigrateFile"/>; used for a file just made from a template.</summary>
    MigrateAndTouch,
}

/// <summary>The immutable data (images etc.) stored in a file.</summary>
public interface IImmutableDataProvider
{
    OperationResult<ZenonEmpty> Add(ImmutableDataId id, IImmutableDataReader source);

    OperationResult<ZenonEmpty> Remove(ImmutableDataId id);

    ITryResult<IImmutableDataReader> TryGetReader(ImmutableDataId id);
}

/// <summary>An opened document file.</summary>
public interface IFileAdapter : IDocumentHistory
{
    /// <summary>
    /// Holds the values read when the file was opened, after any migration. It is empty for a file
    /// that was just created.
    /// </summary>
    IReadOnlyList<DataValue> InitialContent { get; }

    IDataTransactionAdapter DataTransactionAdapter { get; }

    IImmutableDataProvider ImmutableDataProvider { get; }

    void Close();
}

/// <summary>
/// Opens and creates document files. On open, the content is migrated according to the requested
/// ContentMigrationMode.
/// </summary>
public interface IFileDataTransctionAdapterFactory
{
    ITryResult<FileInformation> TryGetFileInformation(IDocumentFile file);

    OperationResult<IFileAdapter> Create(IDocumentFile file, FileTypeId fileType, IReadOnlyList<FileMetaItem> fileMetaItems, AccessTypeEnum accessType);

    /// <summary>
    /// The answers are passed on to the migration steps; migrationMode decides whether a migration
    /// is also written back to the file.
    /// </summary>
    OperationResult<IFileAdapter> Open(IDocumentFile file, AccessTypeEnum accessType, ContentMigrationMode migrationMode, IAnswerCollection answers);
}
