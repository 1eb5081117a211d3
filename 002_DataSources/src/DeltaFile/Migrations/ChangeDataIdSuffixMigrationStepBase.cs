using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Data.DeltaFile.Migrations;

/// <summary>
/// A migration that just changes the suffix of the ID path of certain data pieces, without changing anything else.
/// This is useful when moving data to a new/different location.
/// </summary>
/// <remarks>
/// It doesn't touch the meta table.
/// </remarks>
public abstract class ChangeDataIdSuffixMigrationStepBase : IContentDataMigrationStep
{
    /// <inheritdoc/>
    public abstract int Version { get; }

    /// <inheritdoc/>
    public abstract FileTypeId FileType { get; }


    /// <summary>
    /// Gets a list of path transformations to do.
    /// </summary>
    protected abstract IReadOnlyList<DeltaPair> GetTransformations();

    /// <inheritdoc/>
    OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
    {
        var changes = new List<MigrationBinaryDataValue>();
        var deltaPairs = GetTransformations();

        foreach (var item in contentDataMigrator.All)
        {
            var idPath = item.Value.IdPath;
            // Every pair is tested against the original path, so transformations do not chain.
            foreach (var deltaPair in deltaPairs)
            {
                // A match needs the whole path to equal the suffix, or a backslash right before
                // it, so a suffix never matches inside a longer segment name.
                if (idPath == deltaPair.OldDataIdSuffix || idPath.EndsWith(@"\" + deltaPair.OldDataIdSuffix))
                {
                    // Only the matched tail is replaced: "A\B\Old" with "Old" becoming "New" gives
                    // "A\B\New".
                    var newIdPath = idPath.Substring(0, idPath.Length - deltaPair.OldDataIdSuffix.Length) + deltaPair.NewDataIdSuffix;
                    // The item keeps its Id, type and data, so only its IdPath changes.
                    changes.Add(new MigrationBinaryDataValue(item.Id, new BinaryDataValue(newIdPath, item.Value.Type, item.Value.Data)));
                }
            }
        }

        // The update is skipped when nothing matched, and the step still succeeds.
        if (changes.Count > 0)
            contentDataMigrator.Update(changes);

        return OperationResult.Success;
    }


    /// <summary>
    /// Describes an ID transformation.
    /// </summary>
    /// <param name="OldDataIdSuffix">Gets the ID path suffix to match.</param>
    /// <param name="NewDataIdSuffix">Gets the new ID path suffix to transform the matched entry to.</param>
    protected record DeltaPair(string OldDataIdSuffix, string NewDataIdSuffix);
}
