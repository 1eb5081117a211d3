namespace Seldavio.Data.DeltaFile
{
    /// <summary>
    /// Metadata about a file.
    /// </summary>
    /// <remarks>
    /// Only such information is stored in this metadata object that should NOT change during file migrations.
    /// Everything else is metadata is only for informational purposes and does not have to be exactly correct.
    /// </remarks>
    /// <param name="FileType">Gets the file type that is stored in this file.</param>
    /// <param name="ContentVersion">Gets the file content version number that is stored in this file.</param>
    public sealed record FileInformation(FileTypeId FileType, FileContentVersionEnum ContentVersion);
}
