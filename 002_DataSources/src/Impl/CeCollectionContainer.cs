/*
 * Presents a list property stored in a hierarchical key-value data source as an ordered,
 * observable list of typed items. Each item's values live under the property path and the item's
 * id. A sibling header entry, keyed by the id plus "#", holds the item's position, and a position
 * of -1 marks the item as removed. CollectionPropertyMapper reads and writes these headers, keeps
 * an id-to-item map, and turns header changes coming from the source into add, remove and move
 * notifications. The outer container turns those notifications into CollectionChanged and
 * PropertyChanged events on the dispatcher and reuses one typed wrapper per item id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Data.Impl
{
    /// <summary>
    /// Generic list facade over one collection property. Local edits go through the inner
    /// collection mapper, which writes header entries, and then raise events directly. Changes made
    /// elsewhere in the data source reach this class through
    /// ICollectionChangedCallback.CollectionChanged instead.
    /// </summary>
    public sealed class CeCollectionContainer<TItem> : ICPropertyContainer, IObservableCollection<TItem>, IList<TItem>, ICollectionChangedCallback, IReadOnlyList<TItem>, IDisposable
    {
        /// <summary>
        /// Owns the item map and the header protocol for one collection property. All access to the
        /// map, the cached ordered list and the callback set is serialized on lockObject.
        /// </summary>
        private sealed class CollectionPropertyMapper : ICollectionDataMapper, IDataChangedCallback
        {
            /// <summary>
            /// Keyed by item id without the "#" suffix. Each value's Index is kept equal to its
            /// position in the ordered list: every local mutation renumbers items to 0..n-1.
            /// </summary>
            private readonly Dictionary<string, CollectionItemDataMapper> childrenById = new();
            private readonly object lockObject = new();
            private readonly HashSet<ICollectionChangedCallback> callbacks = new(InstanceComparer<ICollectionChangedCallback>.Instance);
            /// <summary>
            /// Cached snapshot of the items ordered by Index. Every mutation sets it to null so the
            /// next GetItems rebuilds it.
            /// </summary>
            private IReadOnlyList<ICollectionItemDataMapper> lastKnownList;
            private readonly IDataValueMapperEx dataValueMapper;
            private readonly DataId propertyDataId;
            private readonly IReadOnlyDictionary<DataId, object> defaults;

            public CollectionPropertyMapper(IDataValueMapperEx dataValueMapper,
                                            DataId dataId,
                                            IReadOnlyDictionary<DataId, object> defaults)
            {
                this.dataValueMapper = dataValueMapper;
                propertyDataId       = dataId;
                this.defaults        = defaults;
                // Loads the items already present in the source before subscribing, so the
                // container starts with the stored contents. The added, removed and moved lists
                // are discarded here.
                UpdateChildrenById(out _, out _, out _);
                dataValueMapper.RegisterCallback(this);
            }

            private void UpdateChildrenById(out List<CollectionItemDataMapper> added,
                                            out List<CollectionItemDataMapper> removed,
                                            out List<CollectionItemDataMapper> moved)
            {
                // Fetched outside the lock. Only keys whose path is a single segment, meaning
                // direct children of the property, are treated as possible headers below.
                var keys = dataValueMapper.GetChildren(propertyDataId);
                added   = new List<CollectionItemDataMapper>();
                removed = new List<CollectionItemDataMapper>();
                moved   = new List<CollectionItemDataMapper>();
                lock (lockObject)
                {
                    foreach (DataId dataId in keys.Where(x => x.GetPath() == x.Leaf))
                        if (CollectionItemHeaderProperty.IsHeader(dataValueMapper.GetUntyped(DataId.Join(propertyDataId, dataId), typeof(string), out _),
                                                                  out var header))
                        {
                            var itemId = dataId.Leaf.Substring(0, dataId.Leaf.Length - 1);
                            if (childrenById.TryGetValue(itemId, out var alreadyKnown))
                            {
                                // A header with index -1 means the item was removed. A removed
                                // header for an unknown id is ignored, so no mapper is created for
                                // it.
                                if (header.Index == -1)
                                {
                                    childrenById.Remove(itemId);
                                    removed.Add(alreadyKnown);
                                }
                                else if (alreadyKnown.Index != header.Index)
                                {
                                    alreadyKnown.Index = header.Index;
                                    moved.Add(alreadyKnown);
                                }
                            }
                            else if (header.Index != -1)
                            {
                                // Items found in the source already have data there, so they start
                                // Attached and read and write directly through the parent mapper.
                                var mapper = new CollectionItemDataMapper(dataValueMapper, propertyDataId, itemId, CollectionItemDataMapper.AttachState.Attached, header.Index, defaults);
                                added.Add(mapper);
                                childrenById[itemId] = mapper;
                            }
                        }
                }
            }

            IReadOnlyList<ICollectionItemDataMapper> ICollectionDataMapper.Items => GetItems();

            private IReadOnlyList<ICollectionItemDataMapper> GetItems()
            {
                lock (lockObject)
                {
                    // Rebuilt only after an invalidation. Callers share the same array instance
                    // until the next change.
                    lastKnownList ??= childrenById.Values.OrderBy(x => x.Index).ToArray();
                }

                return lastKnownList;
            }

            void ICollectionDataMapper.Add(ICollectionItemDataMapper item, int? index)
            {
                lock (lockObject)
                {
                    // Adding an id that is already present throws, so one mapper can never occupy
                    // two positions.
                    if (childrenById.ContainsKey(item.Id)) throw new Exception("This item already a part of the collection (" + propertyDataId.GetPath() + ")");
                    var updates = new List<DataValue>();
                    // Only this class's own item mappers can be added. They are created by New or
                    // by the source scan.
                    var mapper  = ReflectionUtil.EnsureSpecificImplementation<CollectionItemDataMapper, ICollectionItemDataMapper>(item);
                    // For the first item no renumbering is needed: it gets index 0 and a single
                    // header write.
                    if (childrenById.Count == 0)
                    {
                        mapper.Index = 0;
                        updates.Add(new DataValue(GetHeaderDataId(propertyDataId, item.Id),
                                                  typeof(string),
                                                  CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(mapper.Index))));
                    }
                    else
                    {
                        // int.MinValue never equals a position, so UpdateIndexes always writes a
                        // header for the new item. Example: with items at 0, 1 and 2 and an insert
                        // at 1, the order becomes A, new, B, C. A keeps 0, the new item gets 1, B
                        // becomes 2 and C becomes 3, which gives three header writes.
                        mapper.Index                    = int.MinValue;
                        // A null index becomes int.MaxValue, so every existing item falls into the
                        // "before" group and the new item is appended at the end.
                        var indexToInsertAt = index ?? int.MaxValue;
                        var after = childrenById.Values.Where(x => x.Index < indexToInsertAt)
                                                .OrderBy(x => x.Index)
                                                .Append(mapper)
                                                .Concat(childrenById.Values
                                                                    .Where(x => x.Index >= indexToInsertAt)
                                                                    .OrderBy(x => x.Index))
                                                .EnsureList();
                        updates.AddRange(UpdateIndexes(after));
                    }

                    // Attach copies the values buffered on the detached item into the source
                    // before the header writes below. A detached item that has been added already
                    // throws here.
                    item.Attach();
                    new CollectionItemHeaderProperty(item.Index);
                    // The mapper is registered with its final Index before the headers are
                    // written. A notification for those headers therefore finds the item already
                    // known at a matching index and raises no second Add or Move.
                    childrenById[item.Id] = mapper;
                    lastKnownList         = null;
                    dataValueMapper.SetUntyped(updates);
                }
            }

            /// <summary>
            /// Builds the header key as the property path joined with the item id plus "#".
            /// UpdateChildrenById and DataChanged rely on this suffix.
            /// </summary>
            private static DataId GetHeaderDataId(DataId propertyDataId, string itemId)
                => DataId.Join(propertyDataId, DataId.Create(itemId + "#"));

            /// <summary>
            /// Assigns positions 0, 1, 2 and so on in the given order. It returns header writes
            /// only for items whose Index changed and leaves the writing to the caller.
            /// </summary>
            private IReadOnlyList<DataValue> UpdateIndexes(IReadOnlyList<CollectionItemDataMapper> itemsInOrder)
            {
                var updates = new List<DataValue>();
                var index   = 0;
                foreach (var c in itemsInOrder)
                {
                    if (c.Index != index)
                    {
                        c.Index = index;
                        updates.Add(new DataValue(GetHeaderDataId(propertyDataId, c.Id),
                                                  typeof(string),
                                                  CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(index))));
                    }

                    index++;
                }

                return updates;
            }

            ICollectionItemDataMapper ICollectionDataMapper.New()
            {
                // Uses the first 8 hex characters of a new Guid, retrying while the id collides
                // with a known item.
                var id = Guid.NewGuid().ToString("n").Substring(0, 8);
                while (childrenById.ContainsKey(id)) id = Guid.NewGuid().ToString("n").Substring(0, 8);

                // Proposes a position one past the highest current Index, for example 5 when the
                // indexes are 0 to 4. The item is Detached and is not put in childrenById, so it
                // is not part of the list until Add.
                var index = childrenById.Count == 0 ? 0 : childrenById.Values.Max(x => x.Index) + 1;
                return new CollectionItemDataMapper(dataValueMapper, propertyDataId, id, CollectionItemDataMapper.AttachState.Detached, index, defaults);
            }

            void ICollectionDataMapper.RegisterCallback(ICollectionChangedCallback callback)
            {
                lock (lockObject)
                {
                    callbacks.Add(callback);
                }
            }

            void ICollectionDataMapper.Clear()
            {
                lock (lockObject)
                {
                    if (childrenById.Count > 0)
                    {
                        // Clearing writes a -1 header for every item and leaves their data entries
                        // in place. It raises no callbacks itself; the container raises Reset.
                        var removeHeader = CollectionItemHeaderProperty.ToStringValue(new CollectionItemHeaderProperty(-1));
                        var updates      = childrenById.Values.Select(x => new DataValue(GetHeaderDataId(propertyDataId, x.Id), typeof(string), removeHeader))
                                                       .ToArray();
                        childrenById.Clear();
                        lastKnownList = null;
                        dataValueMapper.SetUntyped(updates);
                    }
                }
            }

            void ICollectionDataMapper.Remove(ICollectionItemDataMapper item)
            {
                lock (lockObject)
                {
                    // The id must be known and must map to this exact instance. A different mapper
                    // object with the same id throws.
                    if (!childrenById.TryGetValue(item.Id, out var mapper)) throw new Exception("Item " + item.Id + " is not a part of the collection (" + propertyDataId.GetPath() + ")");
                    if (!ReferenceEquals(mapper, item)) throw new Exception("Unexpeced instance of collection item (" + propertyDataId.GetPath() + ")");
                    childrenById.Remove(item.Id);
                    lastKnownList = null;
                    var header  = new CollectionItemHeaderProperty(-1); //-1 means removed
                    var updates = new List<DataValue>
                    {
                        new(GetHeaderDataId(propertyDataId, item.Id), typeof(string), CollectionItemHeaderProperty.ToStringValue(header))
                    };
                    // Closes the gap left by the removed item. Example: with A at 0, B at 1 and C
                    // at 2, removing B writes -1 for B and moves C from 2 to 1. The removed mapper
                    // keeps its old Index.
                    if (childrenById.Count > 0) updates.AddRange(UpdateIndexes(childrenById.Values.OrderBy(x => x.Index).ToArray()));
                    dataValueMapper.SetUntyped(updates);
                }
            }

            void ICollectionDataMapper.UnregisterCallback(ICollectionChangedCallback callback)
            {
                lock (lockObject)
                {
                    callbacks.Remove(callback);
                }
            }

            void IDataChangedCallback.DataChanged(IDataChangeArgument arguments)
            {
                // Keeps only changes at or below this property's path. Changes elsewhere in the
                // source cost nothing more.
                var changes = arguments.Changes.Where(x => x.Id.IsSubpathOf(propertyDataId, out _)).EnsureList();
                if (changes.Count > 0)
                {
                    // Events are collected under the lock and delivered after it is released, on a
                    // snapshot of the callbacks, so callback code never runs while lockObject is
                    // held.
                    var triggerEvents = new List<CollectionChangeArguments>();
                    ICollectionChangedCallback[] callbacksNow = null;
                    lock (lockObject)
                    {
                        foreach (var change in changes)
                        {
                            // Skips changes that are not direct children of the property, such as
                            // values inside an item. Only header keys, ending in "#", go further.
                            if (DataId.GetSubpart(propertyDataId, change.Id).GetPath() != change.Id.Leaf) continue;
                            var leaf = change.Id.Leaf;
                            if (leaf.EndsWith("#"))
                            {
                                var itemId = leaf.Substring(0, leaf.Length - 1);
                                // The header value is read back from the source instead of taken
                                // from the change, so the state currently stored decides the
                                // event.
                                if (CollectionItemHeaderProperty.IsHeader(dataValueMapper.GetUntyped(change.Id, typeof(string), out _), out var header))
                                {
                                    if (header.Index == -1)
                                    {
                                        if (childrenById.TryGetValue(itemId, out var itemThatIsRemoved))
                                        {
                                            // The reported index is the item's position among the
                                            // ordered known ids before it is dropped. The stored
                                            // Index is used when no position is found.
                                            var index = CollectionUtil.GetIndexOf(childrenById.OrderBy(x => x.Value.Index).Select(x => x.Key), itemId) ?? itemThatIsRemoved.Index;
                                            triggerEvents.Add(new CollectionChangeArguments(propertyDataId.Leaf, CollectionOperationEnum.Remove, itemId, index));
                                            childrenById.Remove(itemId);
                                            lastKnownList = null;
                                        }
                                    }
                                    else
                                    {
                                        if (childrenById.TryGetValue(itemId, out var mapper))
                                        {
                                            if (mapper.Index != header.Index)
                                            {
                                                // The Move event carries the new index only. The old
                                                // position is not kept.
                                                triggerEvents.Add(new CollectionChangeArguments(propertyDataId.Leaf, CollectionOperationEnum.Move, itemId, header.Index));
                                                mapper.Index = header.Index;
                                            }
                                        }
                                        else
                                        {
                                            // An unknown id with a valid header means another
                                            // writer added the item. A mapper is created Attached,
                                            // since its data is already in the source.
                                            childrenById[itemId] = new CollectionItemDataMapper(dataValueMapper,
                                                                                                propertyDataId,
                                                                                                itemId,
                                                                                                CollectionItemDataMapper.AttachState.Attached,
                                                                                                header.Index,
                                                                                                defaults);
                                            triggerEvents.Add(new CollectionChangeArguments(propertyDataId.Leaf,
                                                                                            CollectionOperationEnum.Add,
                                                                                            itemId,
                                                                                            header.Index));
                                        }
                                    }
                                }
                            }
                        }

                        if (triggerEvents.Count > 0)
                        {
                            lastKnownList = null;
                            // The callbacks are copied only when there is something to deliver.
                            // Otherwise callbacksNow stays null and nothing is invoked.
                            callbacksNow = callbacks.ToArray();
                        }
                    }

                    if (!callbacksNow.IsNullOrEmpty())
                        foreach (var triggerEvent in triggerEvents)
                        foreach (var callback in callbacksNow)
                            callback?.CollectionChanged(triggerEvent);
                }
            }

            bool ICollectionDataMapper.Contains(ICollectionItemDataMapper mapper)
            {
                lock (lockObject)
                {
                    // Membership is checked by id only, not by instance.
                    return childrenById.ContainsKey(mapper.Id);
                }
            }

            ITryResult<ICollectionItemDataMapper> ICollectionDataMapper.TryGet(string id)
            {
                lock (lockObject)
                {
                    if (childrenById.TryGetValue(id, out var mapper)) return TryResult<ICollectionItemDataMapper>.GetSuccess(mapper);
                    return TryResult<ICollectionItemDataMapper>.Fail;
                }
            }

            /// <summary>
            /// Expects Index values to match positions 0..n-1, because the item is removed from the
            /// ordered list by its own Index. Example: with A at 0, B at 1 and C at 2, moving C to
            /// 0 gives C, A, B. C is forced to be rewritten from int.MinValue to 0, A becomes 1 and
            /// B becomes 2.
            /// </summary>
            public void Move(ICollectionItemDataMapper item, int toIndex)
            {
                lock (lockObject)
                {
                    var updates    = new List<DataValue>();
                    var mapper     = ReflectionUtil.EnsureSpecificImplementation<CollectionItemDataMapper, ICollectionItemDataMapper>(item);
                    var allMappers = childrenById.Values.OrderBy(x => x.Index).ToList();
                    allMappers.RemoveAt(mapper.Index);
                    mapper.Index = int.MinValue;
                    allMappers.Insert(toIndex, mapper);
                    updates.AddRange(UpdateIndexes(allMappers));
                    childrenById[item.Id] = mapper;
                    lastKnownList = null;
                    dataValueMapper.SetUntyped(updates);
                }
            }
        }

        /// <summary>
        /// Scopes every read, write and subscription to one item's path under the collection
        /// property. While Detached it keeps everything in an in-memory mapper. After Attach it
        /// forwards to the parent source with the item path prefixed.
        /// </summary>
        private sealed class CollectionItemDataMapper : IDataValueMapperEx, ICollectionItemDataMapper
        {
            public enum AttachState
            {
                Attached,
                Detached
            }

            private readonly IDataValueMapperEx parent;
            private readonly DataId fullPathToMe;

            public string Id { get; }
            public int Index { get; set; }

            private readonly object lockObject = new();
            /// <summary>
            /// Holds the values and callbacks of an item created by New until Attach copies them
            /// into the source.
            /// </summary>
            private readonly CeCollectionContainer<TItem>.InMemoryMapperForNewCollectionItems unattachedValues;
            private readonly DataId path;
            private readonly CallbackWithPathHandler callbackWithPathHandler;
            private AttachState state;
            private readonly IReadOnlyDictionary<DataId, object> defaults;
            private bool isDisposed;

            public CollectionItemDataMapper(IDataValueMapperEx parent,
                                            DataId propertyDataId,
                                            string id,
                                            AttachState initialState,
                                            int index,
                                            IReadOnlyDictionary<DataId, object> defaults)
            {
                unattachedValues       = new InMemoryMapperForNewCollectionItems(parent.ImmutableDataManager);
                this.parent            = parent;
                path                   = DataId.Join(propertyDataId, DataId.Create(id));
                // The absolute path is computed once, so GetFullDataPath joins onto it without
                // asking the parent again.
                fullPathToMe           = parent.GetFullDataPath(path);
                Id                     = id;
                state                  = initialState;
                Index                  = index;
                this.defaults          = defaults;
                callbackWithPathHandler = new CallbackWithPathHandler(parent, path);
            }

            DataId IDataValueMapper.GetFullDataPath(DataId dataId) => DataId.Join(fullPathToMe, dataId);

            IImmutableDataManager IDataValueMapperEx.ImmutableDataManager => parent.ImmutableDataManager;

            /// <summary>
            /// Reports disposed when either this item or the parent source is disposed. Dispose
            /// only sets the flag.
            /// </summary>
            public bool IsDisposed => isDisposed || parent.IsDisposed;

            public void Dispose()
            {
                isDisposed = true;
            }

            IReadOnlyList<DataId> IDataValueMapperEx.GetChildren(DataId dataId)
            {
                lock (lockObject)
                {
                    // While Detached, ids are relative to the in-memory store. When Attached, they
                    // are made relative to the parent by prefixing the item path.
                    if (state == AttachState.Detached) return unattachedValues.GetChildren(dataId);
                    return parent.GetChildren(DataId.Join(path, dataId));
                }
            }

            object IDataValueMapper.GetUntyped(DataId dataId, Type type, out bool valueExist)
            {
                lock (lockObject)
                {
                    var ret = state == AttachState.Detached
                                  ? unattachedValues.GetUntyped(dataId, type, out valueExist)
                                  : parent.GetUntyped(DataId.Join(path, dataId), type, out valueExist);
                    if (valueExist) return ret;
                    // Only when no stored value exists is the per-property default looked up, by
                    // the item-relative id. It is then reported as existing. If there is no
                    // default, the result of the lookup is returned with valueExist false.
                    if (defaults.TryGetValue(dataId, out var deflt))
                    {
                        valueExist = true;
                        return deflt;
                    }

                    return ret;
                }
            }

            void IDataValueMapper.SetUntyped(IReadOnlyList<DataValue> values)
            {
                lock (lockObject)
                {
                    if (state == AttachState.Detached) unattachedValues.SetUntyped(values);
                    else parent.SetUntyped(values.Select(x => new DataValue(DataId.Join(path, x.Id), x.Type, x.Value)).EnsureList());
                }
            }

            void IDataValueMapper.RegisterCallback(IDataChangedCallback callback)
            {
                lock (lockObject)
                {
                    if (state == AttachState.Detached) unattachedValues.RegisterCallback(callback);
                    else callbackWithPathHandler.Register(callback);
                }
            }

            void IDataValueMapper.UnregisterCallback(IDataChangedCallback callback)
            {
                lock (lockObject)
                {
                    if (state == AttachState.Detached) unattachedValues.UnregisterCallback(callback);
                    else callbackWithPathHandler.Unregister(callback);
                }
            }

            void IDataValueMapper.SendEvent(IDataChangeArgument arguments)
            {
                lock (lockObject)
                {
                    if (state == AttachState.Detached) unattachedValues.SendEvent(arguments);
                    else parent.SendEvent(new DataChangeArgument(arguments.Changes.Select(x => new DataValueDelta(DataId.Join(path, x.Id), x.Type, x.Previous, x.Next))
                                                                            .EnsureList(),
                                                                 arguments.ChangedBy,
                                                                 arguments.Source));
                }
            }

            public void Attach()
            {
                lock (lockObject)
                {
                    // Attach may run only once. Add calls it, so adding an item that is already
                    // attached fails here.
                    if (state == AttachState.Attached) throw new Exception("Can only attach once");
                    // Subscribers that registered while detached are moved to path-filtered
                    // subscriptions on the parent. Each stored value is then written under the
                    // item path, and GetAndClear empties the buffer as it goes.
                    foreach (var callback in unattachedValues.Callbacks) callbackWithPathHandler.Register(callback);
                    foreach (var pair in unattachedValues.GetAndClear()) parent.SetUntyped(DataId.Join(path, pair.Key), pair.Value.type, pair.Value.Value);
                    state = AttachState.Attached;
                }
            }

            /// <summary>
            /// Wraps each subscriber so it receives only changes under the item path, with ids made
            /// relative to that path.
            /// </summary>
            private sealed class CallbackWithPathHandler
            {
                private IDataValueMapper cc;
                /// <summary>
                /// At most one wrapper exists per subscriber, matched by instance. Unregister can
                /// then find the exact wrapper object that was registered with the parent.
                /// </summary>
                private readonly Dictionary<IDataChangedCallback, PropertyChangedCallbackWithPath> wrappers;
                private readonly DataId path;

                public CallbackWithPathHandler(IDataValueMapper parent, DataId path)
                {
                    // The parent passed in by CollectionItemDataMapper is the mapper the wrappers
                    // subscribe to. A null path becomes DataId.Empty.
                    cc            = parent;
                    wrappers      = new Dictionary<IDataChangedCallback, PropertyChangedCallbackWithPath>(InstanceComparer<IDataChangedCallback>.Instance);
                    this.path = path ?? DataId.Empty;
                }

                public void Register(IDataChangedCallback callback)
                {
                    lock (wrappers)
                    {
                        // Registering the same subscriber twice is a no-op, so it is never
                        // notified twice for one change.
                        if (!wrappers.TryGetValue(callback, out var wrapper))
                        {
                            wrapper = new PropertyChangedCallbackWithPath(callback, path);
                            wrappers.Add(callback, wrapper);
                            cc.RegisterCallback(wrapper);
                        }
                    }
                }

                public void Unregister(IDataChangedCallback callback)
                {
                    lock (wrappers)
                    {
                        // Unregistering an unknown subscriber does nothing.
                        if (wrappers.TryGetValue(callback, out var wrapper))
                        {
                            wrappers.Remove(callback);
                            cc.UnregisterCallback(wrapper);
                        }
                    }
                }

                private sealed class PropertyChangedCallbackWithPath : IDataChangedCallback
                {
                    private IDataChangedCallback parent;
                    private DataId path;

                    public PropertyChangedCallbackWithPath(IDataChangedCallback parent, DataId path)
                    {
                        this.parent = parent;
                        this.path   = path;
                    }

                    public void DataChanged(IDataChangeArgument arguments)
                    {
                        var changes = new List<IDataValueDelta>();
                        foreach (var ch in arguments.Changes)
                            if (ch.Id.IsSubpathOf(path, out var restOfPath))
                                changes.Add(new DataValueDelta(restOfPath, ch.Type, ch.Previous, ch.Next));

                        if (changes.Count > 0)
                            parent.DataChanged(new DataChangeArgument(changes,
                                                                      arguments.ChangedBy,
                                                                      arguments.Source));
                    }
                }
            }
        }

        /// <summary>
        /// In-memory store for items that are not yet attached. It tracks its subscribers itself so
        /// Attach can hand them over to the source.
        /// </summary>
        public sealed class InMemoryMapperForNewCollectionItems : DictionaryDataValueMapper, IDataValueMapperEx
        {
            private readonly IImmutableDataManager immutableDataManager;
            private readonly HashSet<IDataChangedCallback> callbacks = new(InstanceComparer<IDataChangedCallback>.Instance);

            public InMemoryMapperForNewCollectionItems(IImmutableDataManager immutableDataManager)
            {
                this.immutableDataManager = immutableDataManager;
            }

            /// <summary>
            /// Children are derived from the keys currently stored in the dictionary.
            /// </summary>
            public IReadOnlyList<DataId> GetChildren(DataId dataId) => GetKeys().GetSubDataIds(dataId);

            /// <summary>
            /// Returns a fresh list, so Attach can iterate it while subscriptions change.
            /// </summary>
            public IReadOnlyList<IDataChangedCallback> Callbacks => callbacks.EnsureList();

            public override void RegisterCallback(IDataChangedCallback callback)
            {
                callbacks.Add(callback);
                base.RegisterCallback(callback);
            }

            public override void UnregisterCallback(IDataChangedCallback callback)
            {
                callbacks.Remove(callback);
                base.UnregisterCallback(callback);
            }

            IImmutableDataManager IDataValueMapperEx.ImmutableDataManager => immutableDataManager;
        }

        /// <summary>
        /// Fixed at construction from the constructor arguments.
        /// </summary>
        public bool IsReadOnly { get; }

        private readonly DataId dataId;

        private readonly IDispatcher dispatcher;
        /// <summary>
        /// Caches one typed wrapper per item id, so repeated reads return the same TItem instance.
        /// Entries are removed by Remove and Clear.
        /// </summary>
        private readonly Dictionary<string, TItem> knownInstancesById = new();
        private readonly ICollectionDataMapper collectionPropertyMapper;
        private readonly IBinaryCache binaryCache;

        public CeCollectionContainer(CeCollectionContainerConstructorArguments args)
        {
            dataId                  = args.DataId;
            dispatcher              = args.Dispatcher;
            // Creating the inner mapper loads the items already stored under the property and
            // subscribes to the source. This container subscribes to the inner mapper afterwards.
            collectionPropertyMapper = new CollectionPropertyMapper(args.DataSource, dataId, args.Defaults);
            IsReadOnly              = args.IsReadonly;
            binaryCache             = args.BinaryCache;
            collectionPropertyMapper.RegisterCallback(this);
        }

        public TItem this[int index]
        {
            // Indexes into the ordered snapshot, so an index outside 0..Count-1 throws from the
            // list access.
            get => GetOrCreateItem(collectionPropertyMapper.Items[index]);
            set => throw FixLater.Get(new Exception("Cannot set by index"), null);
        }

        public int Count => collectionPropertyMapper.Items.Count;

        public void Add(TItem item)
        {
            // The item must be a property-access instance backed by a collection item mapper,
            // typically one returned by New.
            var mapper = ResolveMapperInItem(item, false);
            collectionPropertyMapper.Add(mapper, null);
            // After Add, mapper.Index holds the final position assigned by the inner mapper. This
            // local event is raised on the dispatcher.
            RaiseEvents(NotifyCollectionChangedAction.Add, default, item, mapper.Index);
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Clear()
        {
            var t = collectionPropertyMapper.Items.Select(x => GetOrCreateItem(x)).ToArray();
            if (t.Length > 0) collectionPropertyMapper.Clear();
            knownInstancesById.Clear();
            // Raised directly on the caller's thread, not through the dispatcher. It is raised
            // even when the list was already empty.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        }

        public bool Contains(TItem item)
        {
            var mapper = ResolveMapperInItem(item, false);
            // An item without a collection item mapper counts as not contained.
            return mapper != null && collectionPropertyMapper.Contains(mapper);
        }

        public void CopyTo(TItem[] array, int arrayIndex)
        {
            // Copies in Index order. The array must have room for Count elements starting at
            // arrayIndex.
            var t = collectionPropertyMapper.Items.OrderBy(x => x.Index)
                                            .Select(x => GetOrCreateItem(x))
                                            .ToArray();
            for (var i = 0; i < t.Length; i++) array[arrayIndex + i] = t[i];
        }

        /// <summary>
        /// The property value of a collection property is the container itself, and it always
        /// exists.
        /// </summary>
        public object Get(out bool valueExist)
        {
            valueExist = true;
            return this;
        }

        /// <summary>
        /// The enumerator works on a materialized list, so changes made while enumerating do not
        /// affect it.
        /// </summary>
        public IEnumerator<TItem> GetEnumerator()
            => collectionPropertyMapper.Items.OrderBy(x => x.Index)
                                       .Select(x => GetOrCreateItem(x))
                                       .EnsureList()
                                       .GetEnumerator();

        /// <summary>
        /// Returns the item mapper's Index, or -1 when the item is not backed by a collection item
        /// mapper.
        /// </summary>
        public int IndexOf(TItem item) => ResolveMapperInItem(item, false)?.Index ?? -1;

        /// <summary>
        /// Wraps an item mapper in a typed TItem the first time its id is seen. That TItem reads
        /// and writes through the mapper.
        /// </summary>
        private TItem GetOrCreateItem(ICollectionItemDataMapper data) => knownInstancesById.GetOrAdd(data.Id,
                                                                                                     () => TypeFactory.GetPropertyAccessInstance<TItem>(data,
                                                                                                                                                        dispatcher,
                                                                                                                                                        binaryCache));

        public void Insert(int index, TItem item)
        {
            var mapper = ResolveMapperInItem(item, false);
            // Same as Add, but the item is placed before the item currently at the given position.
            collectionPropertyMapper.Add(mapper, index);
            RaiseEvents(NotifyCollectionChangedAction.Add, default, item, mapper.Index);
        }

        /// <summary>
        /// Events go through the dispatcher. Move needs oldIndex, which only MoveToIndex supplies.
        /// Count change is signalled for every action, including Reset, which raises no
        /// CollectionChanged here.
        /// </summary>
        private void RaiseEvents(NotifyCollectionChangedAction action, TItem olditem, TItem newitem, int index, int? oldIndex = null)
        {
            dispatcher.Invoke(() =>
                              {
                                  switch (action)
                                  {
                                      case NotifyCollectionChangedAction.Add:       CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, new[] { newitem }, index)); break;
                                      case NotifyCollectionChangedAction.Remove:    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, olditem, index));            break;
                                      case NotifyCollectionChangedAction.Replace:   CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, newitem, olditem, index));    break;
                                      case NotifyCollectionChangedAction.Move:      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, new[] { newitem }, index, oldIndex.Value)); break;
                                      case NotifyCollectionChangedAction.Reset:     break;
                                  }

                                  PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
                              });
        }

        public TItem New()
        {
            // Creates a detached item and caches its wrapper. It joins the list only when passed
            // to Add or Insert.
            var mapper = collectionPropertyMapper.New();
            return GetOrCreateItem(mapper);
        }

        private ICollectionItemDataMapper ResolveMapperInItem(TItem item, bool throwOnFail)
        {
            if (item is IPropertyAccessInstance item2)
                if (item2.Mapper is ICollectionItemDataMapper mapper)
                    return mapper;
            // With throwOnFail false, a foreign item yields null instead of an exception.
            if (throwOnFail) throw new Exception("Not correct mapper type");
            return null;
        }

        public bool Remove(TItem item)
        {
            var mapper = ResolveMapperInItem(item, true);
            collectionPropertyMapper.Remove(mapper);
            knownInstancesById.Remove(mapper.Id);
            // The removed mapper keeps the Index it had, since only the remaining items are
            // renumbered, so the event reports the position it was removed from.
            RaiseEvents(NotifyCollectionChangedAction.Remove, item, default, mapper.Index);
            return true;
        }

        public void RemoveAt(int index)
        {
            // Resolves through the cached wrapper and removes that wrapper, so the same cache
            // entry is cleared.
            var mapper = collectionPropertyMapper.Items[index];
            var value  = GetOrCreateItem(mapper);
            Remove(value);
        }

        public void MoveToIndex(TItem item, int index)
        {
            var mapper         = ResolveMapperInItem(item, false);
            // The old position is captured before Move renumbers every item, because the Move
            // event needs both positions.
            var currentPointer = mapper.Index;
            collectionPropertyMapper.Move(mapper, index);
            RaiseEvents(NotifyCollectionChangedAction.Move, default, item, index, currentPointer);
        }

        public IReadOnlyList<DataValue> GetSetters(object value)
        {
            // Assigning the container to itself yields no writes. Any other value is rejected, so
            // a collection property cannot be replaced as a whole.
            if (ReferenceEquals(this, value)) return EmptyList<DataValue>.Value;
            throw new Exception("Cannot set to collection properties");
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// Handles changes reported by the inner mapper for headers written elsewhere in the
        /// source.
        /// </summary>
        void ICollectionChangedCallback.CollectionChanged(ICollectionChangeArguments arguments)
        {
            switch (arguments.Operation)
            {
                case CollectionOperationEnum.Add:
                    // The inner mapper already holds the new item, so its wrapper is created or
                    // reused here and announced at the reported index.
                    if (collectionPropertyMapper.TryGet(arguments.ElementId) is { Success: true } itemResult)
                        RaiseEvents(NotifyCollectionChangedAction.Add, default, GetOrCreateItem(itemResult.Value), arguments.Index);
                    break;
                case CollectionOperationEnum.Remove:
                    // A removal is announced only for items that already have a cached wrapper, so
                    // no wrapper is built just to report its removal.
                    if (knownInstancesById.TryGetValue(arguments.ElementId, out var existingItem))
                        RaiseEvents(NotifyCollectionChangedAction.Remove, existingItem, default, arguments.Index);
                    break;
                case CollectionOperationEnum.Move:
                    if (knownInstancesById.TryGetValue(arguments.ElementId, out var itemToMove))
                        RaiseEvents(NotifyCollectionChangedAction.Replace, itemToMove, itemToMove, arguments.Index);
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(dataId.Leaf));
                    break;
            }
        }

        void IDisposable.Dispose()
        {
            // Stops receiving notifications from the inner mapper. The inner mapper stays
            // subscribed to the data source.
            collectionPropertyMapper.UnregisterCallback(this);
        }
    }
}
