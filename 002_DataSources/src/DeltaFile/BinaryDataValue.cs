/*
 * Turns a DataValue into a storable record of id path, full type name and serialized bytes, and
 * back again; reading back resolves the type by its name and throws if it cannot be resolved.
 */
namespace Seldavio.Data.DeltaFile
{
    using System;

    using Seldavio.Toolbox;
    using Seldavio.Toolbox.Objects;
    using Seldavio.Toolbox.Serialization;

    public sealed record BinaryDataValue(string IdPath, string Type, byte[] Data)
    {
        public static BinaryDataValue FromDataValue(DataValue dataValue)
        {
            return new BinaryDataValue(dataValue.Id.GetPath(), dataValue.Type.FullName, BinarySerializer.ToBytes(dataValue.Type, dataValue.Value));
        }


        public static DataValue ToDataValue(BinaryDataValue binaryValue)
        {
            var type = TypeResolver.ResolveOrThrow(binaryValue.Type);
            return new DataValue(DataId.Create(binaryValue.IdPath), type, BinarySerializer.FromBytes(type, binaryValue.Data));
        }


        /// <summary>
        /// Deserializes again on each access.
        /// </summary>
        public DataValue DataValue => ToDataValue(this);
    }
}
