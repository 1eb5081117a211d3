using Seldavio.Data.Contract;
using System;

namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    /// <summary>
    /// Represents a manager that handles serialization and deserialization of copy-paste data.
    /// </summary>
    public interface ICopyPasteSerializerManager
    {
        /// <summary>
        /// Serializes an instance of a specific type into a byte array.
        /// </summary>
        /// <param name="immutableDataManager">The immutable data manager.</param>
        /// <param name="type">The type of the instance to serialize.</param>
        /// <param name="value">The instance to serialize.</param>
        /// <returns>The serialized byte array.</returns>
        byte[] Serialize(IImmutableDataManager immutableDataManager, Type type, object value);

        /// <summary>
        /// Populates an instance of a specific type from a byte array.
        /// </summary>
        /// <param name="immutableDataManager">The immutable data manager.</param>
        /// <param name="type">The type of the instance to populate.</param>
        /// <param name="instance">The instance to populate.</param>
        /// <param name="data">The byte array containing the serialized data.</param>
        void Populate(IImmutableDataManager immutableDataManager, Type type, object instance, byte[] data);
    }
}
