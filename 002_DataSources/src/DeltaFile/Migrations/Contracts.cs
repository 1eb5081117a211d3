using System;
using System.Collections.Generic;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;

namespace Seldavio.Data.DeltaFile.Migrations;

/// <summary>One step that brings the content of files of one type to its version.</summary>
public interface IContentDataMigrationStep
{
    /// <summary>
    /// The steps for one file type must have distinct versions; the highest one is the current
    /// version.
    /// </summary>
    int Version { get; }

    FileTypeId FileType { get; }

    /// <summary>
    /// A failed result stops the migration, and none of its changes are used.
    /// </summary>
    OperationResult Migrate(IContentDataMigrator contentDataMigrator);
}

/// <summary>The content of a file as a migration step sees and changes it.</summary>
public interface IContentDataMigrator
{
    IAnswerCollection Answers { get; }

    /// <summary>
    /// A copy of the current values, which includes earlier additions and leaves out removals.
    /// </summary>
    IReadOnlyList<MigrationBinaryDataValue> All { get; }

    bool OriginatesFromVerion34 { get; }

    string GetVersion34Xml();

    void Add(IReadOnlyList<BinaryDataValue> values);

    void Update(IReadOnlyList<MigrationBinaryDataValue> values);

    void Remove(IReadOnlyList<Guid> ids);
}

public interface IContentDataMigrationManager
{
    int GetCurrentVersion(FileTypeId fileTypeId);

    OperationResult<ContentDataMigrationResult> Migrate(
        FileTypeId fileTypeId,
        int fromVersion,
        IReadOnlyList<MigrationBinaryDataValue> data,
        FileMeta fileMeta,
        IImmutableDataReaderSource immutableDataReaderSource,
        IAnswerCollection answers);
}
