/*
 * Carries the outcome of a content migration: updated values with their ids, newly added values,
 * removed ids, and the version reached.
 */
using System;
using System.Collections.Generic;

namespace Seldavio.Data.DeltaFile.Migrations
{
    public sealed record ContentDataMigrationResult(
        IReadOnlyList<MigrationBinaryDataValue> Updates,
        IReadOnlyList<BinaryDataValue> Added,
        IReadOnlyList<Guid> Removed,
        int Version);
}
