/*
 * Exposes a document loaded from legacy XML through the typed interfaces used during migration.
 * The property mappers each answer one data id with a value fixed at construction and ignore
 * writes. The container caches one typed wrapper per property name over a document's
 * ObservableCollection, and the wrapper converts elements on the way in and out while keeping the
 * source list as the only storage. The risk item mapper builds all risk item collections once, in
 * its constructor, from the schema for the document's questions version. Any items missing from
 * the document's own lists are appended to those lists, so later reads of the document see them
 * too.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Document.Model.FileFormat.LegacyXml;

public sealed partial class XmlMigrationHelper
{
    public partial class XmlDocInstanceResolver
    {
        private sealed partial record SpecificResolver;

        /// <summary>
        /// Pairs a parent type with a function that builds an item factory from an object of that
        /// type.
        /// </summary>
        private sealed record SpecificCollectionItemFactory(Type ParentType, Func<object, ICollectionItemFactorySubset> FactoryFactory);

        private sealed class OriginalRiskSourceMapperSubset : SpecificPropertyMapperBase
        {
            /// <summary>
            /// Answers the "Original" data id with the RiskSource given here.
            /// </summary>
            public OriginalRiskSourceMapperSubset(RiskSource original) : base(original, "Original")
            {
            }
        }

        private sealed class ProviderIdSeldavioDocumentMapperSubset : SpecificPropertyMapperBase
        {
            /// <summary>
            /// Answers the "ProviderId" data id with the fixed string "xmlDoc".
            /// </summary>
            public ProviderIdSeldavioDocumentMapperSubset() : base("xmlDoc", "ProviderId")
            {
            }
        }

        /// <summary>
        /// Base for mappers that handle exactly one data id and always return the same stored
        /// object.
        /// </summary>
        private abstract class SpecificPropertyMapperBase : DataValueMapperSubsetBase
        {
            private object specificValue;

            protected SpecificPropertyMapperBase(object specificValue, string name)
            {
                this.specificValue = specificValue;
                // The single handled id comes from the name, so each subclass covers one property
                // and nothing else.
                HandledData = CollectionUtil.ToSingleElementArray(DataId.Create(name));
            }

            public override IReadOnlyList<DataId> HandledData { get; }

            public override object Get(DataId dataId, Type type)
            {
                // The requested id and type are ignored; callers get the stored object as it is,
                // with no conversion.
                return specificValue;
            }

            /// <summary>
            /// Writes are discarded, so the mapped value stays what the constructor received.
            /// </summary>
            public override void Set(DataId dataId, Type type, object? value)
            {
            }

            public override DataId GetFullPropertyPath(DataId notUsed) => throw new NotImplementedException();
        }
    }

    private sealed class ObservableCollectionContainer
    {
        /// <summary>
        /// Keyed by property name only; access is serialized by locking this dictionary.
        /// </summary>
        private readonly Dictionary<string, object> collections = new();

        public IObservableCollection<T> GetOrAdd<T, TSource>(string propertyName, ObservableCollection<TSource> source, Func<TSource> newItemFactory) where T : class where TSource : class, T
        {
            lock (collections)
            {
                // On a later call with the same name, the stored wrapper is returned and the
                // source and factory passed in are not used.
                if (!collections.TryGetValue(propertyName, out var result))
                {
                    result = new ObservableCollectionWrapperOfInheritedType<T, TSource>(source, newItemFactory);
                    collections.Add(propertyName, result);
                }

                // If the same name was first requested with a different T, this cast throws.
                return (IObservableCollection<T>)result;
            }
        }
    }

    /// <summary>
    /// Presents an ObservableCollection of TSource as a collection of TResult, with subclasses
    /// supplying the conversion in both directions.
    /// </summary>
    public abstract class ObservableCollectionWrapperBase<TResult, TSource>(ObservableCollection<TSource> source) : IObservableCollection<TResult>
    {
        protected abstract TSource CastOrThrow(TResult value);

        protected abstract TResult CastOrThrow(TSource value);

        public TResult this[int index]
        {
            // Items are converted on each access and not cached, so the source list stays the only
            // state.
            get => CastOrThrow(ob[index]);
            set => ob[index] = CastOrThrow(value);
        }

        public int Count => ob.Count;

        public bool IsReadOnly => ((ICollection<TSource>)ob).IsReadOnly;

        /// <summary>
        /// Handlers are attached to the source collection itself, so events carry the source as
        /// sender, not the wrapper.
        /// </summary>
        public virtual event System.Collections.Specialized.NotifyCollectionChangedEventHandler? CollectionChanged
        {
            add => ob.CollectionChanged += value;
            remove => ob.CollectionChanged -= value;
        }

        public virtual event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged
        {
            add => ((System.ComponentModel.INotifyPropertyChanged)ob).PropertyChanged += value;
            remove => ((System.ComponentModel.INotifyPropertyChanged)ob).PropertyChanged -= value;
        }

        private ObservableCollection<TSource> ob = source;

        public void Add(TResult item)
        {
            ob.Add(CastOrThrow(item));
        }

        public void Clear()
        {
            // Clear, RemoveAt and Count need no conversion and act on the source directly.
            ob.Clear();
        }

        public bool Contains(TResult item)
        {
            return ob.Contains(CastOrThrow(item));
        }

        public IEnumerator<TResult> GetEnumerator()
        {
            // Each element is converted lazily while enumerating, so changing the source during
            // enumeration fails as it would for the source itself.
            return ob.Select(x => CastOrThrow(x)).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int IndexOf(TResult item)
        {
            return ob.IndexOf(CastOrThrow(item));
        }

        public void MoveToIndex(TResult item, int index)
        {
            // The current position is looked up first; for an item not in the list IndexOf gives
            // -1, which Move rejects.
            ob.Move(ob.IndexOf(CastOrThrow(item)), index);
        }

        public void Insert(int index, TResult item)
        {
            ob.Insert(index, CastOrThrow(item));
        }

        public bool Remove(TResult item)
        {
            return ob.Remove(CastOrThrow(item));
        }

        public void RemoveAt(int index)
        {
            ob.RemoveAt(index);
        }

        public void CopyTo(TResult[] array, int arrayIndex)
        {
            // Converts every element into a temporary array before copying, so the target receives
            // TResult values.
            ob.Select(x => CastOrThrow(x)).ToArray().CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Creates an item for the caller without adding it to the collection.
        /// </summary>
        public abstract TResult New();
    }

    /// <summary>
    /// Wrapper for the case where TSource derives from TResult, so reading needs no real
    /// conversion.
    /// </summary>
    private sealed class ObservableCollectionWrapperOfInheritedType<TResult, TSource>(ObservableCollection<TSource> source, Func<TSource> newItemFactory)
        : ObservableCollectionWrapperBase<TResult, TSource>(source) where TResult : class where TSource : class, TResult
    {
        private Func<TSource> newItemFactory = newItemFactory;

        protected override TSource CastOrThrow(TResult value)
        {
            // Incoming items go through EnsureSpecificImplementation before reaching the source
            // list.
            return value.EnsureSpecificImplementation<TSource, TResult>();
        }

        protected override TResult CastOrThrow(TSource value)
        {
            // The constraint TSource : TResult makes this an implicit upcast.
            return value;
        }

        public override TResult New()
        {
            return newItemFactory();
        }
    }

    private sealed partial class RiskItemCollectionMapper : DataValueMapperSubsetBase
    {
        /// <summary>
        /// One risk item type paired with the document list that stores its items.
        /// </summary>
        public sealed record RiskItemSet(RiskItemTypeId Id, ObservableCollection<RiskItem> Items);

        private sealed record RiskItemHeader(ISchemaHeader SchemaHeader) : IRiskItemHeader
        {
            /// <summary>
            /// Every header starts as applicable, and setting the property does not raise
            /// PropertyChanged here.
            /// </summary>
            public bool Applicable { get; set; } = true;

            public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
        }

        private partial record RiskItemCollection(RiskItemTypeId Type, IReadOnlyList<IRiskItem> Items, IReadOnlyList<IRiskItemHeader> Headers) : IRiskItemCollection;

        public RiskItemCollectionMapper(SeldavioDocument document, XmlDocInstanceResolver xmlDocInstanceResolver, IRiskItemsSchemaManager riskItemsSchemaManager)
        {
            // Built eagerly, so constructing the mapper already appends missing items to the
            // document.
            theCollection = GetCollection(document, document.questionsVersion, xmlDocInstanceResolver, riskItemsSchemaManager);
            HandledData = CollectionUtil.ToSingleElementArray(DataId.Create(nameof(ISeldavioDocument.RiskItemCollections)));
        }

        public override IReadOnlyList<DataId> HandledData { get; }

        public override object Get(DataId notused, Type type)
        {
            return theCollection;
        }

        public override void Set(DataId notused, Type type, object? value)
        {
            // The collections are derived from the document and the schema, so assigning them is
            // rejected.
            throw new Exception("Cannot set this property");
        }

        public override DataId GetFullPropertyPath(DataId notUsed) => throw new NotImplementedException();

        private readonly IReadOnlyList<IRiskItemCollection> theCollection;

        public static IReadOnlyList<RiskItemSet> GetRiskItemSets(SeldavioDocument document)
        {
            // A fixed list of twelve pairs; a type left out here gets no collection from
            // GetCollection.
            return
            [
                new(DefaultRiskItemTypes.MD1, document.RiskItemsMD1),
                new(DefaultRiskItemTypes.MD2, document.RiskItemsMD2),
                new(DefaultRiskItemTypes.MD3, document.RiskItemsMD3),
                new(DefaultRiskItemTypes.MD4, document.RiskItemsMD4),
                new(DefaultRiskItemTypes.MD5, document.RiskItemsMD5),
                new(DefaultRiskItemTypes.MD6, document.RiskItemsMD6),

                new(DefaultRiskItemTypes.USE_OF_WE_AFS_A, document.RiskItemsWE_AFS_A),
                new(DefaultRiskItemTypes.USE_OF_WE_AFS_IA, document.RiskItemsWE_AFS_IA),
                new(DefaultRiskItemTypes.USE_OF_WE_AFS_B, document.RiskItemsWE_AFS_B),

                new(DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES, document.RiskItemsWE_DIR_Articles),
                new(DefaultRiskItemTypes.USE_OF_WE_DIR_1, document.RiskItemsWE_DIR_1),
                new(DefaultRiskItemTypes.USE_OF_WE_DIR_2, document.RiskItemsWE_DIR_2)
            ];
        }

        private static IReadOnlyList<IRiskItemCollection> GetCollection(
            SeldavioDocument document, string questionVersion, XmlDocInstanceResolver xmlDocInstanceResolver, IRiskItemsSchemaManager riskItemsSchemaManager)
        {
            // The schema is chosen by the document's questions version; GetOrThrow makes an
            // unknown version fail here.
            var schema = riskItemsSchemaManager.GetSchema(MD2006RiskItemsSchema.GetRiskItemsSchemaId(questionVersion)).GetOrThrow();
            // One collection per set, in the order given by GetRiskItemSets.
            return GetRiskItemSets(document).Select(x =>
            {
                return CreateRiskItemColleciton(schema, x.Id, x.Items, xmlDocInstanceResolver);
            }).ToArray();
        }

        /// <summary>
        /// Schema items and stored items are matched by position only: the i-th schema item is
        /// wrapped with the i-th stored item, and numbers are not compared.
        /// </summary>
        private static IRiskItemCollection CreateRiskItemColleciton(IRiskItemsSchema schema, RiskItemTypeId type, ObservableCollection<RiskItem> source, XmlDocInstanceResolver xmlDocInstanceResolver)
        {
            var typeSchema = schema.GetRiskSchemaOfType(type);
            var schemaItems = typeSchema.RiskItems;
            var i = 0;
            List<IRiskItem> items = [];
            foreach (var schemaItem in schemaItems)
            {
                RiskItem currentItem;
                // If the document holds fewer items than the schema, the missing ones are created;
                // for example, with five schema items and three stored, items 3 and 4 are built
                // and appended, leaving five.
                if (source.Count <= i)
                {
                    currentItem = new()
                    {
                        Index = i,
                        Number = schemaItem.Number,
                        Type = type.ItemId
                    };

                    // A new item gets one empty answer per real question of its schema item.
                    foreach (var question in schemaItem.GetRealQuestions())
                    {
                        currentItem.QuestionAnswers.Add(new QuestionAnswer(question.Id));
                    }
                    source.Add(currentItem);
                }
                else
                {
                    // Stored items beyond the schema's count are kept in the document but never
                    // wrapped.
                    currentItem = source[i];
                }


                items.Add(new RiskItemWrapper(currentItem, schemaItem, xmlDocInstanceResolver));
                ++i;
            }

            // Each schema header is wrapped fresh, so header applicability is not read from the
            // document.
            return new RiskItemCollection(type, items, typeSchema.Headers.Select(x => new RiskItemHeader(x)).ToArray());
        }
    }
}
