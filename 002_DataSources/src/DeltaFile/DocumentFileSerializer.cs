/*
 * Serializes a FileSystemDocumentFile as the UTF-8 bytes of its full file name and rebuilds one
 * from those bytes, so only the path round-trips; any other value makes GetBytes throw.
 */
namespace Seldavio.Data.DeltaFile
{
    using System;
    using System.Text;

    using Seldavio.Toolbox.Serialization;

    public sealed class DocumentFileSerializer : BinarySerializer.ITypeSerializer
    {
        byte[] BinarySerializer.ITypeSerializer.GetBytes(object value)
        {
            if (value is FileSystemDocumentFile document)
                return Encoding.UTF8.GetBytes(document.FullFileName);

            throw new Exception("Not sure if we need to handle this case...");
        }

        object BinarySerializer.ITypeSerializer.GetInstance(byte[] data)
        {
            return new FileSystemDocumentFile(Encoding.UTF8.GetString(data));
        }
    }
}
