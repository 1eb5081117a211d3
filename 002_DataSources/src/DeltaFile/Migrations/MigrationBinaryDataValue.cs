/*
 * Pairs a binary data value with the Guid that identifies it during migration.
 */
using System;

namespace Seldavio.Data.DeltaFile.Migrations
{
    public sealed record MigrationBinaryDataValue(
        Guid Id,
        BinaryDataValue Value);
}
