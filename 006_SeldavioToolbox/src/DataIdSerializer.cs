/*
 * Converts DataId to and from bytes for the binary serializer. A DataId is written as the UTF-8
 * bytes of its joined path, and anything else as a single marker byte that reads back as null.
 */
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Serialization;
using System.IO;
using System.Text;
using System.Text.Json.Serialization;

namespace Seldavio.Toolbox
{
    public sealed class DataIdSerializer : BinarySerializer.ITypeSerializer
    {
        #region Constants
        const byte NULL = 254;
        #endregion

        #region BinarySerializer.ITypeSerializer
        byte[] BinarySerializer.ITypeSerializer.GetBytes(object value)
        {
            if(value is DataId dataId)
            {
                return Encoding.UTF8.GetBytes(dataId.GetPath());
            }
            return new byte[] { NULL };
        }

        object BinarySerializer.ITypeSerializer.GetInstance(byte[] data)
        {
            // Only a one-byte array holding the marker yields null. Any other data, an empty array
            // included, is decoded as a path.
            if(data.Length == 1 && data[0] == NULL) { return null; }
            return DataId.Create(Encoding.UTF8.GetString(data));
        }
        #endregion
    }
}
