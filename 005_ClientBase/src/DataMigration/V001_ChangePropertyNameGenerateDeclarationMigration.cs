/*
 * Version 1 migration step for the delta document file type that merges the boolean entries with
 * id paths "GenerateDeclaration2A" and "GenerateDeclaration2B" into entries with the id path
 * "GenerateDeclaration". The merged flag is the OR of the last 2A value and the last 2B value.
 * Renamed 2A entries are kept and 2B entries are removed. If there are no 2A entries, the 2B
 * entries are renamed instead.
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Document.Model.DataMigration
{
    [AutoRegister]
    public sealed class V001_ChangePropertyNameGenerateDeclarationMigration : IContentDataMigrationStep
    {
        private const string OLD_PROPERTY_2A = "GenerateDeclaration2A";
        private const string OLD_PROPERTY_2B = "GenerateDeclaration2B";
        private const string NEW_PROPERTY = "GenerateDeclaration";

        int IContentDataMigrationStep.Version => 1;

        FileTypeId IContentDataMigrationStep.FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        OperationResult IContentDataMigrationStep.Migrate(IContentDataMigrator contentDataMigrator)
        {
            // Exact id path match; the arrays are taken before the migrator is changed by Remove
            // and Update below.
            var generateDeclaration2BData = contentDataMigrator.All.Where(x => x.Value.IdPath == OLD_PROPERTY_2B).ToArray();
            var generateDeclaration2AData = contentDataMigrator.All.Where(x => x.Value.IdPath == OLD_PROPERTY_2A).ToArray();

            // Neither old property exists, so the migrator is left untouched.
            if (generateDeclaration2AData.Length == 0 && generateDeclaration2BData.Length == 0)
            {
                return OperationResult.Success;
            }

            // With no 2B entries this short-circuits to false, so Last is never called on an empty
            // array.
            var generateDeclaration = generateDeclaration2BData.Length != 0 && generateDeclaration2BData.Last().Value.Data.FromBytes<bool>();
            if (generateDeclaration2AData.Length != 0)
            {
                generateDeclaration = generateDeclaration || generateDeclaration2AData.Last().Value.Data.FromBytes<bool>();
                generateDeclaration2AData = generateDeclaration2AData.Select(x => new MigrationBinaryDataValue(x.Id, new BinaryDataValue(NEW_PROPERTY, x.Value.Type, x.Value.Data))).ToArray();
                if (generateDeclaration)
                {
                    // Only the last renamed 2A entry is forced to true, and earlier ones keep
                    // their bytes; e.g. 2A last false with 2B last true gives a last entry of
                    // true.
                    generateDeclaration2AData[generateDeclaration2AData.Length - 1] = new MigrationBinaryDataValue(generateDeclaration2AData.Last().Id,
                        new BinaryDataValue(NEW_PROPERTY, generateDeclaration2AData.Last().Value.Type, BinarySerializer.ToBytes<bool>(true)));
                }
            }
            else
            {
                // Only 2B exists: its entries become the renamed set, and the 2B array is emptied
                // so the Remove call deletes nothing.
                generateDeclaration2AData = generateDeclaration2BData.Select(x => new MigrationBinaryDataValue(x.Id, new BinaryDataValue(NEW_PROPERTY, x.Value.Type, x.Value.Data))).ToArray();
                generateDeclaration2BData = Array.Empty<MigrationBinaryDataValue>();
            }

            contentDataMigrator.Remove(generateDeclaration2BData.Select(x => x.Id).ToList());
            contentDataMigrator.Update(generateDeclaration2AData);
            return OperationResult.Success;
        }
    }
}
