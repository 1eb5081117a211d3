/*
 * Describes a document file by its name, directory, existence and length. It opens the file as a
 * stream for read-only, read-write or export access, with a chosen file mode and sharing. It also
 * reports the file's status, checking whether the file exists within a given timeout.
 */
using System;
using System.IO;
using Seldavio.Data.DeltaFile;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Data.Contract;

public enum AccessTypeEnum
{
    ReadOnly,
    ReadWrite,
    Export,
}

/// <summary>A document file: a file on disk or a file held in memory.</summary>
[BinarySerializerImplementation(typeof(FileSystemDocumentFile))]
public interface IDocumentFile
{
    string FullFileName { get; }

    string Name { get; }

    string DirectoryName { get; }

    bool Exists { get; }

    long Length { get; }

    bool IsRealFile { get; }

    IStream GetStream(AccessTypeEnum accessType, FileMode fileMode, FileShare fileShare);

    AdapterStatusInformation GetStatus(TimeSpan checkFileExistTimeout);
}
