/*
 * Version 2 step for the delta document file type that renames data ids through its base class,
 * mapping "CommentMeasure" to "OriginalMeasure" and "DecidedMeasure" to "MeasureText".
 */
using Seldavio.Data.DeltaFile;
using Seldavio.Data.DeltaFile.Migrations;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox.IOC;
using System.Collections.Generic;

namespace Seldavio.Document.Model.DataMigration
{
    [AutoRegister]
    public sealed class V002_ChangePropertyNameMeasureProposedAndDecided : ChangeDataIdSuffixMigrationStepBase
    {
        private const string OLD_COMMENT_MEASURE = "CommentMeasure";
        private const string NEW_ORIGINAL_MEASURE = "OriginalMeasure";
        private const string OLD_DECIDED_MEASURE = "DecidedMeasure";
        private const string NEW_MEASURE_TEXT = "MeasureText";

        public override int Version => 2;
        public override FileTypeId FileType => DeltaDocumentConstants.FILE_TYPE_ID;

        /// <summary>
        /// Each pair gives an old name and its replacement; the base class applies these pairs to
        /// the stored ids.
        /// </summary>
        protected override IReadOnlyList<DeltaPair> GetTransformations()
        {
            return new[]
            {
                new DeltaPair(OLD_COMMENT_MEASURE, NEW_ORIGINAL_MEASURE),
                new DeltaPair(OLD_DECIDED_MEASURE, NEW_MEASURE_TEXT)
            };
        }
    }
}
