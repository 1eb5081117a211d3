/*
 * Offers one Excel export for a document's measure plan, with one row per measure. Its columns are
 * drawn from properties of the measure, its schema risk item and its risk source. The provider
 * only stores its dependencies, and on each GetAvailableExports call it builds a fresh
 * MeasurePlanExport from the current service instances. That export flattens plan items into
 * MeasureExportData rows in GetData and builds the columns in GetDataColumns, where each column
 * turns a row into a string through a converter chosen by the property's type.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Seldavio.UI.Wpf.Exports.Excel
{
    [AutoRegister]
    public sealed class MeasurePlanExcelExportProvider : IExportProvider
    {
        private readonly IC<IDocumentService> documentService;
        private readonly IC<IPropertyMetadataResolverManager> metadataResolver;
        private readonly IDispatcher dispatcher;
        private readonly IUITranslator translator;
        private readonly IUserHostVariableService userVariableService;

        public MeasurePlanExcelExportProvider(
            IC<IDocumentService> documentService,
            IC<IPropertyMetadataResolverManager> metadataResolver,
            IDispatcher dispatcher,
            IUITranslator translator,
            IUserHostVariableService userVariableService)
        {
            this.documentService = documentService;
            this.metadataResolver = metadataResolver;
            this.dispatcher = dispatcher;
            this.translator = translator;
            this.userVariableService = userVariableService;
        }

        IReadOnlyList<IExport> IExportProvider.GetAvailableExports(IEditorContent editorContent)
        {
            // The IC wrappers are read through Instance here, at call time, and the single export
            // is returned as a one-element list.
            return new MeasurePlanExport(documentService.Instance, editorContent, metadataResolver.Instance, dispatcher, translator, userVariableService).ToSingleElementArray();
        }

        /// <summary>
        /// One sheet row: a measure together with the plan item it came from, which leads to its
        /// schema item and risk source.
        /// </summary>
        private sealed record MeasureExportData(IMeasurePlanItem Parent, IMeasure Measure);

        private sealed class MeasurePlanExport : ExcelExportBase<MeasureExportData>
        {
            private IDocumentService documentService;
            private IEditorContent editorContent;
            private IPropertyMetadataResolverManager metadataResolverManager;
            private IUITranslator translator;

            public MeasurePlanExport(IDocumentService documentService, IEditorContent editorContent, IPropertyMetadataResolverManager metadataResolverManager, IDispatcher dispatcher, IUITranslator translator, IUserHostVariableService userVariableService)
                : base(100, "Åtgärdsplan¤".ToTranslatable(), dispatcher, translator, userVariableService)
            {
                this.documentService = documentService;
                this.editorContent = editorContent;
                this.metadataResolverManager = metadataResolverManager;
                this.translator = translator;
            }

            /// <summary>
            /// subsetKey is not used; each plan item contributes one row per measure, so items with
            /// 3 and 0 measures yield 3 rows.
            /// </summary>
            protected override IReadOnlyList<MeasureExportData> GetData(string subsetKey)
            {
                return documentService.GetMeasurePlanRiskSources(editorContent).SelectMany(x => x.RiskSource.Measures.Select(m => new MeasureExportData(x, m))).EnsureList();
            }

            protected override IReadOnlyList<IDataColumn> GetDataColumns()
            {
                // Converters are looked up by exact property type, so every exported property must
                // have one of these five types; any other type makes the indexer throw
                // KeyNotFoundException, mostly while columns are built.
                Dictionary<Type, Func<object, string>> stringConverters = new Dictionary<Type, Func<object, string>>()
                {
                    { typeof(string), obj => obj as string ?? string.Empty },
                    { typeof(bool), obj => UITranslatorExtensions.Translate(translator, obj is true ? "Ja¤" : "Nej¤") },
                    { typeof(MeasureType), obj => ((MeasureType)obj).GetName().Translate(translator) },
                    { typeof(IRiskAssessment), obj => (obj as IRiskAssessment)?.GetRiskFigure()?.ToString() ?? string.Empty },
                    { typeof(TString), obj => (obj as TString)?.Translate(translator) ?? string.Empty }
                };

                List<Column> columns = new();
                IReadOnlyList<ExportPropertyHelper.ExportProperty> exportProperties = ExportPropertyHelper.GetExportProperties<IMeasure>(metadataResolverManager);
                // Looked up once and handed to the measure text column, which needs both to apply
                // its fallback.
                PropertyInfo originalMeasureProperty = typeof(IMeasure).GetProperty(nameof(IMeasure.OriginalMeasure))!;
                PropertyInfo measureTextProperty = typeof(IMeasure).GetProperty(nameof(IMeasure.MeasureText))!;

                foreach (var item in exportProperties)
                {
                    // OriginalMeasure gets no column of its own; its value can only appear through
                    // the measure text fallback.
                    if (string.Equals(nameof(IMeasure.OriginalMeasure), item.Property.Name))
                    {
                        continue;
                    }

                    if (string.Equals(nameof(IMeasure.MeasureText), item.Property.Name))
                    {
                        // Keeps the metadata width and ordinal but uses its own title; its
                        // converters are looked up each time a value is read rather than now.
                        columns.Add(new Column(
                            "Åtgärd¤rubrik för föreslagen eller beslutad åtgärd".ToTranslatable(),
                            item.Width,
                            item.Ordinal,
                            p => GetMeasureColumnValue(p, item.Property, stringConverters[item.Property.PropertyType], originalMeasureProperty, stringConverters[originalMeasureProperty.PropertyType], measureTextProperty, stringConverters[measureTextProperty.PropertyType], true)));
                        continue;
                    }

                    // Ordinary measure properties read straight from the row's measure.
                    columns.Add(new PropertyColumn(
                        item.Property,
                        item.Name,
                        item.Width,
                        item.Ordinal,
                        p => p.Measure,
                        stringConverters[item.Property.PropertyType]));
                }

                // Schema item and risk source values come through the row's parent, so every
                // measure of the same plan item repeats them.
                foreach (var item in ExportPropertyHelper.GetExportProperties<ISchemaRiskItem>(metadataResolverManager))
                {
                    columns.Add(new PropertyColumn(
                        item.Property,
                        item.Name,
                        item.Width,
                        item.Ordinal,
                        p => p.Parent.SchemaItem,
                        stringConverters[item.Property.PropertyType]));
                }

                foreach (var item in ExportPropertyHelper.GetExportProperties<IRiskSource>(metadataResolverManager))
                {
                    columns.Add(new PropertyColumn(
                        item.Property,
                        item.Name,
                        item.Width,
                        item.Ordinal,
                        p => p.Parent.RiskSource,
                        stringConverters[item.Property.PropertyType]));
                }

                // Sorting by Ordinal interleaves the three groups; OrderBy is stable, so equal
                // ordinals keep measure, then schema item, then risk source order.
                return columns.OrderBy(x => x.Ordinal).EnsureList();
            }

            /// <summary>
            /// If the original measure text is non-blank and the measure text is blank, the
            /// original is returned, or empty with the fallback off; otherwise the requested
            /// property is read. For example, original "A" with text "" gives "A", while text "B"
            /// gives "B" for the measure text property.
            /// </summary>
            private static string GetMeasureColumnValue(
                MeasureExportData data,
                PropertyInfo property,
                Func<object, string> propertyToString,
                PropertyInfo originalMeasureProperty,
                Func<object, string> originalMeasureToString,
                PropertyInfo measureTextProperty,
                Func<object, string> measureTextToString,
                bool useOriginalMeasureFallback)
            {
                string originalMeasure = GetStringValue(data.Measure, originalMeasureProperty, originalMeasureToString);
                string measureText = GetStringValue(data.Measure, measureTextProperty, measureTextToString);

                if (!String.IsNullOrWhiteSpace(originalMeasure) && String.IsNullOrWhiteSpace(measureText))
                {
                    return useOriginalMeasureFallback ? originalMeasure : String.Empty;
                }

                return GetStringValue(data.Measure, property, propertyToString);
            }

            /// <summary>
            /// A null property value becomes an empty string without reaching the converter.
            /// </summary>
            private static string GetStringValue(IMeasure measure, PropertyInfo property, Func<object, string> toString)
            {
                object? value = property.GetValue(measure);
                return value == null ? String.Empty : toString(value);
            }

            /// <summary>
            /// No named subsets are offered, matching GetData's unused key.
            /// </summary>
            protected override IReadOnlyList<ExportSubset> GetNamedSubsets() => EmptyList<ExportSubset>.Value;

            /// <summary>
            /// Ordinal stays public because GetDataColumns sorts on it; the rest is reached only
            /// through IDataColumn.
            /// </summary>
            private class Column : IDataColumn
            {
                private readonly TString title;
                private readonly double width;
                private readonly int ordinal;
                private readonly Func<MeasureExportData, string> toString;

                public Column(TString title, double width, int ordinal, Func<MeasureExportData, string> toString)
                {
                    this.title = title;
                    this.width = width;
                    this.ordinal = ordinal;
                    this.toString = toString;
                }

                public int Ordinal => ordinal;

                TString IDataColumn.Title => title;

                double IDataColumn.Width => width;

                string IDataColumn.GetValue(MeasureExportData data) => toString(data);
            }

            private class PropertyColumn : Column
            {
                /// <summary>
                /// Values are read by reflection from the node that getNode picks out of the row;
                /// unlike GetStringValue, a null value is passed to the converter as is.
                /// </summary>
                public PropertyColumn(PropertyInfo property, TString title, double width, int ordinal, Func<MeasureExportData, object> getNode, Func<object, string> toString)
                    : base(title, width, ordinal, p => toString(property.GetValue(getNode(p))!))
                {
                }
            }
        }
    }
}
