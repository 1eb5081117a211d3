/*
 * Version 4 step that finds entries whose id path ends with AfterAssessment\Method, whose type is
 * the read-model RiskAssessmentMethod and whose value is not Default, and rewrites only their data
 * to Default. The id path and type are kept.
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using System.Linq;

namespace Seldavio.Document.Model.DataMigration
{
    /// <summary>
    /// Changes the risk assessment method after measures to the default method in all documents.
    /// </summary>
    [AutoRegister]
    public sealed class V004_ForceRiskAssessmentAfterToDefaultMethod : IContentDataMigrationStep
    {
        /// <summary>
        /// Mirrors the stored numeric values, so the declaration order fixes 0 to 3 and must not
        /// change.
        /// </summary>
        private enum MigrationRiskAssessmentMethod
        {
            Default, // 0
            PLr, // 1
            Category, // 2
            SIL, // 3
        }

        int IContentDataMigrationStep.Version => 4;
        FileTypeId IContentDataMigrationStep.FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
        {
            // The type name is matched in its old namespace, which V005_ChangeTypeNameSpace later
            // rewrites.
            var afterMethodData = contentDataMigrator.All.Where(x => x.Value.IdPath.EndsWith(@"AfterAssessment\Method") &&
                    x.Value.Type == "Seldavio.UI.Wpf.ReadModel.RiskAssessmentMethod" && (MigrationRiskAssessmentMethod)x.Value.Data.FromBytes<MigrationRiskAssessmentMethod>() != MigrationRiskAssessmentMethod.Default)
                .ToArray();

            if (afterMethodData.Length != 0)
            {
                // One serialized Default value is shared by all updated entries.
                var defaultMethodValue = MigrationRiskAssessmentMethod.Default.ToBytes();
                var updateData = afterMethodData.Select(x => new MigrationBinaryDataValue(x.Id, new BinaryDataValue(x.Value.IdPath, x.Value.Type, defaultMethodValue))).ToArray();
                contentDataMigrator.Update(updateData);
            }

            return OperationResult.Success;
        }
    }
}
