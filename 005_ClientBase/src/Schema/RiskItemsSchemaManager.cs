/*
 * Routes risk-item schema requests to providers looked up by provider id, and caches two lookups
 * built from whole schemas. Schema, current-id and update-version queries all resolve the provider
 * through GetProvider and pass its failed result on when the id is unknown. Question hierarchies
 * sit in a lock-guarded dictionary keyed by provider, version and question id, and every question
 * of a schema is filled in on the first miss. Risk items are cached per schema id in a concurrent
 * dictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Seldavio.Toolbox;
using System.Linq;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Document.Model.Schema
{
    [AutoRegister]
    [Reuse("alla schema-typer och -implementationer borde gå att återanvända i en icke-Wpf-applikation")]
    public sealed class RiskItemsSchemaManager : IRiskItemsSchemaManager
    {
        /// <summary>
        /// One shared comparer instance, used as the key comparer for the question hierarchy cache.
        /// </summary>
        private static readonly QuestionKeyComparer comparer = new QuestionKeyComparer();
        private sealed record QuestionKey(string ProviderId, string Version, string QuestionId);

        private sealed class QuestionKeyComparer : EqualityComparerBase<QuestionKey>
        {
            public QuestionKeyComparer() : base((QuestionKey)null)
            {
            }

            protected override bool AreNonNullEqual(QuestionKey x, QuestionKey y)
            {
                // Compares all three parts with string equality, so a null part matches only
                // another null.
                return x.QuestionId == y.QuestionId && x.Version == y.Version && x.ProviderId == y.ProviderId;
            }

            protected override int GetNonNullHashCode(QuestionKey obj)
            {
                // Null parts hash as 0, and the XOR ignores field order, so ("a","b","c") and
                // ("c","b","a") share a hash; AreNonNullEqual still tells them apart.
                return (obj.QuestionId?.GetHashCode() ?? 0) ^ (obj.ProviderId?.GetHashCode() ?? 0) ^ (obj.Version?.GetHashCode() ?? 0);
            }
        }

        /// <summary>
        /// The provider dictionary is only built when first needed by GetProvider or GetCreatable.
        /// </summary>
        private readonly System.Lazy<IReadOnlyDictionary<string, IRiskItemsSchemaProvider>> providersById;
        private readonly ConcurrentDictionary<IRiskItemsSchemaId, IReadOnlyDictionary<SchemaRiskItemId, ISchemaRiskItem>> itemsBySchemaById;
        /// <summary>
        /// A plain Dictionary, so every read and write goes through the lock in
        /// GetQuestionHierarchy.
        /// </summary>
        private readonly Dictionary<QuestionKey, QuestionHierarchy> questionHierarchy = new Dictionary<QuestionKey, QuestionHierarchy>(comparer);

        public RiskItemsSchemaManager(IReadOnlyList<IRiskItemsSchemaProvider> providers)
        {
            this.providersById = providers.ToLazyDictionary();
            this.itemsBySchemaById = new(RiskItemsSchemaIdComparer.Instance);
        }

        IReadOnlyList<IRiskItemsSchema> IRiskItemsSchemaManager.GetCreatable()
        {
            // Joins the creatable schemas of all providers in provider order and copies them into
            // an array.
            return providersById.Value.Values.SelectMany(x => x.GetCreatable()).ToArray();
        }

        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaManager.GetCurrent(string schemaProviderId)
        {
            var provider = GetProvider(schemaProviderId);
            // The OperationResult is tested as a boolean; a failure is re-typed with As so that
            // its error passes through.
            return provider ? provider.Value.GetCurrent() : provider.As<IRiskItemsSchemaId>();
        }

        OperationResult<QuestionHierarchy> IRiskItemsSchemaManager.GetQuestionHierarchy(IRiskItemsSchemaId schemaId, string questionId)
        {
            QuestionKey key = new QuestionKey(schemaId.ProviderId, schemaId.Version, questionId);
            // The lock is held while the schema loads, so concurrent callers wait rather than
            // filling the cache twice.
            lock (this.questionHierarchy)
            {
                if (!this.questionHierarchy.TryGetValue(key, out QuestionHierarchy hierarchy))
                {
                    OperationResult<IRiskItemsSchema> opSchema = ((IRiskItemsSchemaManager)this).GetSchema(schemaId);
                    if (opSchema)
                    {
                        // Fills the cache for every question of every risk item in the schema, not
                        // just the one asked for.
                        foreach (var riskItem in opSchema.Value.RiskItemTypes.SelectMany(x => opSchema.Value.GetRiskSchemaOfType(x.Id).RiskItems))
                        {
                            // The index restarts at 0 for each risk item, so it gives the
                            // question's position within its own item.
                            int ix = 0;
                            foreach (var question in riskItem.Questions)
                            {
                                QuestionKey questionKey = new QuestionKey(schemaId.ProviderId, schemaId.Version, question.Id);
                                // The indexer overwrites, so if a question id appears in more than
                                // one risk item, the last one seen is kept.
                                this.questionHierarchy[questionKey] = new QuestionHierarchy(opSchema.Value, riskItem, ix, question);
                                ix++;
                            }
                        }
                    }

                    // Reads again after filling; the result is still null if the schema failed to
                    // load or lacks the question, and nothing is cached, so a later call tries
                    // again.
                    hierarchy = this.questionHierarchy.TryGetValue(key, out var h) ? h : null;
                }

                if (hierarchy == null)
                {
                    return ("No question with id " + questionId + " found in schema " + schemaId.ProviderId + "." + schemaId.Version).DontTranslate().AsFail<QuestionHierarchy>();
                }

                return hierarchy.AsSuccess();
            }
        }

        OperationResult<IRiskItemsSchema> IRiskItemsSchemaManager.GetSchema(IRiskItemsSchemaId id)
        {
            var provider = GetProvider(id.ProviderId);
            return provider ? provider.Value.GetSchema(id) : provider.As<IRiskItemsSchema>();
        }

        OperationResult<ISchemaRiskItem> IRiskItemsSchemaManager.GetSchemaRiskItem(IRiskItemsSchemaId schemaId, SchemaRiskItemId itemId)
        {
            // GetOrAdd may run the factory more than once under contention, but only one
            // dictionary is stored per schema id.
            IReadOnlyDictionary<SchemaRiskItemId, ISchemaRiskItem> itemsById = this.itemsBySchemaById.GetOrAdd(schemaId, s =>
            {
                OperationResult<IRiskItemsSchema> opSchema = ((IRiskItemsSchemaManager)this).GetSchema(schemaId);
                if (opSchema)
                {
                    // ToDictionary throws if two risk items in the schema share an id.
                    return opSchema.Value.RiskItemTypes.SelectMany(x => opSchema.Value.GetRiskSchemaOfType(x.Id).RiskItems)
                        .ToDictionary(x => x.Id, x => x, IdComparer<SchemaRiskItemId>.Instance);
                }

                // A failed schema load caches an empty dictionary, so later lookups for that
                // schema fail without reloading it.
                return new Dictionary<SchemaRiskItemId, ISchemaRiskItem>(IdComparer<SchemaRiskItemId>.Instance);
            }); 
            if (itemsById.TryGetValue(itemId, out ISchemaRiskItem rv))
            {
                return rv.AsSuccess();
            }

            return ("no SchemaRiskItemId with id " + itemId.ProviderId + "." + itemId.ItemId + " found in schema " + schemaId.ProviderId + "." + schemaId.Version).DontTranslate().AsFail<ISchemaRiskItem>();
        }

        OperationResult<IRiskItemsSchemaId> IRiskItemsSchemaManager.QueryUpdateVersion(IRiskItemsSchemaId currentSchemaId, IReadOnlyList<string> ignoredQuestionIds, IAnswerCollection answers)
        {
            var provider = GetProvider(currentSchemaId.ProviderId);
            return provider ? provider.Value.QueryUpdateVersion(currentSchemaId, ignoredQuestionIds, answers) : provider.As<IRiskItemsSchemaId>();
        }

        private OperationResult<IRiskItemsSchemaProvider> GetProvider(string providerId)
        {
            // An unknown provider id gives a failed result naming that id, which the callers above
            // pass on.
            return this.providersById.Value.TryGetValue(providerId, out var provider)
                ? provider.AsSuccess()
                : ("Unknown risk items schema provider " + providerId).DontTranslate().AsFail<IRiskItemsSchemaProvider>();
        }
    }
}
