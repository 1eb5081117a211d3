/*
 * Turns values into byte arrays and back by looking up, or building on first use, a per-type
 * serializer cached in one shared dictionary. Simple types use fixed converter pairs registered by
 * the static constructor, and enums reuse the int converter. Generic enumerables and
 * one-dimensional arrays become length-prefixed lists of element payloads. Any other type is
 * written as the readable properties matching its chosen constructor's parameters and rebuilt by
 * invoking that constructor. Merge and Split define the shared container layout, and most
 * serializers are wrapped so null travels as a fixed 8-byte marker.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Toolbox.Serialization;

/// <summary>
/// Represents Serializer for simple data types
/// </summary>
public static class BinarySerializer
{
    #region Variables
    /// <summary>
    /// Cache from type to serializer, seeded by the static constructor and extended by
    /// ResolveTypeSerializer; it is also the lock object, so lookup and insertion happen as one
    /// step.
    /// </summary>
    private static readonly Dictionary<Type, ITypeSerializer> SERIALIZABLE = [];
    /// <summary>
    /// The 8 bytes of this value stand for null in wrapped serializers, so a non-null payload of
    /// exactly these 8 bytes is also read back as null.
    /// </summary>
    private const ulong NULL_PATTERN = 16040234570104587884UL;
    private static readonly byte[] NULL_BYTES = BitConverter.GetBytes(NULL_PATTERN);
    /// <summary>
    /// Kept in its own field so EnumSerializer can call the int converter directly, without going
    /// through the cache or the null wrapper.
    /// </summary>
    private static readonly FuncSerializer<int> INTSERIALIZER = new(i => BitConverter.GetBytes(i), d => BitConverter.ToInt32(d, 0));
    /// <summary>
    /// Width of every count and length prefix written by Merge and read by Split.
    /// </summary>
    private static readonly int SIZE_OF_INT = 4;

    /// <summary>
    /// Exposes each built-in converter's target type so the static constructor can use it as the
    /// cache key.
    /// </summary>
    private interface IFirstClassSerializer : ITypeSerializer
    {
        Type FirstClassType { get; }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// The byte[] entry is not null-wrapped, so a null byte array serializes to an empty array
    /// instead of the null marker.
    /// </summary>
    static BinarySerializer()
    {
        // TimeSpan and DateTime keep only Ticks, so a restored DateTime comes back with Kind
        // Unspecified. A null string is caught by the wrapper, while empty input bytes decode to
        // an empty string.
        foreach (IFirstClassSerializer serializer in new IFirstClassSerializer[]
        {
            INTSERIALIZER,
            new FuncSerializer<string>(v=>Encoding.UTF8.GetBytes(v ?? string.Empty), d=>d.IsNullOrEmpty() ? string.Empty : Encoding.UTF8.GetString(d)),
            new FuncSerializer<Guid>(v=>v.ToByteArray(), d=>new Guid(d)),
            new FuncSerializer<float>(v=>BitConverter.GetBytes(v), d=>BitConverter.ToSingle(d, 0)),
            new FuncSerializer<bool>(v=>BitConverter.GetBytes(v), d=>BitConverter.ToBoolean(d, 0)),
            new FuncSerializer<double>(v=>BitConverter.GetBytes(v), d=>BitConverter.ToDouble(d, 0)),
            new FuncSerializer<long>(v=>BitConverter.GetBytes(v), d=>BitConverter.ToInt64(d, 0)),
            new FuncSerializer<TimeSpan>(v=>BitConverter.GetBytes(v.Ticks), d=>new TimeSpan(BitConverter.ToInt64(d, 0))),
            new FuncSerializer<DateTime>(v=>BitConverter.GetBytes(v.Ticks), d=>new DateTime(BitConverter.ToInt64(d, 0))),
        })
            SERIALIZABLE.Add(serializer.FirstClassType, new NullHandlerWrapper(serializer));
        SERIALIZABLE.Add(typeof(byte[]), new ByteArraySerializer());
    }
    #endregion

    #region Methods
    /// <summary>
    /// Converts a value to bytes
    /// </summary>
    /// <typeparam name="T">The type of the value</typeparam>
    /// <param name="value">The value</param>
    /// <returns>The bytes</returns>
    public static byte[] ToBytes<T>(this T value) => ToBytes(typeof(T), value);
    /// <summary>
    /// Converts into bytes
    /// </summary>
    /// <param name="type">Type of value</param>
    /// <param name="value">Value</param>
    /// <returns>Resulting bytes</returns>
    public static byte[] ToBytes(Type type, object? value) => ResolveTypeSerializer(type).GetBytes(value);
    /// <summary>
    /// Creates an instance from byte representation
    /// </summary>
    /// <typeparam name="T">Type</typeparam>
    /// <param name="data">Data</param>
    /// <returns>Resulting instance</returns>
    public static T FromBytes<T>(this byte[] data) => (T)FromBytes(typeof(T), data);
    /// <summary>
    /// Creates an instance from byte representation
    /// </summary>
    /// <param name="type">Type</param>
    /// <param name="data">Data</param>
    /// <returns>Resulting instance</returns>
    public static object? FromBytes(Type type, byte[] data) => ResolveTypeSerializer(type).GetInstance(data);
    /// <summary>
    /// Order of checks: cache, BinarySerializerAttribute, enum, IEnumerable with one type argument,
    /// array, then constructor-based with interfaces redirected to an implementation type. Each
    /// result is cached. Nested serializers call back into this method while the lock is held,
    /// which works because Monitor locks are re-entrant on the same thread.
    /// </summary>
    private static ITypeSerializer ResolveTypeSerializer(Type type)
    {
        lock (SERIALIZABLE)
        {
            if (!SERIALIZABLE.TryGetValue(type, out ITypeSerializer? serializer))
            {
                Type implementationType = type;
                // A custom serializer is cached as created, with no null wrapper around it.
                BinarySerializerAttribute? customSerializer = type.GetCustomAttribute<BinarySerializerAttribute>();
                if (customSerializer != null)
                {
                    serializer = (ITypeSerializer)customSerializer.SerializerType.Create();
                    SERIALIZABLE[type] = serializer;
                    return serializer;
                }
                // Enum serializers are also cached without the null wrapper.
                if (type.IsEnum)
                {
                    serializer = (ITypeSerializer)typeof(EnumSerializer<>)
                        .MakeGenericType(type)
                        .Create();
                    SERIALIZABLE[type] = serializer;
                    return serializer;
                }
                // Tested before IsArray, but an array type such as int[] has no generic arguments
                // of its own and falls through to the array branch, while List<int> has one and
                // stops here.
                if (typeof(IEnumerable).IsAssignableFrom(type) && type.GetGenericArguments().Length == 1)
                {
                    Type innerType = type.GetGenericArguments()[0];
                    ITypeSerializer enumerableSerializer = (ITypeSerializer)typeof(EnumerableSerializer<>)
                        .MakeGenericType(innerType)
                        .GetConstructor(Type.EmptyTypes)!
                        .Invoke(Array.Empty<object>())!;
                    // Example: for IEnumerable<int> or IList<int>, an int[] is assignable
                    // (interfaces also count as abstract), so the element list is returned
                    // directly. For List<int> neither holds, so CollectionConverter rebuilds a
                    // List<int> from that list.
                    serializer = new NullHandlerWrapper(type.IsAbstract || type.IsAssignableFrom(innerType.MakeArrayType())
                        ? enumerableSerializer
                        : new CollectionConverter(type, enumerableSerializer));
                    SERIALIZABLE[type] = serializer;
                    return serializer;
                }
                if (type.IsArray)
                {
                    // Rejects multi-dimensional arrays such as int[,].
                    if (type.GetArrayRank() != 1)
                        throw new Exception("Can only seralize single dimension arrays");
                    Type innerType = type.GetElementType()!;
                    serializer = new NullHandlerWrapper((ITypeSerializer)typeof(ArraySerializer<>)
                        .MakeGenericType(innerType)
                        .Create());
                    SERIALIZABLE[type] = serializer;
                    return serializer;
                }
                if (type.IsInterface)
                {
                    // For an interface, the constructor comes from the implementation type named
                    // by the attribute, but the properties are still read from the interface.
                    BinarySerializerImplementationAttribute? fi = type.GetCustomAttribute<BinarySerializerImplementationAttribute>();
                    if (fi == null)
                        throw new Exception("Type is interface, and no BinarySerializerImplementationAttribute is set");
                    implementationType = fi.ImplementationType;
                }

                ConstructorInfo[] constructorInfos = implementationType.GetConstructors();
                // Names compare ignoring case, so a constructor parameter named id pairs with a
                // property named Id.
                Dictionary<string, PropertyInfo> props = type.GetProperties().Where(x => x.CanRead).ToDictionary(x => x.Name, x => x, StringComparer.OrdinalIgnoreCase);
                if (constructorInfos.Length == 0)
                    throw new Exception("No public constructor on " + type.FullName);
                ConstructorInfo constructor;
                if (constructorInfos.Length == 1)
                    constructor = constructorInfos[0];
                else
                {
                    // With several public constructors, exactly one must carry
                    // BinarySerializerConstructorAttribute, else resolution throws.
                    ConstructorInfo[] tagged = constructorInfos.Where(x => x.GetCustomAttribute<BinarySerializerConstructorAttribute>() != null).ToArray();
                    if (tagged.Length != 1)
                        throw new Exception($"The type {implementationType.FullName} has more than one constructor but none (or several) tagged with the BinarySerializerConstructorAttribute attribute");
                    constructor = tagged[0];
                }
                // Parameter order fixes the field order in the payload. Every parameter needs a
                // readable property with the same name and exactly the same type, otherwise an
                // exception is thrown.
                PropertyInfo[] usedProperties = constructor.GetParameters().Select(x => props.TryGetValue(x.Name!, out PropertyInfo? info) && info.PropertyType == x.ParameterType
                    ? info
                    : throw new Exception($"The constructor parameter {x.Name} of {implementationType.FullName} has no property of the same name and type to be serialized from")).ToArray();

                serializer = new NullHandlerWrapper(new ConstructorSerializer(constructor, usedProperties));
                SERIALIZABLE[type] = serializer;
            }
            return serializer;
        }
    }
    /// <summary>
    /// Combines arrays
    /// </summary>
    /// <param name="arr">Arrays to merge</param>
    /// <returns>The arrays as one array</returns>
    public static byte[] Merge(this IReadOnlyList<byte[]> arr) => Merge(arr, arr.Count, arr.Sum(x => x.Length));
    /// <summary>
    /// Layout: a count, then for each item its length and bytes. Example: items of 3 and 0 bytes
    /// give 4 + 2*4 + 3 = 15 bytes. The count and total passed in must describe arr exactly, since
    /// they size the output.
    /// </summary>
    private static byte[] Merge(IEnumerable<byte[]> arr, int count, int totalByteCount)
    {
        byte[] output = new byte[SIZE_OF_INT + (count * SIZE_OF_INT) + totalByteCount];
        // BitConverter writes in machine byte order, so the prefixes read back correctly only on
        // machines with the same endianness.
        Buffer.BlockCopy(BitConverter.GetBytes(count), 0, output, 0, SIZE_OF_INT);
        int outputIndex = SIZE_OF_INT;
        foreach (byte[] item in arr)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(item.Length), 0, output, outputIndex, SIZE_OF_INT);
            outputIndex += SIZE_OF_INT;
            Buffer.BlockCopy(item, 0, output, outputIndex, item.Length);
            outputIndex += item.Length;
        }
        return output;
    }
    /// <summary>
    /// Splits the bytes
    /// </summary>
    /// <param name="data">The data to split</param>
    /// <returns>Split result</returns>
    public static IReadOnlyList<byte[]> Split(this byte[] data)
    {
        // Reads items in order exactly as Merge laid them out. Data shorter than its prefixes
        // claim makes BitConverter or BlockCopy throw.
        int count = BitConverter.ToInt32(data, 0);
        List<byte[]> result = new(count);
        int offset = SIZE_OF_INT;
        while (result.Count < count)
        {
            int byteCount = BitConverter.ToInt32(data, offset);
            byte[] item = new byte[byteCount];
            offset += SIZE_OF_INT;
            Buffer.BlockCopy(data, offset, item, 0, byteCount);
            offset += item.Length;
            result.Add(item);
        }
        return result;
    }
    #endregion

    #region Nested type: ITypeSerializer
    /// <summary>
    /// Each implementation's GetInstance must accept the bytes its own GetBytes produced.
    /// </summary>
    public interface ITypeSerializer
    {
        byte[] GetBytes(object? value);
        object? GetInstance(byte[] data);
    }
    #endregion

    #region Nested type: NullHandlerWrapper
    /// <summary>
    /// Intercepts null before the inner serializer sees it, so inner serializers can assume a
    /// non-null value on write and non-marker data on read.
    /// </summary>
    private sealed class NullHandlerWrapper : ITypeSerializer
    {
        #region Variables
        private ITypeSerializer inner;
        #endregion

        #region Constructor
        public NullHandlerWrapper(ITypeSerializer inner)
        {
            this.inner = inner;
        }
        #endregion

        #region Methods
        byte[] ITypeSerializer.GetBytes(object? value)
        {
            if (value == null)
                return NULL_BYTES;
            return inner.GetBytes(value);
        }
        object? ITypeSerializer.GetInstance(byte[] data)
        {
            // The length check runs first, so only payloads of exactly 8 bytes are compared to the
            // marker.
            if (data.Length == NULL_BYTES.Length && BitConverter.ToUInt64(data, 0) == NULL_PATTERN)
                return null;
            return inner.GetInstance(data);
        }
        #endregion
    }
    #endregion

    #region Nested type: ByteArraySerializer
    private sealed class ByteArraySerializer : IFirstClassSerializer
    {
        Type IFirstClassSerializer.FirstClassType => typeof(byte[]);
        /// <summary>
        /// A non-byte[] value, or null, is written as an empty array.
        /// </summary>
        byte[] ITypeSerializer.GetBytes(object? value) => value as byte[] ?? [];
        object ITypeSerializer.GetInstance(byte[] data) => data ?? [];
    }
    #endregion

    #region Nested type: ConstructorSerializer
    /// <summary>
    /// Serializes an object as the Merge of its selected property values and rebuilds it by passing
    /// the split parts, decoded in the same order, to the constructor.
    /// </summary>
    private sealed class ConstructorSerializer : ITypeSerializer
    {
        #region Variables
        private ConstructorInfo constructor;
        private readonly PropertyContainer[] propertySerializers;
        #endregion

        #region Constructor
        public ConstructorSerializer(ConstructorInfo constructor, PropertyInfo[] properties)
        {
            this.constructor = constructor;
            // Property serializers are resolved here, inside the lock held by
            // ResolveTypeSerializer, and they may recursively build further serializers.
            propertySerializers = properties.Select(x => new PropertyContainer(x, ResolveTypeSerializer(x.PropertyType))).ToArray();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads each property from the instance and serializes it with its own serializer, keeping
        /// constructor-parameter order.
        /// </summary>
        byte[] ITypeSerializer.GetBytes(object? value) => BinarySerializer.Merge(propertySerializers.Select(x => x.Serializer.GetBytes(x.Property.GetValue(value))).ToList());
        object ITypeSerializer.GetInstance(byte[] data)
        {
            // The number of parts read decides the argument count, so it must equal the
            // constructor's parameter count for Invoke to succeed.
            IReadOnlyList<byte[]> split = data.Split();
            object?[] args = new object[split.Count];
            for (int i = 0; i < args.Length; i++)
                args[i] = propertySerializers[i].Serializer.GetInstance(split[i]);
            return constructor.Invoke(args);
        }

        private sealed record PropertyContainer(PropertyInfo Property, ITypeSerializer Serializer);
        #endregion
    }
    #endregion

    #region Nested type: FuncSerializer<T>
    /// <summary>
    /// Adapts a typed pair of conversion functions to the untyped interface; the static constructor
    /// uses it for every built-in simple type.
    /// </summary>
    private sealed class FuncSerializer<T> : IFirstClassSerializer
    {
        #region Variables
        private Func<T, byte[]> serialize;
        private Func<byte[], T> deserialize;
        #endregion

        #region Constructor
        public FuncSerializer(Func<T, byte[]> serialize, Func<byte[], T> deserialize)
        {
            this.serialize = serialize;
            this.deserialize = deserialize;
            FirstClassType = typeof(T);
        }
        #endregion

        #region Properties
        public Type FirstClassType { get; }
        #endregion

        #region Methods
        /// <summary>
        /// The cast unboxes the value, so passing an object of another type throws
        /// InvalidCastException.
        /// </summary>
        public byte[] GetBytes(object? value) => serialize((T)value!);
        public object GetInstance(byte[] data) => deserialize(data);
        #endregion
    }
    #endregion

    #region Nested type: EnumerableSerializer<T>
    /// <summary>
    /// innerSerializer is static, so the element serializer is resolved once per element type when
    /// this generic type is first initialized.
    /// </summary>
    private sealed class EnumerableSerializer<T> : ITypeSerializer
    {
        #region Variables
        private static readonly ITypeSerializer innerSerializer = ResolveTypeSerializer(typeof(T));
        #endregion

        #region Methods
        /// <summary>
        /// Each element is serialized by the element serializer, and the resulting parts are handed
        /// to Merge as one list.
        /// </summary>
        byte[] ITypeSerializer.GetBytes(object? value) => BinarySerializer.Merge(Seldavio.Toolbox.Collections.CollectionUtil.EnsureList(((IEnumerable<T>)value!).Select(x => innerSerializer.GetBytes(x!))));
        /// <summary>
        /// The returned object comes from EnsureList, and CollectionConverter passes that object on
        /// to a target collection constructor.
        /// </summary>
        object ITypeSerializer.GetInstance(byte[] data) => Seldavio.Toolbox.Collections.CollectionUtil.EnsureList(data.Split().Select(x => (T)innerSerializer.GetInstance(x)!));
        #endregion
    }
    #endregion

    #region Nested type: ArraySerializer<T>
    private sealed class ArraySerializer<T> : ITypeSerializer
    {
        #region Variables
        private static readonly ITypeSerializer innerSerializer = ResolveTypeSerializer(typeof(T));
        #endregion

        #region Methods
        byte[] ITypeSerializer.GetBytes(object? value) => BinarySerializer.Merge(((T[])value!).Select(x => innerSerializer.GetBytes(x!)).EnsureList());
        object ITypeSerializer.GetInstance(byte[] data)
        {
            IReadOnlyList<byte[]> split = data.Split();
            // The array length comes from the count prefix read by Split.
            T[] instance = new T[split.Count];
            for (int i = 0; i < instance.Length; i++)
                instance[i] = (T)innerSerializer.GetInstance(split[i])!;
            return instance;
        }
        #endregion
    }
    #endregion

    #region Nested type: EnumSerializer
    /// <summary>
    /// Enums are stored as a 4-byte int; Convert.ToInt32 throws OverflowException for underlying
    /// values outside int range, such as a large ulong-based member.
    /// </summary>
    private sealed class EnumSerializer<T> : ITypeSerializer where T : Enum
    {
        #region Methods
        byte[] ITypeSerializer.GetBytes(object? value) => INTSERIALIZER.GetBytes(Convert.ToInt32(value));
        /// <summary>
        /// Turns the decoded int back into the enum type, including numbers with no named member.
        /// </summary>
        object? ITypeSerializer.GetInstance(byte[] data) => (T)Enum.ToObject(typeof(T), INTSERIALIZER.GetInstance(data));
        #endregion
    }
    #endregion

    #region Nested type: CollectionConverter
    /// <summary>
    /// Rebuilds a concrete collection type through a public constructor that accepts the
    /// deserialized element list, such as List&lt;T&gt;(IEnumerable&lt;T&gt;).
    /// </summary>
    private sealed class CollectionConverter : ITypeSerializer
    {
        private readonly Type type;
        private readonly ITypeSerializer inner;
        public CollectionConverter(Type type, ITypeSerializer inner)
        {
            this.type = type;
            this.inner = inner;
        }
        /// <summary>
        /// Writing needs no conversion because any such collection is already an IEnumerable of the
        /// element type.
        /// </summary>
        byte[] ITypeSerializer.GetBytes(object? value) => inner.GetBytes(value);
        /// <summary>
        /// Activator throws MissingMethodException if the collection type has no constructor
        /// accepting that list.
        /// </summary>
        object? ITypeSerializer.GetInstance(byte[] data) => Activator.CreateInstance(type, inner.GetInstance(data));
    }
    #endregion
}
