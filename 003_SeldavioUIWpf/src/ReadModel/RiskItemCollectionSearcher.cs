/*
 * Builds search results for one risk item collection in a document. It wraps the collection's
 * headers and items as searchable content and feeds them to a SearchEngine built from the command.
 * Headers are first narrowed to an active set: headers marked applicable whose parent chain is
 * also active. That set decides which headers and items are searched. Each phrase comes with a
 * context string and a link target. Header and fixed item phrases link to the header or item,
 * while notes, risk source and measure text link to the field's data id with focus.
 */
#region

using System;
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Services.Meta;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.RuntimeCompiling;
using Seldavio.UI.Wpf.Bindings;
using System.Linq;
using System.Reflection;

#endregion

namespace Seldavio.UI.Wpf.ReadModel;

/// <summary>
/// Implements ISearch for one collection; the handle, translator and metadata resolver it holds are
/// handed on to every search data object it creates.
/// </summary>
public sealed class RiskItemCollectionSearcher : ISearch
{
    private readonly DocumentHandle documentHandle;
    private readonly IRiskItemCollection riskItemCollection;
    private readonly ITranslator translator;
    private readonly IPropertyMetadataResolverManager propertyMetadataResolverManager;

    public RiskItemCollectionSearcher(DocumentHandle documentHandle, IRiskItemCollection riskItemCollection, ITranslator translator, IPropertyMetadataResolverManager propertyMetadataResolverManager)
    {
        this.documentHandle = documentHandle;
        this.riskItemCollection = riskItemCollection;
        this.translator = translator;
        this.propertyMetadataResolverManager = propertyMetadataResolverManager;
    }

    /// <summary>
    /// Collects the active headers, then appends header content and, unless the engine has already
    /// completed, item content; the engine's results are returned.
    /// </summary>
    IReadOnlyList<ISearchResult> Seldavio.Services.Searching.ISearch.Search(SearchCommand command)
    {
        #region Active Headers

        // Starts from applicable headers only, keyed by schema header id so parent lookups below
        // are dictionary hits.
        Dictionary<SchemaHeaderId, IRiskItemHeader> activeHeaders = this.riskItemCollection.Headers.Where(x => x.Applicable).ToDictionary(static x => x.SchemaHeader.Id, static x => x, IdComparer<SchemaHeaderId>.Instance);

        // Each pass drops headers whose parent id is set but not in the set, so a dropped parent
        // takes its children with it one level per pass. Example: A applicable, B under A not
        // applicable, C under B, D under C. Pass one drops C, pass two drops D, and pass three
        // finds nothing. At most ten passes run.
        for (int n = 0; n < 10; n++)
        {
            // The matches are materialised with ToArray before removal, because removing entries
            // while the dictionary is being enumerated would throw.
            var remove = activeHeaders.Where(x => !x.Value.SchemaHeader.ParentId.IsNullOrEmpty() && !activeHeaders.ContainsKey(x.Value.SchemaHeader.ParentId)).ToArray();
            foreach (var removed in remove)
            {
                activeHeaders.Remove(removed.Key);
            }

            // A pass that removed nothing means the set is stable, so the loop ends early.
            if (remove.Length == 0)
            {
                break;
            }
        }

        #endregion

        SearchEngine engine = new SearchEngine(command);

        // Headers that own at least one item count as sections; they are left out of header
        // results and are reached through their items instead.
        HashSet<SchemaHeaderId> headersThatAreSections = this.riskItemCollection.Items.Select(static x => x.SchemaItem.HeaderId).ToHashSet(IdComparer<SchemaHeaderId>.Instance);
        // A header is added when it is top level or its parent is active; the header itself need
        // not be applicable. Each header yields two phrases, its number and its translated name,
        // with the same context and target.
        engine.Append(this.riskItemCollection.Headers.Where(x => (x.SchemaHeader.ParentId.IsNullOrEmpty() || activeHeaders.ContainsKey(x.SchemaHeader.ParentId)) && !headersThatAreSections.Contains(x.SchemaHeader.Id)).Select(x => new SearchableContent(new[] { new HeaderSearchData(this.documentHandle, x, this.riskItemCollection.Type, x.SchemaHeader.Number), new HeaderSearchData(this.documentHandle, x, this.riskItemCollection.Type, x.SchemaHeader.Name.Translate(this.translator)) })));

        // Item content is only appended if the engine has not reported completion after the
        // headers.
        if (!engine.IsCompleted)
        {
            // Items are searched only when their own header survived the active-header pruning.
            engine.Append(this.riskItemCollection.Items.Where(x => activeHeaders.ContainsKey(x.SchemaItem.HeaderId)).Select(x => new RiskItemSearchableContent(this.documentHandle, x, this.translator, this.propertyMetadataResolverManager)));
        }

        return engine.Results;
    }

