/*
 * Adapts legacy XML model objects to the document interfaces by wrapping a RiskItem as an
 * IRiskItem, and by routing DataId reads and writes, keyed by the DataId leaf, to properties found
 * by reflection. Each mapper subset and collection item factory takes the subsets built before it
 * and skips every property they already handle, so the specialized subsets must exist before the
 * one-on-one and fallback ones that pick up the rest. CollectionItemFactorySubsetProxy sends each
 * element-creation request to the single subset that claims the collection's property name.
 * Reference-typed properties and risk sources become interface instances through
 * XmlDocInstanceResolver. Collections are exposed through wrappers and are never replaced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Objects;

namespace Seldavio.Document.Model.FileFormat.LegacyXml;

#nullable disable
public sealed partial class XmlMigrationHelper
{
    private sealed partial class RiskItemCollectionMapper : DataValueMapperSubsetBase
    {
        private partial record RiskItemCollection : IRiskItemCollection
        {
            public event NotifyCollectionChangedEventHandler CollectionChanged;

            public IReadOnlyList<IRiskItemHeader> Headers { get; init; }
        }

        /// <summary>
        /// Presents a RiskItem through IRiskItem: title, description and numbering come from the
        /// schema, while answers and risk sources stay on the wrapped item.
        /// </summary>
        private sealed class RiskItemWrapper : IRiskItem
        {
            private readonly ISchemaRiskItem schema;

            public RiskItemWrapper(RiskItem item, ISchemaRiskItem schema, XmlDocInstanceResolver xmlDocInstanceResolver)
            {
                this.schema = schema;
                Type = new("defaultTypes", item.Type);
                // The schema's real questions set how many QuestionWrappers are built; wrapper i
                // pairs realQuesions[i] with item.QuestionAnswers[i], so the item needs at least
                // as many answers as there are real questions or the answer indexer fails.
                IReadOnlyList<ISchemaQuestion> realQuesions = schema.GetRealQuestions();

                // Built once with ToArray, so each wrapper keeps its fixed index; with three real
                // questions, indexes 0, 1 and 2 each read the matching answer slot.
                Questions = Enumerable.Range(0, realQuesions.Count).Select(x => new QuestionWrapper(x, item, realQuesions)).ToArray();
                // Wraps the item's own RiskSources collection rather than a copy, so its contents
                // track the item.
                RiskSources = new RiskSourcesCollectionWrapper(item, xmlDocInstanceResolver);
            }

            public IReadOnlyList<IQuestion> Questions { get; }

            public IObservableCollection<IRiskSource> RiskSources { get; }

            public RiskItemTypeId Type { get; }

            public TString Title => schema.Name;

            public TString Description => schema.Description;

            public bool DisplayNumber => schema.DisplayNumber;

            ISchemaRiskItem IRiskItem.SchemaItem => schema;

            /// <summary>
            /// Notes and AlertFlagMask are held only on this wrapper and are not written to the
            /// wrapped RiskItem.
            /// </summary>
            public string Notes { get; set; }

            public AlertFlagEnum AlertFlagMask { get; set; }

            /// <summary>
            /// Exposes RiskSource elements as IRiskSource in one direction only: reading converts
            /// through the resolver, while creating or converting back throws.
            /// </summary>
            private sealed class RiskSourcesCollectionWrapper : ObservableCollectionWrapperBase<IRiskSource, RiskSource>
            {
                private XmlDocInstanceResolver xmlDocInstanceResolver;

                public RiskSourcesCollectionWrapper(RiskItem item, XmlDocInstanceResolver xmlDocInstanceResolver)
                    : base(item.RiskSources)
                {
                    this.xmlDocInstanceResolver = xmlDocInstanceResolver;
                }

                public override IRiskSource New()
                {
                    // Creating elements through this wrapper is rejected, so the exposed risk
                    // source list cannot grow through New.
                    throw new InvalidOperationException("cannot add xml risk sources");
                }

                protected override RiskSource CastOrThrow(IRiskSource value)
                {
                    // Any base operation that must turn an IRiskSource back into a RiskSource ends
                    // here with an exception, because the resolver's instances are a different
                    // implementation.
                    throw new(
                        "It is not possible to cast back to RiskSource since it is no the same implementation. However, this method is never called during migration... I hope");
                }

                protected override IRiskSource CastOrThrow(RiskSource value)
                {
                    // Each RiskSource read from the list is handed to the resolver, which supplies
                    // the IRiskSource instance to expose.
                    IRiskSource forFullNav = xmlDocInstanceResolver.GetInstance<IRiskSource>(value);
                    return forFullNav;
                }
            }

            /// <summary>
            /// Presents one question by position: text, id, header flag and number come from the
            /// schema question, and the answer comes from the item's answer list.
            /// </summary>
            private sealed class QuestionWrapper : IQuestion
            {
                private int index;
                private RiskItem item;
                private readonly IReadOnlyList<ISchemaQuestion> realQuesions;

                public QuestionWrapper(int index, RiskItem item, IReadOnlyList<ISchemaQuestion> realQuesions)
                {
                    this.index = index;
                    this.item = item;
                    this.realQuesions = realQuesions;
                }

                public AnswerState AnswerState
                {
                    // Reads and writes go straight to the item's answer entry at the same index,
                    // so changes show up on the RiskItem immediately.
                    get => item.QuestionAnswers[index].Answer;
                    set => item.QuestionAnswers[index].Answer = value;
                }

                public TString Text => realQuesions[index].Text;

                public string Id => realQuesions[index].Id;

                public bool IsHeader => realQuesions[index].IsHeader;

                IReadOnlyList<TString> IQuestion.PreAnswerNotes
                {
                    // Always empty here; assigning through the interface throws.
                    get => Seldavio.Toolbox.Collections.EmptyList<TString>.Value;
                    set => throw new("Cannot set PreAnswerNotes in this context");
                }

                string IQuestion.Number => realQuesions[index].Number;
            }
        }
    }

    /// <summary>
    /// Combines several collection item factories into one and dispatches CreateElement to the
    /// subset that claims the given collection property name.
    /// </summary>
    private sealed class CollectionItemFactorySubsetProxy : ICollectionItemFactorySubset
    {
        private readonly IReadOnlyDictionary<string, ICollectionItemFactorySubset> subsetByProperty;

        public CollectionItemFactorySubsetProxy(IReadOnlyList<ICollectionItemFactorySubset> subsets)
        {
            // Maps each handled property name to its subset. If subset A claims X and Y and subset
            // B also claims Y, construction throws on Y.
            Dictionary<string, ICollectionItemFactorySubset> asDict = new();
            foreach (ICollectionItemFactorySubset subset in subsets)
            foreach (string handled in subset.HandledProperties)
            {
                // Checked before assignment because the dictionary indexer would otherwise
                // silently let the later subset win.
                if (asDict.TryGetValue(handled, out ICollectionItemFactorySubset _))
                    throw new("The property " + handled + " is handled by more than one subset");
                asDict[handled] = subset;
            }

            subsetByProperty = asDict;
        }

        /// <summary>
        /// Reports the union of all claimed names, one entry per name.
        /// </summary>
        IReadOnlyList<string> ICollectionItemFactorySubset.HandledProperties => subsetByProperty.Keys.EnsureList();


        /// <summary>
        /// An unknown collectionPropertyName makes the dictionary indexer throw
        /// KeyNotFoundException.
        /// </summary>
        [Toolbox.WorkInProgress.FixLater("Handle if property name is missing")]
        TItem ICollectionItemFactory.CreateElement<TItem>(object parent, string collectionPropertyName) => subsetByProperty[collectionPropertyName]
            .CreateElement<TItem>(parent, collectionPropertyName);
    }

    /// <summary>
    /// Maps every public property of RiskAssessmentOptions, by name, onto the document's
    /// RiskAssessmentOptions object through reflection.
    /// </summary>
    private sealed class RiskAssessmentMappingSubset : DataValueMapperSubsetBase
    {
        private readonly SeldavioDocument document;
        private readonly IReadOnlyDictionary<string, PropertyInfo> riskAssessmentProperties;

        public RiskAssessmentMappingSubset(SeldavioDocument document)
        {
            this.document = document;
            riskAssessmentProperties = typeof(RiskAssessmentOptions).GetProperties().ToDictionary(x => x.Name);
            // Advertises one DataId per option property name, which lets later subsets skip these
            // names.
            HandledData = riskAssessmentProperties.Keys.Select(x => DataId.Create(x)).EnsureList();
        }

        public override IReadOnlyList<DataId> HandledData { get; }

        public override DataId GetFullPropertyPath(DataId notUsed) => throw new NotImplementedException();

        public override object Get(DataId data, Type type)
        {
            // Only data.Leaf is looked up, so DataIds that differ elsewhere but share a leaf reach
            // the same option property.
            if (riskAssessmentProperties.TryGetValue(data.Leaf, out PropertyInfo info))
                return info.GetValue(document.RiskAssessmentOptions);

            throw new(data.Leaf + " is not a RiskAssessmentOption");
        }

        public override void Set(DataId data, Type type, object value)
        {
            if (riskAssessmentProperties.TryGetValue(data.Leaf, out PropertyInfo info))
            {
                // The value must suit the property's type, or PropertyInfo.SetValue throws.
                info.SetValue(document.RiskAssessmentOptions, value);
                return;
            }

            throw new(data.Leaf + " is not a RiskAssessmentOption");
        }
    }

    /// <summary>
    /// Maps each property of TTarget, inherited ones included, that no other subset claims onto the
    /// same-named property of the source object.
    /// </summary>
    private sealed class OneOnOnePropertyMapperSubset<TTarget> : DataValueMapperSubsetBase
    {
        private interface IPropertyMapper
        {
            object Get();
            void Set(object value);
        }

        /// <summary>
        /// string and ImmutableDataId are passed through directly like value types instead of being
        /// resolved into other instances.
        /// </summary>
        private static readonly HashSet<Type> forcedValueTypes = new(new Type[] { typeof(string), typeof(ImmutableDataId) });
        private readonly IReadOnlyDictionary<string, IPropertyMapper> oneOnOneProperties;
        private readonly object source;

        public OneOnOnePropertyMapperSubset(object source, IReadOnlyList<IDataValueMapperSubset> allOtherSubsets,
            XmlDocInstanceResolver xmlDocInstanceResolver)
        {
            // Leaves already claimed by the earlier subsets; these target properties are left to
            // those subsets.
            HashSet<string> ignoredProperties =
                allOtherSubsets.SelectMany(x => x.HandledData.Select(a => a.Leaf)).ToHashSet();

            Dictionary<string, PropertyInfo> propertyByName = source.GetType().GetProperties().ToDictionary(x => x.Name);
            Dictionary<string, IPropertyMapper> mappingBetweenAnComprehendible = new();
            foreach (PropertyInfo targetProperty in typeof(TTarget).GetPropertiesWithInheritance()
                         .Where(x => !ignoredProperties.Contains(x.Name)))
            {
                // Every remaining target property needs a same-named source property, or
                // construction fails and names both types.
                if (!propertyByName.TryGetValue(targetProperty.Name, out PropertyInfo sourceProperty))
                    throw new(
                        $"Cannot find property {typeof(TTarget)}.{targetProperty.Name} in Source of type {source.GetType().FullName}");
                if (sourceProperty.PropertyType.IsValueType || forcedValueTypes.Contains(sourceProperty.PropertyType))
                    mappingBetweenAnComprehendible[targetProperty.Name] =
                        new ValueTypePropertyMapper(source, sourceProperty);
                else
                {
                    // The nested generic class also carries the outer TTarget parameter, so it
                    // needs two type arguments: TTarget and the target property's type.
                    Type genericTypeOfMapper = typeof(ReferenceTypePropertyMapper<>).MakeGenericType(typeof(TTarget), targetProperty.PropertyType);
                    ConstructorInfo ctor = genericTypeOfMapper.GetConstructor(new[] { typeof(PropertyInfo), typeof(object), typeof(XmlDocInstanceResolver) });
                    // The reference mapper resolves its instance here, once, so later changes to
                    // the source property are not seen by Get.
                    IPropertyMapper mapper = ctor.Invoke(new[] { sourceProperty, source, xmlDocInstanceResolver }) as IPropertyMapper;
                    mappingBetweenAnComprehendible[targetProperty.Name] = mapper;
                }
            }

            oneOnOneProperties = mappingBetweenAnComprehendible;
            // Advertises exactly the names that received a mapper.
            HandledData = oneOnOneProperties.Keys.Select(x => DataId.Create(x)).EnsureList();
            this.source = source;
        }

        public override DataId GetFullPropertyPath(DataId notUsed) => throw new NotImplementedException();

        public override IReadOnlyList<DataId> HandledData { get; }

        /// <summary>
        /// Dispatch by leaf; an unclaimed leaf throws KeyNotFoundException from the dictionary.
        /// </summary>
        public override object Get(DataId dataId, Type type) => oneOnOneProperties[dataId.Leaf].Get();

        public override void Set(DataId dataId, Type type, object value) => oneOnOneProperties[dataId.Leaf].Set(value);

        private sealed class ValueTypePropertyMapper : IPropertyMapper
        {
            private readonly object source;
            private readonly PropertyInfo property;

            public ValueTypePropertyMapper(object source, PropertyInfo property)
            {
                this.source = source;
                this.property = property;
            }

            /// <summary>
            /// Reads and writes the source property live on each call.
            /// </summary>
            public object Get() => property.GetValue(source);

            public void Set(object value) => property.SetValue(source, value);
        }

        private sealed class ReferenceTypePropertyMapper<T> : IPropertyMapper
        {
            private readonly T instance;

            public ReferenceTypePropertyMapper(PropertyInfo sourceProperty, object source,
                XmlDocInstanceResolver xmlDocInstanceResolver)
            {
                object resultOfGetterOfInstance = sourceProperty.GetValue(source);
                // The source property's current value is converted by the resolver into a T, which
                // Get then always returns.
                instance = xmlDocInstanceResolver.GetInstance<T>(resultOfGetterOfInstance);
            }

            public object Get() => instance;

            /// <summary>
            /// Reference properties are read-only through this mapper.
            /// </summary>
            public void Set(object value) => throw new("Cannot set reference properties");
        }
    }

    /// <summary>
    /// Catches the ObservableCollection properties of the source that no other factory claims, and
    /// creates their elements through reflection.
    /// </summary>
    private sealed class FallbackCollectionItemFactory : ICollectionItemFactorySubset
    {
        private readonly IReadOnlyList<string> handled;

        public FallbackCollectionItemFactory(object source, IReadOnlyList<ICollectionItemFactorySubset> allOtherSubsets)
        {
            // Names claimed by earlier factories are excluded so that the proxy does not see
            // duplicate claims.
            HashSet<string> ignored = allOtherSubsets.SelectMany(x => x.HandledProperties).ToHashSet();
            handled = source.GetType().GetProperties()
                .Where(x => !ignored.Contains(x.Name) && x.PropertyType.IsGenericTypeOf(typeof(ObservableCollection<>)))
                .Select(x => x.Name).EnsureList();
        }

        IReadOnlyList<string> ICollectionItemFactorySubset.HandledProperties => handled;

        TItem ICollectionItemFactory.CreateElement<TItem>(object parent, string collectionPropertyName)
        {
            // A public parameterless constructor is tried first.
            ConstructorInfo toInvoke = typeof(TItem).GetConstructor(Array.Empty<Type>());
            if (toInvoke is not null)
                return (TItem)toInvoke.Invoke(Array.Empty<object>());

            // Otherwise a public constructor taking the parent's runtime type is tried; a null
            // parent skips this step.
            if (parent is not null)
            {
                toInvoke = typeof(TItem).GetConstructor(new[] { parent.GetType() });
                if (toInvoke is not null)
                    return (TItem)toInvoke.Invoke(new[] { parent });
            }

            // Reached when neither constructor shape exists on TItem.
            throw new("Cannot resolve constructor for " + typeof(TItem).FullName);
        }
    }

    /// <summary>
    /// Exposes each source ObservableCollection&lt;S&gt; that matches a TTarget property typed as
    /// IObservableCollection&lt;T&gt; as a wrapper typed as T, with new elements built by the given
    /// factory.
    /// </summary>
    private class CollectionTypeConverterMapperSubset<TTarget> : DataValueMapperSubsetBase
    {
        private interface ICollectionMapper
        {
            object Collection { get; }
        }

        private readonly Dictionary<string, ICollectionMapper> mappersByName = new();

        public CollectionTypeConverterMapperSubset(object sourceObject, ICollectionItemFactory collectionItemFactory,
            IReadOnlyList<string> ignoredProperties)
        {
            Dictionary<string, PropertyInfo> sourceAccesses = sourceObject.GetType().GetProperties().ToDictionary(x => x.Name);
            HashSet<string> ignore = ignoredProperties.EnsureList().ToHashSet();
            foreach (PropertyInfo targetAccess in typeof(TTarget).GetPropertiesWithInheritance().Where(x => !ignore.Contains(x.Name)))
            {
                // Non-collection target properties are skipped here; the ignore list does not need
                // to name them.
                if (targetAccess.PropertyType.IsGenericTypeOf(typeof(IObservableCollection<>)))
                {
                    if (!sourceAccesses.TryGetValue(targetAccess.Name, out PropertyInfo sourceProperty))
                        throw new(
                            $"{sourceObject.GetType().FullName} is expected to implement a property called {targetAccess.Name}");

                    // A same-named source property of another collection type is silently left
                    // unmapped and so does not appear in HandledData.
                    if (sourceProperty.PropertyType.IsGenericTypeOf(typeof(ObservableCollection<>)))
                    {
                        Type sourceType = sourceProperty.PropertyType.GetGenericArguments()[0];
                        Type targetType = targetAccess.PropertyType.GetGenericArguments()[0];
                        // Three type arguments: the outer TTarget, then the source and target
                        // element types. MakeGenericType throws ArgumentException if the source
                        // element type does not satisfy TSource : TResult.
                        ConstructorInfo ctor = typeof(CollectionMapper<,>).MakeGenericType(typeof(TTarget), sourceType, targetType)
                            .GetConstructor(new[] { typeof(PropertyInfo), typeof(object), typeof(ICollectionItemFactory) });

                        mappersByName[targetAccess.Name] =
                            ctor.Invoke(new[] { sourceProperty, sourceObject, collectionItemFactory }) as ICollectionMapper;
                    }
                }
            }

            HandledData = mappersByName.Keys.Select(x => DataId.Create(x)).EnsureList();
        }

        public override DataId GetFullPropertyPath(DataId notused) => throw new NotImplementedException();

        public override IReadOnlyList<DataId> HandledData { get; }

        /// <summary>
        /// Returns the wrapper built at construction, so callers share one collection object per
        /// property.
        /// </summary>
        public override object Get(DataId dataId, Type type) => mappersByName[dataId.Leaf].Collection;

        /// <summary>
        /// Collection properties are exposed only by reference; their contents change through the
        /// wrapper itself.
        /// </summary>
        public override void Set(DataId dataId, Type type, object value) =>
            throw new("Cannot set to collection properties");

        private sealed class CollectionMapper<TSource, TResult> : ICollectionMapper
            where TSource : class, TResult where TResult : class
        {
            public CollectionMapper(PropertyInfo sourceProperty, object source,
                ICollectionItemFactory collectionItemFactory)
            {
                // Wraps the collection instance the source property holds at construction time.
                Collection = new ObservableCollectionWrapperOfInheritedType<TResult, TSource>(
                    (ObservableCollection<TSource>)sourceProperty.GetValue(source),
                    () => collectionItemFactory.CreateElement<TSource>(source, sourceProperty.Name));
            }

            public object Collection { get; }
        }
    }

    private interface ICollectionItemFactory
    {
        /// <summary>
        /// Builds one element for the named collection on the given parent.
        /// </summary>
        TItem CreateElement<TItem>(object parent, string collectionPropertyName);
    }

    private interface ICollectionItemFactorySubset : ICollectionItemFactory
    {
        /// <summary>
        /// Names of the collection properties this factory answers for; the proxy requires them to
        /// be unique across subsets.
        /// </summary>
        IReadOnlyList<string> HandledProperties { get; }
    }

    /// <summary>
    /// Joins IRiskSource with change notification and a RiskSource exposed as Original.
    /// </summary>
    private interface IRiskSourceEx : IRiskSource, INotifyPropertyChanged
    {
        RiskSource Original { get; }
    }
}
#nullable restore
