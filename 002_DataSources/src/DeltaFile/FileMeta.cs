using System;
using System.Collections.Generic;

namespace Seldavio.Data.DeltaFile
{
    /// <summary>
    /// Strongly typed meta information about a file.
    /// </summary>
    /// <remarks>
    /// This meta information is stored as part of the data file itself, in a separate "meta" table
    /// (and not as regular data within the content data of the file).
    /// </remarks>
    /// <param name="CreatedAtUtc">Gets the timestamp when the file was created.</param>
    /// <param name="CreatedByAssembly">Gets the name of the assembly that has created the file.</param>
    /// <param name="CreatedByAssemblyVersion">Gets the SemVer version of the assembly that has created the file.</param>
    /// <param name="CustomMetaData">Gets a list of custom meta information.</param>
    public sealed record FileMeta(DateTime CreatedAtUtc, string CreatedByAssembly, string CreatedByAssemblyVersion, IReadOnlyList<FileMetaItem> CustomMetaData);
}
