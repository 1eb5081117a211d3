/*
 * Builds a document's risk item collections from a risk items schema and binds every item, header
 * and question to values kept in a data value mapper under path-shaped DataIds. One
 * RiskNodeStateHandler is created per GetRiskItemCollections call and shared by all collections
 * built in that call. The handler reads and writes each value and keeps a DataId-to-object table
 * filled as the wrappers are constructed. When the mapper reports changes, it looks up the objects
 * under a lock and raises their PropertyChanged events through the dispatcher. Static helpers
 * build and parse the "risk" and "q" paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Seldavio.Data.Contract;
using Seldavio.Data.Impl;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;

namespace Seldavio.Document.Model.SeldavioDocument {
    [AutoRegister]
    public sealed class RiskItemCollectionFactory : IRiskItemCollectionFactory {

        /// <summary>
        /// Result of splitting a path of the form
        /// risk/schemaProvider/itemProvider/itemId[/rest...]; SubPart holds any segments after the
        /// fourth.
        /// </summary>
        internal sealed record RiskDataIdParts(string SchemaProviderId, SchemaRiskItemId SchemaRiskItemId, DataId SubPart);
        internal sealed record QuestionIdParts(string SchemaProviderId, string QuestionID);

        private readonly IC<IDispatcher> dispatcher;
        private readonly IC<IBinaryCache> binaryCache;

        private const string QUESTION_PREFIX = "q";
        private const string PRE_ANSWER_NOTES_PREFIX = "q_pan";
        public const string RISK_COLLECTION_PRFIX = "risk";

        public RiskItemCollectionFactory(IC<IDispatcher> dispatcher, IC<IBinaryCache> binaryCache) {
            this.dispatcher = dispatcher;
            this.binaryCache = binaryCache;
        }

        /// <summary>
        /// A path needs at least four segments with "risk" first, so risk/P/A/B passes while
        /// risk/P/A does not.
        /// </summary>
        internal static bool IsRiskDataId(DataId dataId)
            => !dataId.IsNullOrEmpty() && dataId.Path.Count > 3 && dataId.Path[0] == RISK_COLLECTION_PRFIX;

        /// <summary>
        /// Example: risk/P/A/B/x/y gives ("P", (A, B), x/y), while risk/P/A/B gives an empty
        /// SubPart. Any id that IsRiskDataId rejects throws.
        /// </summary>
        internal static RiskDataIdParts ResolveRiskDataId(DataId dataId)
            => IsRiskDataId(dataId) ? new(dataId.Path[1], new(dataId.Path[2], dataId.Path[3]), dataId.Path.Count > 4 ? DataId.Create(dataId.Path.Skip(4).ToArray()) : DataId.Empty) : throw new Exception(dataId.GetPath() + " is not a valid RiskDataIdParts");

        /// <summary>
        /// Produces the four-segment root that ResolveRiskDataId parses back with an empty SubPart;
        /// risk source collections are rooted here.
        /// </summary>
        internal static DataId GetRootRiskDataId(string schemaProviderId, SchemaRiskItemId schemaRiskItemId)
            => DataId.Create(RISK_COLLECTION_PRFIX, schemaProviderId, schemaRiskItemId.ProviderId, schemaRiskItemId.ItemId);

        /// <summary>
        /// Requires exactly three segments with a first segment equal to "q". Pre-answer note ids
        /// start with "q_pan", so they never match.
        /// </summary>
        internal static bool IsQuestionData(DataId dataId)
            => dataId.Path.Count == 3 && dataId.Path[0] == QUESTION_PREFIX;

        internal static DataId GetQuestionDataId(string schemaProviderId, string questionId)
            => DataId.Create(QUESTION_PREFIX, schemaProviderId, questionId);

        internal static DataId GetPreAnswerNotesDataId(string schemaProviderId, string questionId)
            => DataId.Create(PRE_ANSWER_NOTES_PREFIX, schemaProviderId, questionId);

        /// <summary>
        /// Inverse of GetQuestionDataId: q/P/Q yields ("P", "Q"); any other shape throws.
        /// </summary>
        internal static QuestionIdParts GetQuestionId(DataId dataId)
            => IsQuestionData(dataId) ? new(dataId.Path[1], dataId.Path[2]) : throw new Exception(dataId.GetPath() + " is not a valid QuestionIdParts");

        /// <summary>
        /// Every collection returned by one call shares a single new state handler, which registers
        /// itself with the given mapper. There is one collection per entry in schema.RiskItemTypes,
        /// in schema order.
        /// </summary>
        IReadOnlyList<IRiskItemCollection> IRiskItemCollectionFactory.GetRiskItemCollections(IDataValueMapperEx valueMapper, IRiskItemsSchema schema) {

            List<IRiskItemCollection> ret = [];

            var stateHandler = new RiskNodeStateHandler(schema.Id, valueMapper, dispatcher.Instance, binaryCache.Instance);

            foreach (var type in schema.RiskItemTypes) {
                ret.Add(new RiskItemCollection(schema, type.Id, stateHandler));
            }

            return ret;

        }

        /// <summary>
        /// Implemented by objects the state handler notifies; they receive the changed DataId and
        /// decide which property event to raise.
        /// </summary>
        private interface IHasEvents {
            void RaiseEvent(DataId id);
        }

        /// <summary>
        /// The item and header lists are built once, when the collection is constructed. The
        /// CollectionChanged accessors discard handlers, so the event never reaches anyone.
        /// </summary>
        private sealed class RiskItemCollection(IRiskItemsSchema schema, RiskItemTypeId type, RiskNodeStateHandler stateHandler) : IRiskItemCollection, INotifyCollectionChanged {

            public IRiskItemsSchema Schema { get; } = schema;

            RiskItemTypeId IRiskItemCollection.Type => type;

            /// <summary>
            /// Constructing each RiskItem wraps its questions and registers callbacks, so building
            /// this list wires the whole item tree to the handler.
            /// </summary>
            IReadOnlyList<IRiskItem> IRiskItemCollection.Items { get; } = [.. schema.GetRiskSchemaOfType(type).RiskItems.Select(x => new RiskItem(schema, x, stateHandler))];

            event NotifyCollectionChangedEventHandler? INotifyCollectionChanged.CollectionChanged { add { } remove { } }

            IReadOnlyList<IRiskItemHeader> IRiskItemCollection.Headers { get; } = [.. schema.GetRiskSchemaOfType(type).Headers.Select(x => new RiskItemHeader(x, stateHandler))];

        }

        /// <summary>
        /// Exposes a schema header's Applicable flag, which is stored inverted as a "na" value in
        /// the mapper.
        /// </summary>
        private sealed class RiskItemHeader : IRiskItemHeader, INotifyPropertyChanged, IHasEvents, IPropertyToDataIdMapper {

            public event PropertyChangedEventHandler? PropertyChanged;

            private readonly ISchemaHeader schemaHeader;
            private readonly RiskNodeStateHandler stateHandler;


            public RiskItemHeader(ISchemaHeader schemaHeader, RiskNodeStateHandler stateHandler) {

                this.schemaHeader = schemaHeader;
                this.stateHandler = stateHandler;

                // Registering under the "na" id routes mapper changes for this header to
                // RaiseEvent; a later registration with the same id replaces this one.
                stateHandler.RegisterCallback(stateHandler.GetNotApplicableDataId(schemaHeader.Id), this);

            }

            public override string ToString() => schemaHeader.ToString();

            ISchemaHeader IRiskItemHeader.SchemaHeader => schemaHeader;

            /// <summary>
            /// The stored value means "not applicable", so both the getter and the setter negate
            /// it.
            /// </summary>
            bool IRiskItemHeader.Applicable {
                get => !stateHandler.GetNotApplicable(schemaHeader.Id);
                set => stateHandler.SetNotApplicable(schemaHeader.Id, !value);
            }

            public DataId GetDataId(string propertyName) {

                switch (propertyName) {

                    case nameof(IRiskItemHeader.Applicable):
                        return stateHandler.GetNotApplicableDataId(schemaHeader.Id);

                    default:
                        return DataId.Empty;

                }

            }

            /// <summary>
            /// Only a change to this header's "na" id raises PropertyChanged for Applicable; other
            /// ids are ignored.
            /// </summary>
            void IHasEvents.RaiseEvent(DataId id) {

                if (DataIdComparer.Instance.Equals(id, (this as IPropertyToDataIdMapper).GetDataId(nameof(IRiskItemHeader.Applicable)))) {
                    PropertyChanged?.Invoke(this, new(nameof(IRiskItemHeader.Applicable)));
                }

            }

        }

        /// <summary>
        /// Wraps a schema question and keeps its answer state and pre-answer notes in the mapper
        /// under the handler's schema provider id.
        /// </summary>
        private sealed class QuestionWrapper : IQuestion, INotifyPropertyChanged, IPropertyToDataIdMapper, IHasEvents {

            public event PropertyChangedEventHandler? PropertyChanged;

            public QuestionWrapper(IRiskItemsSchema schema, ISchemaRiskItem schemaItem, ISchemaQuestion question, RiskNodeStateHandler stateHandler) {

                Schema = schema;
                SchemaItem = schemaItem;
                Question = question;
                this.stateHandler = stateHandler;

                // Registers under q/provider/questionId. Two wrappers with the same question id
                // share one key, so only the last registered one gets events.
                stateHandler.RegisterCallback(this);

            }

            public ISchemaQuestion Question { get; }
            public IRiskItemsSchema Schema { get; }
            public ISchemaRiskItem SchemaItem { get; }

            public AnswerState AnswerState {
                get => stateHandler.GetAnswerState(Question.Id);
                set => stateHandler.SetAnswerState(Question.Id, value);
            }

            public TString Text => Question.Text;

            public string Id => Question.Id;

            public bool IsHeader => Question.IsHeader;

            /// <summary>
            /// The setter normalizes the value with EnsureList before the handler serializes it to
            /// bytes under the "q_pan" id.
            /// </summary>
            public IReadOnlyList<TString> PreAnswerNotes {
                get => stateHandler.GetPreAnswerNotes(Question.Id);
                set => stateHandler.SetPreAnswerNotes(Question.Id, value.EnsureList());
                }

            public string Number => Question.Number;

            /// <summary>
            /// Raises AnswerState for any id because the wrapper is registered only under its
            /// question id; pre-answer note changes raise nothing here.
            /// </summary>
            void IHasEvents.RaiseEvent(DataId id) => PropertyChanged?.Invoke(this, new(nameof(AnswerState)));

            private readonly RiskNodeStateHandler stateHandler;

            DataId IPropertyToDataIdMapper.GetDataId(string propertyName) {

                switch (propertyName) {

                    case nameof(IQuestion.AnswerState):
                        return stateHandler.GetQuestionDataId(Question.Id);

                    default:
                        return DataId.Empty;
                }

            }

        }

        /// <summary>
        /// Wraps one schema risk item, exposing its questions, shared risk source collection, notes
        /// and alert flags backed by the mapper.
        /// </summary>
        private sealed class RiskItem : IRiskItem, IAlertFlagOwner, IAlertFlagReader, IPropertyToDataIdMapper, IHasEvents, INotifyPropertyChanged {

            public event PropertyChangedEventHandler? PropertyChanged;

            public RiskItem(IRiskItemsSchema schema, ISchemaRiskItem schemaItem, RiskNodeStateHandler stateHandler) {

                this.schemaItem = schemaItem;
                this.stateHandler = stateHandler;

                // Questions are wrapped eagerly, and each wrapper registers itself with the
                // handler in its constructor.
                Questions = [.. schemaItem.Questions.Select(x => new QuestionWrapper(schema, schemaItem, x, stateHandler))];

                // Only notes and flags are registered for events here; the risk sources id is not
                // registered by this constructor.
                stateHandler.RegisterCallback(stateHandler.GetNotesDataId(schemaItem.Id), this);
                stateHandler.RegisterCallback(stateHandler.GetAlertFlagMaskId(schemaItem.Id), this);

                // Returns the handler's cached collection, so every RiskItem with the same schema
                // item id gets the same instance.
                RiskSources = stateHandler.GetRiskSources(schemaItem.Id);

            }

            public IReadOnlyList<IQuestion> Questions { get; }
            public IObservableCollection<IRiskSource> RiskSources { get; }

            RiskItemTypeId IRiskItem.Type => schemaItem.RiskItemType;
            ISchemaRiskItem IRiskItem.SchemaItem => schemaItem;
            TString IRiskItem.Title => schemaItem.Name;
            TString IRiskItem.Description => schemaItem.Description;
            bool IRiskItem.DisplayNumber => schemaItem.DisplayNumber;

            /// <summary>
            /// The setter compares with the stored text first, so assigning an unchanged value
            /// writes nothing to the mapper.
            /// </summary>
            public string Notes {
                get => stateHandler.GetNotes(schemaItem.Id);
                set {
                    if (stateHandler.GetNotes(schemaItem.Id) != value) {
                        stateHandler.SetNotes(schemaItem.Id, value);
                    }
                }
            }

            /// <summary>
            /// The mask is kept as an int in the mapper; an unset value reads as 0 through the
            /// handler. The setter skips writing when the int is unchanged.
            /// </summary>
            public AlertFlagEnum AlertFlagMask {
                get => (AlertFlagEnum)stateHandler.GetAlertFlagMask(schemaItem.Id);
                set {
                    var mask = (int)value;
                    if (stateHandler.GetAlertFlagMask(schemaItem.Id) != mask) {
                        stateHandler.SetAlertFlagMask(schemaItem.Id, mask);
                    }
                }
            }

            /// <summary>
            /// Maps property names to the ids used for storage and callbacks; unknown names give
            /// DataId.Empty.
            /// </summary>
            public DataId GetDataId(string propertyName) => propertyName switch {
                "RiskSources" => stateHandler.GetRiskSourcesDataId(schemaItem.Id),
                "Notes" => stateHandler.GetNotesDataId(schemaItem.Id),
                    "AlertFlagMask" => stateHandler.GetAlertFlagMaskId(schemaItem.Id),
                _ => DataId.Empty
            };

            /// <summary>
            /// Does nothing without subscribers; otherwise raises the first property whose id
            /// equals the changed id and stops.
            /// </summary>
            void IHasEvents.RaiseEvent(DataId id) {

                if (PropertyChanged is not null) {
                    foreach (var propertyName in new string[] { "RiskSources", "Notes", "AlertFlagMask" }) {
                        if (DataIdComparer.Instance.Equals(id, GetDataId(propertyName))) {
                            PropertyChanged?.Invoke(this, new(propertyName));
                            return;
                        }
                    }
                }

            }

            private readonly ISchemaRiskItem schemaItem;
            private readonly RiskNodeStateHandler stateHandler;

        }

        /// <summary>
        /// Owns the bridge between wrappers and the mapper. It builds ids, reads and writes values,
        /// caches risk source collections and forwards change notifications.
        /// </summary>
        private sealed class RiskNodeStateHandler : IDataChangedCallback {

            private readonly IRiskItemsSchemaId schemaId;
            private readonly IDataValueMapperEx valueMapper;
            private readonly IDispatcher dispatcher;
            private readonly IBinaryCache binaryCache;

            /// <summary>
            /// IdComparer makes equal schema item ids share one cached collection.
            /// </summary>
            private readonly Dictionary<SchemaRiskItemId, IObservableCollection<IRiskSource>> risksourcecollections = new(IdComparer<SchemaRiskItemId>.Instance);

            public RiskNodeStateHandler(IRiskItemsSchemaId schemaId, IDataValueMapperEx valueMapper, IDispatcher dispatcher, IBinaryCache binaryCache) {

                this.schemaId = schemaId;
                this.valueMapper = valueMapper;
                this.dispatcher = dispatcher;
                this.binaryCache = binaryCache;

                // Registration happens in the constructor, so the mapper can call DataChanged
                // before any wrapper has registered; such changes find no target and are dropped.
                valueMapper.RegisterCallback(this);

            }

            /// <summary>
            /// Keyed by the same q/provider/questionId that GetAnswerState and SetAnswerState use.
            /// An existing entry is overwritten.
            /// </summary>
            public void RegisterCallback(QuestionWrapper questionWrapper) {

                lock (eventCallbacksByPropertyId) {
                    eventCallbacksByPropertyId[RiskItemCollectionFactory.GetQuestionDataId(schemaId.ProviderId, questionWrapper.Id)] = questionWrapper;
                }

            }

            public void RegisterCallback(DataId dataId, IHasEvents target) {

                lock (eventCallbacksByPropertyId) {
                    eventCallbacksByPropertyId[dataId] = target;
                }

            }

            /// <summary>
            /// Unlike question ids, these ids leave out the schema provider id: "notes", "flags" or
            /// "na" followed by the item's provider id and item id.
            /// </summary>
            internal DataId GetNotesDataId(SchemaRiskItemId schemaRiskItemId) => DataId.Create("notes", schemaRiskItemId.ProviderId, schemaRiskItemId.ItemId);
            internal DataId GetAlertFlagMaskId(SchemaRiskItemId schemaRiskItemId) => DataId.Create("flags", schemaRiskItemId.ProviderId, schemaRiskItemId.ItemId);
            internal DataId GetNotApplicableDataId(SchemaHeaderId schemaHeaderId) => DataId.Create("na", schemaHeaderId.ProviderId, schemaHeaderId.ItemId);

            /// <summary>
            /// A missing note reads as an empty string rather than null.
            /// </summary>
            public string GetNotes(SchemaRiskItemId schemaRiskItemId) => valueMapper.Get<string>(GetNotesDataId(schemaRiskItemId)) ?? string.Empty;
            public void SetNotes(SchemaRiskItemId schemaRiskItemId, string notes) => valueMapper.Set<string>(GetNotesDataId(schemaRiskItemId), notes);

            /// <summary>
            /// A missing mask reads as 0, meaning no flags set.
            /// </summary>
            public int GetAlertFlagMask(SchemaRiskItemId schemaRiskItemId) => valueMapper.Get<int?>(GetAlertFlagMaskId(schemaRiskItemId)) ?? 0;
            public void SetAlertFlagMask(SchemaRiskItemId schemaRiskItemId, int mask) => valueMapper.Set<int?>(GetAlertFlagMaskId(schemaRiskItemId), mask);

            public bool GetNotApplicable(SchemaHeaderId schemaHeaderId) => valueMapper.Get<bool>(GetNotApplicableDataId(schemaHeaderId));
            public void SetNotApplicable(SchemaHeaderId schemaHeaderId, bool value) => valueMapper.Set<bool>(GetNotApplicableDataId(schemaHeaderId), value);

            /// <summary>
            /// Returns the last path segment, so q/P/Q yields Q.
            /// </summary>
            public static string GetQuestionId(DataId dataId) => dataId.Leaf;

            public AnswerState GetAnswerState(string questionId) => valueMapper.Get<AnswerState>(RiskItemCollectionFactory.GetQuestionDataId(schemaId.ProviderId, questionId));

            public DataId GetQuestionDataId(string questionId) => RiskItemCollectionFactory.GetQuestionDataId(schemaId.ProviderId, questionId);

            public void SetAnswerState(string questionId, AnswerState state) => valueMapper.Set<AnswerState>(RiskItemCollectionFactory.GetQuestionDataId(schemaId.ProviderId, questionId), state);

            /// <summary>
            /// The lock makes GetOrAdd create at most one collection per schema item id when called
            /// from several threads.
            /// </summary>
            public IObservableCollection<IRiskSource> GetRiskSources(SchemaRiskItemId schemaRiskItemId) {
                lock (risksourcecollections) {
                    return risksourcecollections.GetOrAdd(schemaRiskItemId, () => CreateRiskSourcesCollection(schemaRiskItemId));
                }
            }

            /// <summary>
            /// Deserializes only when a value is set and non-empty, so the zero-length array
            /// written for an empty list reads back as an empty list.
            /// </summary>
            public IReadOnlyList<TString> GetPreAnswerNotes(string questionId) {

                if (valueMapper.GetUntyped(GetPreAnswerNotesDataId(schemaId.ProviderId, questionId), typeof(byte[]), out var isSet) is byte[] value && isSet && value.Length > 0) {
                    return BinarySerializer.FromBytes<IReadOnlyList<TString>>(value);
                } else {
                    return EmptyList<TString>.Value;
                }

            }

            /// <summary>
            /// A null or empty list is stored as a zero-length byte array instead of serialized
            /// bytes.
            /// </summary>
            public void SetPreAnswerNotes(string questionId, IReadOnlyList<TString> list) {

                var id = GetPreAnswerNotesDataId(schemaId.ProviderId, questionId);

                if (list.IsNullOrEmpty()) {
                    valueMapper.Set<byte[]>(id, Array.Empty<byte>());
                } else {
                    valueMapper.Set<byte[]>(id, BinarySerializer.ToBytes<IReadOnlyList<TString>>(list));
                }

            }

            /// <summary>
            /// Targets are collected under the lock and called outside it on the dispatcher.
            /// Changes with no registered target are skipped, and the dispatcher is not used when
            /// nothing matched.
            /// </summary>
            void IDataChangedCallback.DataChanged(IDataChangeArgument arguments) {

                Tuple<IHasEvents?, DataId>[] callbackTargets;

                lock (eventCallbacksByPropertyId) {

                    callbackTargets = [.. arguments.Changes.Select(x => new Tuple<IHasEvents?, DataId>(eventCallbacksByPropertyId.TryGetValue(x.Id, out var ret) ? ret : null, x.Id)).Where(x => x.Item1 is not null)];

                }

                if (callbackTargets.Length > 0) {

                    dispatcher.Invoke(delegate {

                        foreach (var item in callbackTargets) {
                            item.Item1!.RaiseEvent(item.Item2);
                        }

                    });

                }

            }

            /// <summary>
            /// Risk sources live under the four-segment root risk path for this schema's provider
            /// and the item.
            /// </summary>
            internal DataId GetRiskSourcesDataId(SchemaRiskItemId schemaRiskItemId) => GetRootRiskDataId(schemaId.ProviderId, schemaRiskItemId);

            /// <summary>
            /// The container is rooted at the item's risk path. Defaults declared by attributes on
            /// IRiskSource are keyed by a one-segment DataId per property name.
            /// </summary>
            private IObservableCollection<IRiskSource> CreateRiskSourcesCollection(SchemaRiskItemId schemaRiskItemId)
                => new CeCollectionContainer<IRiskSource>(new(GetRootRiskDataId(schemaId.ProviderId, schemaRiskItemId), dispatcher, valueMapper, false, binaryCache, PropertyDefaultValueHelper.GetDefaultsFromAttribute<IRiskSource>().ToDictionary(x => DataId.Create(x.Key), x => x.Value, DataIdComparer.Instance)));

            /// <summary>
            /// Shared by both RegisterCallback overloads and DataChanged, always accessed under a
            /// lock on itself. Each id holds one target, and the last one registered wins.
            /// </summary>
            private readonly Dictionary<DataId, IHasEvents> eventCallbacksByPropertyId = new(DataIdComparer.Instance);
        }

    }

}