    /// <summary>
    /// Reflection picks the string-valued properties searched on each risk source; a listed name
    /// that does not exist is simply absent, and the order follows GetProperties, not this array.
    /// </summary>
    private static readonly PropertyInfo[] RISK_SOURCE_PROPERTIES = typeof(IRiskSource).GetProperties().Where(static x => new[] { "Zone", "Source", "Cause", "Consequence", }.Contains(x.Name)).ToArray();

    /// <summary>
    /// Same selection for measures, used in the measure loop of GetSearchData.
    /// </summary>
    private static readonly PropertyInfo[] MEASURE_PROPERTIES = typeof(IMeasure).GetProperties().Where(static x => new[] { "MeasureText", "OriginalMeasure", }.Contains(x.Name)).ToArray();

    /// <summary>
    /// Expands one risk item into all its searchable phrases when the engine asks for its search
    /// data.
    /// </summary>
    private sealed class RiskItemSearchableContent : ISearchableContent
    {
        private readonly DocumentHandle documentHandle;
        private readonly IRiskItem riskItem;
        private readonly ITranslator translator;
        private readonly IPropertyMetadataResolverManager propertyMetadataResolverManager;

        public RiskItemSearchableContent(DocumentHandle dochand, IRiskItem riskItem, ITranslator translator, IPropertyMetadataResolverManager propertyMetadataResolverManager)
        {
            this.documentHandle = dochand;
            this.riskItem = riskItem;
            this.translator = translator;
            this.propertyMetadataResolverManager = propertyMetadataResolverManager;
        }

        IEnumerable<ISearchData> ISearchableContent.GetSearchData()
        {
            // Number, translated name and translated description always start the list and link to
            // the item as a whole.
            List<ISearchData> list = new() { new RiskItemFixedSearchData(this.documentHandle, this.riskItem.SchemaItem.Number, this.riskItem, this.translator), new RiskItemFixedSearchData(this.documentHandle, this.riskItem.SchemaItem.Name.Translate(this.translator), this.riskItem, this.translator), new RiskItemFixedSearchData(this.documentHandle, this.riskItem.SchemaItem.Description.Translate(this.translator), this.riskItem, this.translator), };

            // Notes are only searchable when the item can map a property name to a data id and the
            // notes are not blank.
            if (this.riskItem is IPropertyToDataIdMapper mapper && !string.IsNullOrWhiteSpace(this.riskItem.Notes))
            {
                DataId dataId = mapper.GetDataId("Notes");
                // The context is a translatable template whose argument is the item number,
                // translated only when GetContext is called.
                list.Add(new SearchValueWithDataId(this.documentHandle, dataId, this.riskItem.Notes, () => "Noteringar på [ARG0]¤".ToTranslatable(this.riskItem.SchemaItem.Number).Translate(this.translator)));
            }

            // Question texts and each pre-answer note become item-level phrases with no
            // field-specific target.
            foreach (var item in this.riskItem.Questions)
            {
                list.Add(new RiskItemFixedSearchData(this.documentHandle, item.Text.Translate(this.translator), this.riskItem, this.translator));
                foreach (var prenote in item.PreAnswerNotes)
                {
                    list.Add(new RiskItemFixedSearchData(this.documentHandle, prenote.Translate(this.translator), this.riskItem, this.translator));
                }
            }

            foreach (var source in this.riskItem.RiskSources)
            {
                // A source that cannot map properties to data ids contributes no text of its own,
                // but its measures are still searched below.
                if (source is IPropertyToDataIdMapper mapper2)
                {
                    foreach (var riskSourceProperty in RISK_SOURCE_PROPERTIES)
                    {
                        if (riskSourceProperty.GetValue(source) is string text && !string.IsNullOrWhiteSpace(text))
                        {
                            // The context names the property by its metadata display name, falling
                            // back to an empty TString when no metadata resolves, followed by the
                            // item number.
                            list.Add(new SearchValueWithDataId(this.documentHandle, mapper2.GetDataId(riskSourceProperty.Name), text, () => "[ARG0], riskkälla på [ARG1]¤".ToTranslatable((this.propertyMetadataResolverManager.ResolveMeta(typeof(IRiskSource), riskSourceProperty.Name).GetValueOrDefault(() => (IPropertyMetadata?)null)?.Name ?? TString.Empty).Translate(this.translator), this.riskItem.SchemaItem.Number).Translate(this.translator)));
                        }
                    }
                }

                // Measures are visited under every source, whether or not the source itself was
                // mappable.
                foreach (var measure in source.Measures)
                {
                    if (measure is IPropertyToDataIdMapper mapper3)
                    {
                        foreach (var measureProperty in MEASURE_PROPERTIES)
                        {
                            if (measureProperty.GetValue(measure) is string text2 && !string.IsNullOrWhiteSpace(text2))
                            {
                                list.Add(new SearchValueWithDataId(this.documentHandle, mapper3.GetDataId(measureProperty.Name), text2, () => "[ARG0], åtgärd på [ARG1]¤".ToTranslatable((this.propertyMetadataResolverManager.ResolveMeta(typeof(IMeasure), measureProperty.Name).GetValueOrDefault(() => (IPropertyMetadata?)null)?.Name ?? TString.Empty).Translate(this.translator), this.riskItem.SchemaItem.Number).Translate(this.translator)));
                            }
                        }
                    }
                }
            }

            // Blank phrases are dropped here, for example a description that translates to
            // whitespace.
            return list.Where(static x => !string.IsNullOrWhiteSpace(x.Phrase));
        }
    }

