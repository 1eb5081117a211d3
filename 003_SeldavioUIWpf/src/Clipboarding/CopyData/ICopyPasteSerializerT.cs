using Seldavio.Data.Contract;

namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    /// <summary>
    /// Represents a serializer for copy-paste operations.
    /// </summary>
    /// <typeparam name="T">The type of the object to serialize.</typeparam>
    public interface ICopyPasteSerializer<in T> : ICopyPasteSerializer
        where T : class
    {
        /// <summary>
        /// Serializes the instance into a byte array.
        /// </summary>
        /// <param name="immutableDataManager">The immutable data manager.</param>
        /// <param name="instance">The instance to serialize.</param>
        /// <returns>The serialized byte array.</returns>
        byte[] Serialize(IImmutableDataManager immutableDataManager, T instance);

        /// <summary>
        /// Populates the instance from a byte array.
        /// </summary>
        /// <param name="immutableDataManager">The immutable data manager.</param>
        /// <param name="instance">The instance to populate.</param>
        /// <param name="data">The byte array containing the serialized data.</param>
        void Populate(IImmutableDataManager immutableDataManager, T instance, byte[] data);
    }
}
