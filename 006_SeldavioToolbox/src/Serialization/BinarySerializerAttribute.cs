/*
 * Declares three attributes that carry serializer metadata: one marks a constructor and holds no
 * data, one ties an interface to an implementation type, and one names a serializer type for a
 * class or interface.
 */
using System;

namespace Seldavio.Toolbox.Serialization
{
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class BinarySerializerConstructorAttribute : Attribute
    {
        public BinarySerializerConstructorAttribute() { }
    }
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class BinarySerializerImplementationAttribute : Attribute
    {
        /// <summary>
        /// The type is stored as given, with no checks; a null argument leaves ImplementationType
        /// null.
        /// </summary>
        public BinarySerializerImplementationAttribute(Type implementationType)
        {
            ImplementationType = implementationType;
        }
        public Type ImplementationType { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class BinarySerializerAttribute : Attribute
    {
        public BinarySerializerAttribute(Type serializerType)
        {
            SerializerType = serializerType;
        }
        public Type SerializerType { get; }
    }
}
