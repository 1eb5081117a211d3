/*
 * Runs versioned migration steps over a file's binary data values and reports what they changed.
 * Registered steps are grouped by file type and sorted by version once, on first use. Migrate
 * passes a private Migrator to each step newer than the stored version, in ascending order. The
 * Migrator holds the current set of values and separate records of updates, additions and
 * removals, which Migrate turns into the result after the last step. When the file metadata names
 * source data, steps can read that data as decompressed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Compression;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;

namespace Seldavio.Data.DeltaFile.Migrations
{
    [Seldavio.Toolbox.IOC.AutoRegister]
    public sealed class ContentDataMigrationManager : IContentDataMigrationManager
    {
        private static readonly ILogger logger = Logger.GetLogger<ContentDataMigrationManager>();

        /// <summary>
        /// Built lazily, so grouping and the duplicate-version check run on the first call to
        /// either interface method, not in the constructor.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<FileTypeId, StepContainer>> stepsByType;

        public ContentDataMigrationManager(
            IReadOnlyList<IContentDataMigrationStep> migrationSteps)
        {
            stepsByType = new(() =>
            {
                var stepsByType = new Dictionary<FileTypeId, StepContainer>(IdComparer<FileTypeId>.Instance);
                foreach (var groups in migrationSteps.GroupBy(x => x.FileType, IdComparer<FileTypeId>.Instance))
                {
                    // Ascending order makes the last step the highest version; for example, steps
                    // 1, 3 and 2 become 1, 2, 3, giving a current version of 3.
                    var stepsInOrder = groups.OrderBy(x => x.Version).EnsureList();

                    var duplicateVersions = stepsInOrder.GroupBy(x => x.Version)
                        .Where(x => x.Count() > 1)
                        .ToArray();

                    // Two steps with the same version for one file type would leave their run
                    // order undefined, so this throws and the lazy value is never built.
                    if (duplicateVersions.Any())
                    {
                        throw new Exception($"There are at least two migration steps with the same version {duplicateVersions.First().Key} (file type {groups.Key})");
                    }

                    stepsByType[groups.Key] = new(
                        CurrentVersion: stepsInOrder.Last().Version,
                        StepsInOrder: stepsInOrder);
                }
                return stepsByType;
            });
        }

        int IContentDataMigrationManager.GetCurrentVersion(FileTypeId fileTypeId)
        {
            if (!stepsByType.Value.TryGetValue(fileTypeId, out var container))
            {
                // A file type with no registered steps reports version 0.
                return 0;
            }
            return container.CurrentVersion;
        }

        OperationResult<ContentDataMigrationResult> IContentDataMigrationManager.Migrate(
            FileTypeId fileTypeId,
            int fromVersion,
            IReadOnlyList<MigrationBinaryDataValue> data,
            FileMeta fileMeta,
            IImmutableDataReaderSource immutableDataReaderSource,
            IAnswerCollection answers)
        {
            // Only steps strictly newer than fromVersion run; for example, with steps 1 to 4 and
            // fromVersion 2, steps 3 and 4 run and the result version is 4.
            var includedMigrations = stepsByType.Value.TryGetValue(fileTypeId, out var container)
                ? container.StepsInOrder.Where(x => x.Version > fromVersion).ToArray()
                : Array.Empty<IContentDataMigrationStep>();
            
            // With nothing to run, the data is reported unchanged at its original version.
            if (includedMigrations.Length == 0)
            {
                return new ContentDataMigrationResult(
                        Updates: EmptyList<MigrationBinaryDataValue>.Value,
                        Added: EmptyList<BinaryDataValue>.Value,
                        Removed: EmptyList<Guid>.Value,
                        Version: fromVersion)
                    .AsSuccess();
            }
            
            IImmutableDataReader? xml34Reader = null;
            var metaItem = fileMeta.CustomMetaData.FirstOrDefault(x => x.Key == "MigrationSourceDataId");
            if (metaItem != null)
            {
                var tryResult = immutableDataReaderSource.TryGetReader(new ImmutableDataId(metaItem.Value));
                // Missing source data is logged, not treated as a failure; the migration continues
                // without a reader, so steps see the file as not coming from version 3.4.
                if (!tryResult.Success)
                {
                    logger.Error($"This appears to be a file migrated from SELDAVIO 3.4, and the metadata contains an id for the data ({metaItem.Value}), but the data cannot be found");
                }
                else
                {
                    xml34Reader = tryResult.Value;
                }
            }
            
            var migrator = new Migrator(answers, data, xml34Reader);
            var version = fromVersion;
            foreach (var migration in includedMigrations)
            {
                var result = migration.Migrate(migrator);
                // The first failing step ends the migration and its failure is returned; changes
                // made by earlier steps are discarded.
                if (!result)
                {
                    return result.As<ContentDataMigrationResult>();
                }

                // Tracks the last step that succeeded, which becomes the reported version.
                version = migration.Version;
            }

            // Values removed by a later step are left out of the updates even if an earlier step
            // changed them.
            var migratedValues = migrator.changes.Where(x => !migrator.removed.Contains(x.Key))
                .Select(x => x.Value)
                .ToArray();
            // A value added and then removed in the same migration appears neither as added nor as
            // removed.
            var addedValues = migrator.added.Where(x => !migrator.removed.Contains(x.Key))
                .Select(x => x.Value.Value)
                .ToArray();
            IReadOnlyList<Guid> deletedValues;
            if (migrator.removed.Count > 0)
            {
                // Only ids present in the incoming data are reported as removed, so removals of
                // values created during this migration are dropped.
                var originalIds = data.Select(x => x.Id).ToHashSet();
                deletedValues = migrator.removed.Where(x => originalIds.Contains(x)).ToArray();
            }
            else
            {
                deletedValues = EmptyList<Guid>.Value;
            }
            
            return new ContentDataMigrationResult(
                    Updates: migratedValues,
                    Added: addedValues,
                    Removed: deletedValues,
                    Version: version)
                .AsSuccess();
        }

        private sealed record StepContainer(
            int CurrentVersion,
            IReadOnlyList<IContentDataMigrationStep> StepsInOrder);

        /// <summary>
        /// Mutable working state for one Migrate call, shared by all of its steps in order.
        /// </summary>
        private sealed class Migrator : IContentDataMigrator
        {
            private IAnswerCollection answers;
            private IImmutableDataReader? xml34Reader;
            /// <summary>
            /// The current view of the data, starting from the input and kept in step with every
            /// add, update and removal.
            /// </summary>
            internal readonly Dictionary<Guid, MigrationBinaryDataValue> dataById;
            /// <summary>
            /// Updates to values from the incoming data, keyed by id; the latest update wins.
            /// </summary>
            internal readonly Dictionary<Guid, MigrationBinaryDataValue> changes;
            /// <summary>
            /// Values created during this migration, holding each one's latest version.
            /// </summary>
            internal readonly Dictionary<Guid, MigrationBinaryDataValue> added;
            internal readonly HashSet<Guid> removed;
            /// <summary>
            /// UTF-8 byte-order mark as it looks after decoding, stripped from the start of the
            /// version 3.4 text.
            /// </summary>
            private static readonly string utf8EncodingPrefix = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());

            public Migrator(
                IAnswerCollection answers,
                IReadOnlyList<MigrationBinaryDataValue> data,
                IImmutableDataReader? xml34Reader)
            {
                this.answers = answers;
                this.xml34Reader = xml34Reader;
                dataById = data.ToDictionary(x => x.Id, x => x);
                changes = new();
                added = new();
                removed = new();
            }
            
            IAnswerCollection IContentDataMigrator.Answers => answers;
            /// <summary>
            /// Returns a snapshot array, so steps can call Add or Remove while iterating it.
            /// </summary>
            IReadOnlyList<MigrationBinaryDataValue> IContentDataMigrator.All
                => dataById.Values.ToArray();

            bool IContentDataMigrator.OriginatesFromVerion34 => xml34Reader != null;

            void IContentDataMigrator.Add(IReadOnlyList<BinaryDataValue> values)
            {
                foreach (var value in values)
                {
                    // Each added value gets a fresh id, which later steps can use to update or
                    // remove it.
                    var container = new MigrationBinaryDataValue(
                        Id: Guid.NewGuid(),
                        Value: value);
                    dataById[container.Id] = container;
                    added[container.Id] = container;
                }
            }

            string IContentDataMigrator.GetVersion34Xml()
            {
                if (xml34Reader != null)
                {
                    // The stored data is compressed; it is decompressed and decoded as UTF-8 on
                    // each call, with nothing cached.
                    var bytes = ZipUtil.Decompress(xml34Reader.ToByteArray());
                    var text = Encoding.UTF8.GetString(bytes);
                    if (text.StartsWith(utf8EncodingPrefix, StringComparison.Ordinal))
                    {
                        return text.Substring(utf8EncodingPrefix.Length);
                    }
                    else
                    {
                        return text;
                    }
                }
                // Returns an empty string when the file has no version 3.4 source data.
                return string.Empty;
            }

            void IContentDataMigrator.Remove(IReadOnlyList<Guid> ids)
            {
                removed.AddRange(ids);
                dataById.Remove(ids);
            }

            void IContentDataMigrator.Update(IReadOnlyList<MigrationBinaryDataValue> values)
            {
                foreach (var value in values)
                {
                    // An update to a value added during this migration replaces the addition, so
                    // it is reported once as added with its final content rather than as an
                    // update.
                    if (added.ContainsKey(value.Id))
                    {
                        added[value.Id] = value;
                    }
                    else
                    {
                        changes[value.Id] = value;
                    }
                    dataById[value.Id] = value;
                }
            }
        }
    }
}
