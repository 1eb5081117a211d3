/*
 * Supplies readable metadata and change descriptions for data ids that address risk item rows,
 * their images and their measures. ResolveMeta and ResolveDelta both go through GetMetadata. It
 * splits the id into a schema risk item reference and a sub-path, looks the item up in the current
 * schema, and classifies the sub-path by its segment count, its second segment and a trailing '#'
 * on the leaf. ResolveDelta then picks a delta strategy from that classification: collection
 * deltas for rows, formatted value deltas for properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.Schema;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.WorkInProgress;
using DataId = Seldavio.Toolbox.DataId;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class RiskSourceAndMeasureMetaResolverProvider : DataMetaResolverProviderBase
    {
        /// <summary>
        /// Classification produced by GetMetadata. It stays Unknown when the id matches none of the
        /// recognised shapes or the risk item cannot be found.
        /// </summary>
        private enum DasRiskSourceTypeOfData
        {
            Unknown,
            RiskSourceHeader,
            RiskSourceProperty,
            ImageHeader,
            ImageProperty,
            MeasureHeader,
            MeasureProperty
        }

        private static readonly ILogger logger = Logger.GetLogger<RiskSourceAndMeasureMetaResolverProvider>();

        /// <summary>
        /// Names of IRiskSource properties marked with RiskAssessmentParameterAttribute, collected
        /// once by reflection. GetProperties on an interface type returns only the properties it
        /// declares itself, not those of interfaces it extends.
        /// </summary>
        private readonly static HashSet<string> riskAssessmentParameters = typeof(IRiskSource).GetProperties()
            .Where(x => x.GetCustomAttribute<RiskAssessmentParameterAttribute>() !=  null)
            .Select(x => x.Name)
            .ToHashSet();

        private IC<IRiskItemsSchemaManager> riskSchemaManager;
        private IC<IPropertyMetadataResolverManager> propertyMetaManager;
        private IC<IDataValueFormatterManager> formatterManager;

        /// <summary>
        /// Shared label used in place of the individual property name for any property in
        /// riskAssessmentParameters.
        /// </summary>
        private readonly static TString RISK_ASSESSEMENT_PARAMETER = "Riskbedömningsparameter¤".ToTranslatable();

        public RiskSourceAndMeasureMetaResolverProvider(IC<IRiskItemsSchemaManager> riskSchemaManager,
            IC<IPropertyMetadataResolverManager> propertyMetaManager, IC<IDataValueFormatterManager> formatterManager)
        {
            this.riskSchemaManager = riskSchemaManager;
            this.propertyMetaManager = propertyMetaManager;
            this.formatterManager = formatterManager;
        }

        public override int SortOrder => 9000;

        protected override bool IsHandledData(DataId dataId)
        {
            return RiskItemCollectionFactory.IsRiskDataId(dataId);
        }

        protected override IDataDeltaMetadata ResolveDelta(DataId dataid, object previous, object next)
        {
            // ri is non-null only when the schema lookup succeeded, and every case other than
            // Unknown needs that lookup to succeed. So ri.Number below is only reached with an
            // item that was found.
            var ret = GetMetadata(dataid, out var typeOfData, out var ri);
            switch(typeOfData)
            {
                case DasRiskSourceTypeOfData.RiskSourceHeader:
                case DasRiskSourceTypeOfData.ImageHeader:
                case DasRiskSourceTypeOfData.MeasureHeader:
                    // Header ids stand for whole rows, so previous and next go to the collection
                    // delta helper instead of being formatted as single values.
                    return DataMetaResolverHelper.GetCollectionDelta(ret, previous, next);
                case DasRiskSourceTypeOfData.ImageProperty:
                case DasRiskSourceTypeOfData.MeasureProperty:
                    return DataMetaResolverHelper.GetDefaultDeltaMeta(ret, previous, next, formatterManager.Instance);
                case DasRiskSourceTypeOfData.RiskSourceProperty:
                    // Risk assessment parameters get their own wording. Every other risk source
                    // property falls through to the default delta below.
                    if (riskAssessmentParameters.Contains(dataid.Leaf))
                    {
                        var f = formatterManager.Instance;
                        // The formatter is given each value's runtime type, and a null side
                        // becomes an empty string. For example, a parameter set for the first time
                        // has an empty previous text.
                        var prevStr = previous == null ? TString.Empty : f.FormatValue(new DataValue(dataid, previous.GetType(), previous));
                        var nextStr = next == null ? TString.Empty : f.FormatValue(new DataValue(dataid, next.GetType(), next));
                        return new DataDeltaMetadata(ret, prevStr, nextStr, "Ändringar i riskbedömningsparametrar på on [ARG0]¤"
                            .ToTranslatable(ri.Number.DontTranslate()));
                    }
                    return DataMetaResolverHelper.GetDefaultDeltaMeta(ret, previous, next, formatterManager.Instance);
                // Unknown means the id did not classify, so a warning is logged and empty delta
                // metadata is returned.
                default:
                    logger.Warning("Could not resolve delta meta for id " + dataid.GetPath());
                    return FixLater.Get(DataDeltaMetadata.Empty);
            }
        }

        /// <summary>
        /// Classifies dataid and builds its metadata: a short label and a longer description, both
        /// using the risk item's Number, with its Name added in the longer one. Handled sub-path
        /// shapes: one segment with Leaf ending '#' (row header); two segments (risk source
        /// property); three or four segments with second segment 'Images' or 'Measures' (header
        /// when Leaf ends '#' at three, property at four).
        /// </summary>
        private IDataMetadata GetMetadata(DataId dataid, out DasRiskSourceTypeOfData typeOfData, out ISchemaRiskItem ri)
        {
            var riDataPart = RiskItemCollectionFactory.ResolveRiskDataId(dataid);
            // Gets property display metadata from the resolver manager, falling back to
            // PropertyMetadata.GetFallback(name) when none resolves.
            IPropertyMetadata GetPropertyMetadata(Type type, string name)
            {
                var propertyMeta = propertyMetaManager.Instance.ResolveMeta(type, name);
                return propertyMeta.GetValueOrDefault(PropertyMetadata.GetFallback(name));
            }
            typeOfData = DasRiskSourceTypeOfData.Unknown;
            var res = riskSchemaManager.Instance.GetCurrentSchemaRiskItem(riDataPart.SchemaProviderId, riDataPart.SchemaRiskItemId);
            ri = res.GetValueOrDefault(null);
            // A failed schema lookup skips all classification and ends at the empty metadata
            // below.
            if (res)
            {
                var dataPart = riDataPart.SubPart;
                if (dataPart.Path.Count == 1)
                {
                    if (dataPart.Leaf.EndsWith("#"))
                    {
                        typeOfData = DasRiskSourceTypeOfData.RiskSourceHeader;
                        return new DataMetadata(dataid, "Rad med riskkälla i [ARG0]¤"
                            .ToTranslatable(res.Value.Number), "Beskrivning av riskkälla i [ARG0] \"[ARG1]\"¤"
                            .ToTranslatable(res.Value.Number.DontTranslate(), res.Value.Name));
                    }
                }
                else if (dataPart.Path.Count == 2)
                {
                    typeOfData = DasRiskSourceTypeOfData.RiskSourceProperty;
                    // For example, a two-segment path whose Leaf is in riskAssessmentParameters is
                    // labelled with RISK_ASSESSEMENT_PARAMETER. Any other Leaf uses the
                    // IRiskSource property name from the resolver.
                    var propertyMt = riskAssessmentParameters.Contains(dataPart.Leaf)
                        ? RISK_ASSESSEMENT_PARAMETER
                        : GetPropertyMetadata(typeof(IRiskSource), dataPart.Leaf).Name;
                    return new DataMetadata(dataid, "\"[ARG0]\" i riskkälla på [ARG1]¤"
                        .ToTranslatable(propertyMt, res.Value.Number.DontTranslate()),
                        "\"[ARG0]\" i beskrivning av riskkälla på [ARG1] \"[ARG2]\"¤"
                        .ToTranslatable(propertyMt, res.Value.Number.DontTranslate(), res.Value.Name));
                }
                else if (dataPart.Path.Count > 2)
                {
                    // Segment index 1 selects the child collection. Any other value at that
                    // position falls through to empty metadata.
                    if (dataPart.Path[1] == "Images")
                    {
                        if (dataPart.Path.Count == 3)
                        {
                            if (dataPart.Leaf.EndsWith("#"))
                            {
                                typeOfData = DasRiskSourceTypeOfData.ImageHeader;
                                return new DataMetadata(dataid, "Bild på riskkälla på [ARG0]¤"
                                        .ToTranslatable(res.Value.Number), "Bild på riskkälla på [ARG0] \"[ARG1]\"¤"
                                        .ToTranslatable(res.Value.Number.DontTranslate(), res.Value.Name));
                            }
                        }
                        else if (dataPart.Path.Count == 4)
                        {
                            typeOfData = DasRiskSourceTypeOfData.ImageProperty;
                            var propertyMt = GetPropertyMetadata(typeof(IImageView), dataPart.Leaf);
                            return new DataMetadata(dataid, "[ARG0] på riskkälla på [ARG1]¤"
                                .ToTranslatable(propertyMt.Name, res.Value.Number.DontTranslate()),
                                "[ARG0] på rad för riskkälla på [ARG1] \"[ARG2]\"¤"
                                    .ToTranslatable(propertyMt.Name, res.Value.Number.DontTranslate(), res.Value.Name));
                        }
                    }
                    else if (dataPart.Path[1] == "Measures") {
                        if (dataPart.Path.Count == 3)
                        {
                            if (dataPart.Leaf.EndsWith("#"))
                            {
                                typeOfData = DasRiskSourceTypeOfData.MeasureHeader;
                                return new DataMetadata(dataid, "Åtgärd för riskkälla på [ARG0]¤"
                                    .ToTranslatable(res.Value.Number), "Åtgärd på rad för riskkälla på [ARG0] \"[ARG1]\"¤"
                                    .ToTranslatable(res.Value.Number.DontTranslate(), res.Value.Name));
                            }
                        }
                        else if (dataPart.Path.Count == 4)
                        {
                            typeOfData = DasRiskSourceTypeOfData.MeasureProperty;
                            var propertyMt = GetPropertyMetadata(typeof(IMeasure), dataPart.Leaf);
                            return new DataMetadata(dataid, "[ARG0] på åtgärd för riskkälla på [ARG1]¤"
                                .ToTranslatable(propertyMt.Name, res.Value.Number.DontTranslate()),
                                "[ARG0] på åtgärd för riskkälla på [ARG1] \"[ARG2]\"¤"
                                .ToTranslatable(propertyMt.Name, res.Value.Number.DontTranslate(), res.Value.Name));
                        }
                    }
                }
            }
            // Reached for every shape not matched above, such as a one-segment path whose Leaf
            // lacks '#', or a five-segment path. typeOfData stays Unknown.
            return FixLater.Get(DataMetadata.Empty);
        }

        /// <summary>
        /// The classification and risk item are discarded, since only the labels are needed here.
        /// </summary>
        protected override IDataMetadata ResolveMeta(DataId dataid)
        {
            return GetMetadata(dataid, out _, out _);
        }
    }
}