    /// <summary>
    /// Search data for a single field value; its target focuses the exact field identified by the
    /// data id.
    /// </summary>
    private sealed class SearchValueWithDataId : ISearchData
    {
        private DocumentHandle documentHandle;
        private DataId dataId;
        private string phrase;
        private Func<string> getContext;

        public SearchValueWithDataId(DocumentHandle documentHandle, DataId dataId, string phrase, Func<string> getContext)
        {
            this.documentHandle = documentHandle;
            this.dataId = dataId;
            this.phrase = phrase;
            this.getContext = getContext;
        }

        string ISearchData.Phrase => this.phrase;

        string ISearchData.GetContext()
        {
            // The context delegate runs on every call, so translation happens at display time
            // rather than when the result is built.
            return this.getContext.Invoke();
        }

        ApplicationLink ISearchData.GetTarget()
        {
            // Builds a link to the field's data id with the SetFocus action.
            return DataIdToUIApplicationLinkHelper.GetLink(this.documentHandle, this.dataId, DataIdToUIApplicationLinkHelper.ContentAction.SetFocus, null);
        }
    }

    /// <summary>
    /// Search data for item-level text whose target is the risk item rather than a specific field.
    /// </summary>
    private sealed class RiskItemFixedSearchData : ISearchData
    {
        private DocumentHandle documentHandle;
        private string phrase;
        private IRiskItem riskItem;
        private ITranslator translator;

        public RiskItemFixedSearchData(DocumentHandle documentHandle, string phrase, IRiskItem riskItem, ITranslator translator)
        {
            this.documentHandle = documentHandle;
            this.phrase = phrase;
            this.riskItem = riskItem;
            this.translator = translator;
        }

        string ISearchData.Phrase => this.phrase;

        string ISearchData.GetContext()
        {
            // Context is the item number and translated name separated by a space, e.g. "3.2 Fire
            // exits".
            return this.riskItem.SchemaItem.Number + " " + this.riskItem.SchemaItem.Name.Translate(this.translator);
        }

        ApplicationLink ISearchData.GetTarget()
        {
            // Links by schema item id.
            return RiskItemLinkHelper.GetLink(this.documentHandle, this.riskItem.SchemaItem.Id);
        }
    }

    /// <summary>
    /// Search data for a header phrase, either its number or its translated name.
    /// </summary>
    private sealed class HeaderSearchData : ISearchData
    {
        private DocumentHandle documentHandle;
        private IRiskItemHeader header;
        private RiskItemTypeId type;
        private string phrase;

        public HeaderSearchData(DocumentHandle documentHandle, IRiskItemHeader header, RiskItemTypeId type, string phrase)
        {
            this.documentHandle = documentHandle;
            this.header = header;
            this.type = type;
            this.phrase = phrase;
        }

        string ISearchData.Phrase => this.phrase;

        string ISearchData.GetContext()
        {
            // Context is only the header number, even when the phrase is the name.
            return this.header.SchemaHeader.Number;
        }

        ApplicationLink ISearchData.GetTarget()
        {
            // The link needs the collection's item type as well as the header id.
            return RiskItemHeaderLinkHelper.GetLink(this.documentHandle, this.type, this.header.SchemaHeader.Id);
        }
    }
}
