/*
 * Holds the fixed identifiers and defaults for a delta document provider, and builds a
 * DocumentHandle from either a file path or an existing IDocumentFile.
 */
using Seldavio.Data.Contract;
using Seldavio.Data.DeltaFile;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services;
using Seldavio.Toolbox;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Seldavio.Document.Model.FileFormat
{
    public static class DeltaDocumentConstants
    {
        public const string ID = "DeltaDocumentProvider";
        /// <summary>
        /// Lookup keyed by DataId through DataIdComparer.Instance, holding a single entry that maps
        /// "ProviderId" to ID.
        /// </summary>
        internal static readonly IReadOnlyDictionary<DataId, object> FIXED_VALUES
                                                        = new Dictionary<DataId, object>(DataIdComparer.Instance) {
                                                            { DataId.Create("ProviderId"), ID}
                                                        };

        public const AccessTypeEnum DEFAULT_ACCESS_TYPE = AccessTypeEnum.ReadOnly;
        public const bool DEFAULT_ACQUIRE_LOCK = false;
        // ReSharper disable once UnusedMember.Global
        public static readonly FileTypeId FILE_TYPE_ID = new FileTypeId("SELDAVIO", ID);

        public static DocumentHandle GetHandle(string filename)
        {
            FileInfo fileInfo = new FileInfo(filename);

            // The handle name is the file name without its extension: "docs/plan.dat" gives Name
            // "plan.dat" and Extension ".dat", so the name is "plan". With no extension, the whole
            // file name is kept.
            return new DocumentHandle(fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length), new FileSystemDocumentFile(filename));
        }

        // ReSharper disable once UnusedMember.Global
        public static DocumentHandle GetHandle(IDocumentFile documentFile)
        {
            // Unlike the path overload, the name comes from the file object as is, with no
            // extension removed.
            return new DocumentHandle(documentFile.Name, documentFile);
        }

    }
}
