/*
 * Version 6 step that removes every entry whose type name starts with the Toolbox observable
 * collection prefix or the generic List prefix.
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Generic;

namespace Seldavio.Document.Model.DataMigration
{
    [AutoRegister]
    public sealed class V006_RemoveUnusedCollectionData : IContentDataMigrationStep
    {
        /// <summary>
        /// Prefix matching covers any generic arguments that follow the type name.
        /// </summary>
        private static readonly string[] TYPE_PREFIX_TO_REMOVE = new[]
        {
            "Seldavio.Toolbox.IObservableCollection",
            "System.Collections.Generic.List"
        };

        int IContentDataMigrationStep.Version => 6;
        FileTypeId IContentDataMigrationStep.FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
        {
            var removeIdList = new List<Guid>();
            foreach(var current in contentDataMigrator.All)
            {
                // The two prefixes cannot both match one type name, so each id is added at most
                // once.
                foreach(var prefix in TYPE_PREFIX_TO_REMOVE)
                {
                    if(current.Value.Type.StartsWith(prefix))
                    {
                        removeIdList.Add(current.Id);
                    }
                }
            }

            // Remove is skipped when nothing matched.
            if(removeIdList.Count > 0)
            {
                contentDataMigrator.Remove(removeIdList);
            }

            return OperationResult.Success;
        }
    }
}
