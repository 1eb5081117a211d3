/*
 * Copies an object through the clipboard. It serializes the object with DataContractSerializer
 * into a byte array stored under a caller-chosen format name, and reads it back by deserializing
 * it as T.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Windows;

namespace Seldavio.UI.Wpf.Clipboarding
{
    public static class ObjectClipboardHelper
    {
        public static void SetObject(
            object obj,
            string formatName)
        {
            using var memoryStream = new MemoryStream();

            var serializer = new DataContractSerializer(obj.GetType());
            // The runtime type of obj sets the data contract written here, so GetObject must ask
            // for a T whose contract matches it.
            serializer.WriteObject(memoryStream, obj);

            byte[] data = memoryStream.ToArray();

            Clipboard.SetData(formatName, data);
        }

        public static T? GetObject<T>(string formatName)
        {
            if (Clipboard.ContainsData(formatName))
            {
                using var memoryStream = new MemoryStream((byte[])Clipboard.GetData(formatName));

                var serializer = new DataContractSerializer(typeof(T));

                try
                {
                    // A payload that is not a T, or that the serializer rejects with a
                    // SerializationException, yields default instead of throwing.
                    if (serializer.ReadObject(memoryStream) is T t)
                    {
                        return t;
                    }
                }
                catch (SerializationException)
                {
                    return default;
                }
            }
            return default;
        }
    }
}
