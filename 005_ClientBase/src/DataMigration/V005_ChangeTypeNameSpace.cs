/*
 * Version 5 step that moves every entry whose type name starts with the old read-model namespace
 * into the document model namespace. Id path and data are left as they are.
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System.Collections.Generic;

namespace Seldavio.Document.Model.DataMigration
{
    [AutoRegister]
    public sealed class V005_ChangeTypeNameSpace : IContentDataMigrationStep
    {
        private const string FROM_NAMESPACE = "Seldavio.UI.Wpf.ReadModel.";
        private const string TO_NAMESPACE = "Seldavio.Document.Model.SeldavioDocument.";

        int IContentDataMigrationStep.Version => 5;
        FileTypeId IContentDataMigrationStep.FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
        {
            var updateData = new List<MigrationBinaryDataValue>();
            foreach(var current in contentDataMigrator.All)
            {
                if(current.Value.Type.StartsWith(FROM_NAMESPACE))
                {
                    // Only the prefix is swapped; e.g.
                    // "Seldavio.UI.Wpf.ReadModel.RiskAssessmentMethod" becomes
                    // "Seldavio.Document.Model.SeldavioDocument.RiskAssessmentMethod".
                    updateData.Add(new MigrationBinaryDataValue(current.Id, 
                        new BinaryDataValue(current.Value.IdPath, TO_NAMESPACE + current.Value.Type.Substring(FROM_NAMESPACE.Length), current.Value.Data)));
                }
            }

            // Update is skipped when no type matched.
            if(updateData.Count > 0)
            {
                contentDataMigrator.Update(updateData);
            }

            return OperationResult.Success;
        }
    }
}
