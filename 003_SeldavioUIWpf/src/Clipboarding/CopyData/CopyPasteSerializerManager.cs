/*
 * Turns objects into byte arrays and fills existing objects back from them, choosing one container
 * per requested type. Collection types get a collection container, types with a registered
 * ICopyPasteSerializer<T> get a wrapper around it, and all other types get a reflection-based
 * default. The default and collection containers call back into the manager for interface-typed
 * properties and for elements, so a whole object graph is handled recursively. The table of
 * registered serializers is built lazily and forced at startup, while collection and default
 * containers are created on demand and cached under locks. Populate never creates the root object:
 * it writes into an instance the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.UI.Wpf.Clipboarding.CopyData
{
    [AutoRegister]
    public sealed class CopyPasteSerializerManager : ICopyPasteSerializerManager, IStartup
    {
        /// <summary>
        /// Non-generic face of every container, so containers for different T can sit in one
        /// dictionary and be called with plain objects.
        /// </summary>
        private interface IContainer
        {
            void Populate(IImmutableDataManager immutableDataManager, object instance, byte[] data);
            byte[] Serialize(IImmutableDataManager immutableDataManager, object value);

        }

        /// <summary>
        /// Adapts a typed registered serializer. The casts throw InvalidCastException when the
        /// object passed is not a T.
        /// </summary>
        private sealed class Container<T> : IContainer
            where T : class
        {
            private ICopyPasteSerializer<T> serializer;

            public Container(ICopyPasteSerializer<T> source)
            {
                serializer = source;
            }

            void IContainer.Populate(IImmutableDataManager immutableDataManager, object instance, byte[] data)
                => serializer.Populate(immutableDataManager, (T)instance, data);

            byte[] IContainer.Serialize(IImmutableDataManager immutableDataManager, object value)
                => serializer.Serialize(immutableDataManager, (T)value);

        }

        /// <summary>
        /// Reflection-based serializer for types with no registered serializer. The property lists
        /// are worked out once per T in the static constructor.
        /// </summary>
        private sealed class DefaultCopyPasteSerializer<T> : IContainer
            where T : class
        {
            private ICopyPasteSerializerManager mgr;

            public DefaultCopyPasteSerializer(ICopyPasteSerializerManager manager)
            {
                mgr = manager;
            }


            /// <summary>
            /// For an interface T, the properties of inherited interfaces are added, because
            /// GetProperties on an interface omits them. Later entries with the same name overwrite
            /// earlier ones, so T's own property wins. Read-write properties are copied by value.
            /// Read-only interface-typed properties are filled in place instead. A read-only
            /// property of any other type without DontCopy throws here, which callers see as a
            /// TypeInitializationException the first time the type is used.
            /// </summary>
            static DefaultCopyPasteSerializer()
            {
                Dictionary<string, System.Reflection.PropertyInfo> temp1 = new();
                Dictionary<string, System.Reflection.PropertyInfo> temp2 = new();
                foreach (System.Reflection.PropertyInfo _prop in (typeof(T).IsInterface ? typeof(T).GetInterfaces().SelectMany(x => x.GetProperties()).Concat(typeof(T).GetProperties()) : typeof(T).GetProperties()).Where(x => x.CanRead))
                {
                    if (_prop.GetCustomAttribute<DontCopyAttribute>() == null)
                    {
                        if (_prop.CanRead && _prop.CanWrite)
                        {

                            if (_prop.PropertyType.IsInterface)
                            {

                                temp1[_prop.Name] = _prop;
                            }
                            else
                            {
                                temp1[_prop.Name] = _prop;
                            }

                        }
                        else
                        {
                            if (_prop.PropertyType.IsInterface)
                            {
                                temp2[_prop.Name] = _prop;
                            }
                            else
                            {
                                throw new Exception($"Property must be reference type (as interface), public set, or have the {nameof(DontCopyAttribute)} attribute ({typeof(T).Name}.{_prop.Name} )");
                            }
                        }
                    }
                }

                referenceProperties = temp2;
                copyProperties = temp1;
            }


            private static readonly IReadOnlyDictionary<string, System.Reflection.PropertyInfo> copyProperties;
            private static readonly IReadOnlyDictionary<string, System.Reflection.PropertyInfo> referenceProperties;

            /// <summary>
            /// Data holds a list of name/bytes pairs. Properties missing from the data keep their
            /// current values, names unknown to T are ignored, and a duplicate name makes
            /// ToDictionary throw.
            /// </summary>
            void IContainer.Populate(IImmutableDataManager immutableDataManager, object instance, byte[] data)
            {
                if (instance != null)
                {
                    Dictionary<string, byte[]> properties = BinarySerializer.FromBytes<IReadOnlyList<NameAndData>>(data).ToDictionary(x => x.Name, x => x.Data);
                    foreach (KeyValuePair<string, System.Reflection.PropertyInfo> _kvp in copyProperties)
                    {
                        if (properties.TryGetValue(_kvp.Key, out byte[]? _propData))
                        {
                            // Each value is deserialized with the property's declared type, which
                            // must match the type used in Serialize.
                            _kvp.Value.SetValue(instance, BinarySerializer.FromBytes(_kvp.Value.PropertyType, _propData));
                        }
                    }

                    foreach (KeyValuePair<string, System.Reflection.PropertyInfo> _kvp in referenceProperties)
                    {
                        if (properties.TryGetValue(_kvp.Key, out byte[]? _propData))
                        {
                            // The existing object is filled rather than replaced. When the
                            // property is null, its data is dropped and nothing is created.
                            object? _prop = _kvp.Value.GetValue(instance);
                            if (_prop != null)
                            {
                                // The dispatch uses the declared property type, so a property
                                // typed IObservableCollection<X> reaches the collection container.
                                mgr.Populate(immutableDataManager, _kvp.Value.PropertyType, _prop, _propData);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes the copied properties first and the reference properties after, each tagged
            /// with its name, then serializes the whole list as one byte array.
            /// </summary>
            byte[] IContainer.Serialize(IImmutableDataManager immutableDataManager, object value)
            {
                List<NameAndData> properties = [];
                foreach (KeyValuePair<string, System.Reflection.PropertyInfo> _kvp in copyProperties)
                {
                    properties.Add(new(_kvp.Key, BinarySerializer.ToBytes(_kvp.Value.PropertyType, _kvp.Value.GetValue(value))));
                }

                foreach (KeyValuePair<string, System.Reflection.PropertyInfo> _kvp in referenceProperties)
                {
                    byte[] _propertyValue = mgr.Serialize(immutableDataManager, _kvp.Value.PropertyType, _kvp.Value.GetValue(value));
                    properties.Add(new(_kvp.Key, _propertyValue));

                }

                return BinarySerializer.ToBytes(properties);
            }

            /// <summary>
            /// Pairing each value with its property name lets Populate match entries by name rather
            /// than by position.
            /// </summary>
            private sealed record NameAndData(string Name, byte[] Data);

        }

        /// <summary>
        /// Handles IObservableCollection&lt;TElement&gt; by serializing each element through the
        /// manager under typeof(TElement).
        /// </summary>
        private sealed class ObservableCollectionCopyPasteSerializer<TElement> : IContainer
            where TElement : class
        {
            private ICopyPasteSerializerManager mgr;

            public ObservableCollectionCopyPasteSerializer(ICopyPasteSerializerManager manager)
            {
                mgr = manager;
            }
            /// <summary>
            /// Appends rather than replaces: a collection that holds 2 items and gets data for 3
            /// ends with 5. Each element is created by New(), filled, and then added. An instance
            /// of another type is left unchanged.
            /// </summary>
            void IContainer.Populate(IImmutableDataManager immutableDataManager, object instance, byte[] data)
            {
                if (instance is IObservableCollection<TElement> _collection)
                {
                    IReadOnlyList<ElementData> _stuff = data.FromBytes<IReadOnlyList<ElementData>>();
                    foreach (ElementData _elData in _stuff)
                    {
                        TElement _el = _collection.New();
                        mgr.Populate(immutableDataManager, typeof(TElement), _el, _elData.Data);
                        _collection.Add(_el);
                    }
                }
            }

            /// <summary>
            /// A value that is not an IObservableCollection&lt;TElement&gt; serializes as an empty
            /// list.
            /// </summary>
            byte[] IContainer.Serialize(IImmutableDataManager immutableDataManager, object value)
            {
                List<ElementData> _collection = [];
                if (value is IObservableCollection<TElement> _col)
                {
                    foreach (TElement _el in _col)
                    {
                        _collection.Add(new(mgr.Serialize(immutableDataManager, typeof(TElement), _el)));
                    }
                }

                return _collection.ToBytes();
            }

            private sealed record ElementData(byte[] Data);
        }

        #region Interface methods

        void ICopyPasteSerializerManager.Populate(IImmutableDataManager immutableDataManager, Type type, object instance, byte[] data)
        {
            GetContainerForType(type).Populate(immutableDataManager, instance, data);
        }

        byte[] ICopyPasteSerializerManager.Serialize(IImmutableDataManager immutableDataManager, Type type, object value)
        {
            return GetContainerForType(type).Serialize(immutableDataManager, value);
        }

        #endregion

        /// <summary>
        /// Registered containers keyed by exact type; built once, then only read.
        /// </summary>
        private readonly Lazy<IReadOnlyDictionary<Type, IContainer>> serialisersByType;
        /// <summary>
        /// Containers created on demand, one per element type and one per fallback type; every
        /// access is under a lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<Type, IContainer> observableCollectionContainers;
        private readonly Dictionary<Type, IContainer> fallbackContainers;


        /// <summary>
        /// For each serializer, every implemented interface assignable to ICopyPasteSerializer with
        /// exactly one generic argument yields a Container of that argument, built through the
        /// constructor that takes the interface. A serializer implementing two such interfaces
        /// registers under both types, and a later serializer for the same type replaces an earlier
        /// one.
        /// </summary>
        public CopyPasteSerializerManager(IReadOnlyList<ICopyPasteSerializer> serializers)
        {
            serialisersByType =
                new(
                    () =>
                    {
                        Dictionary<Type, IContainer> temp = [];
                        foreach (ICopyPasteSerializer _serializer in serializers)
                        {
                            foreach (Type _interfaceType in _serializer.GetType().GetInterfaces().Where(x => typeof(ICopyPasteSerializer).IsAssignableFrom(x)))
                            {
                                Type[] _typeArguments = _interfaceType.GetGenericArguments();
                                if (_typeArguments.Length == 1)
                                {
                                    Type _containerType = typeof(Container<>).MakeGenericType(
                                        _typeArguments[0]);

                                    System.Reflection.ConstructorInfo _constructor = _containerType.GetConstructor([_interfaceType]);
                                    temp[_typeArguments[0]] = (_constructor.Invoke([_serializer]) as IContainer)!;

                                }

                            }
                        }

                        return temp;
                    }
                );

            this.observableCollectionContainers = [];
            this.fallbackContainers = [];
        }

        StartupThreadingType IStartup.ThreadingType => StartupThreadingType.Startup;

        int IStartup.StartupOrder => 0;

        /// <summary>
        /// The lock keeps two threads from building separate containers for one element type. The
        /// container receives this manager, so its nested calls come back here.
        /// </summary>
        private IContainer GetCollectionContainer(Type elementType)
        {
            lock (observableCollectionContainers)
            {
                return observableCollectionContainers.GetOrAdd(elementType,
                    () =>
                    {
                        Type _containerType = typeof(ObservableCollectionCopyPasteSerializer<>).MakeGenericType(elementType);
                        return (_containerType.Create<ICopyPasteSerializerManager>(this) as IContainer)!;
                    }
                );
            }
        }

        private IContainer GetFallbackContainer(Type type)
        {
            lock (fallbackContainers)
            {
                return fallbackContainers.GetOrAdd(type,
                    () =>
                    {
                        Type _containerType = typeof(DefaultCopyPasteSerializer<>).MakeGenericType(type);
                        return (_containerType.Create<ICopyPasteSerializerManager>(this) as IContainer)!;
                    }
                );
            }
        }

        /// <summary>
        /// The collection check runs first, so a registered serializer for an IObservableCollection
        /// type is never chosen. Registered lookups match the exact type only: a type with no entry
        /// of its own, even if it implements a registered interface, falls back to the reflection
        /// container.
        /// </summary>
        private IContainer GetContainerForType(Type type)
        {
            if (type.IsGenericTypeOf(typeof(IObservableCollection<>)))
            {
                return GetCollectionContainer(type.GetGenericArguments()[0]);
            }
            else if (this.serialisersByType.Value.TryGetValue(type, out IContainer? result))
            {
                return result;
            }
            else
            {
                return GetFallbackContainer(type);
            }
        }


        /// <summary>
        /// Forcing the lazy table at startup moves the reflection work, and any error it raises,
        /// from the first copy or paste to application start.
        /// </summary>
        void IStartup.Start()
        {
            _ = this.serialisersByType.Value;
        }
    }
}
