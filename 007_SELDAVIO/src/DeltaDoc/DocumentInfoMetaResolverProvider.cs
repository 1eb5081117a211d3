/*
 * Resolves display metadata and change descriptions for data ids that point into a document info
 * object below a DocumentReference property of ISeldavioDocument. Such a data id's path has the
 * DocumentReference property at index 0, the reference property at index 1 and the info property
 * at index 2. Names for levels 1 and 2 are looked up once through the property metadata resolver
 * manager and cached per property name, then joined into one label. Delta resolution uses that
 * label and treats ToCustomer as a boolean change, while every other property uses the default
 * delta formatting.
 */
using System;
using System.Collections.Generic;
using Seldavio.Data.Meta;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;

namespace Seldavio.DeltaDoc
{
    #region DocumentInfoMetaResolverProvider
    [AutoRegister]
    public sealed class DocumentInfoMetaResolverProvider : DataMetaResolverProviderBase
    {
        private readonly IC<IPropertyMetadataResolverManager> metaResolverManager;
        private readonly IC<IDataValueFormatterManager> dataValueFormatterManager;

        /// <summary>
        /// Caches of resolved display names keyed by property name, filled lazily in ResolveMeta so
        /// each lookup runs once per property name for this instance's lifetime.
        /// </summary>
        private readonly Dictionary<String, TString> documentReferenceNamesByPropertyName;
        private readonly Dictionary<String, TString> documentInfoNamesByPropertyName;

        public DocumentInfoMetaResolverProvider(IC<IPropertyMetadataResolverManager> metaResolverManager, IC<IDataValueFormatterManager> dataValueFormatterManager)
        {
            this.metaResolverManager = metaResolverManager;
            this.dataValueFormatterManager = dataValueFormatterManager;

            this.documentReferenceNamesByPropertyName = new Dictionary<String, TString>();
            this.documentInfoNamesByPropertyName = new Dictionary<String, TString>();
        }

        public override Int32 SortOrder => 9000;

        /// <summary>
        /// Requires more than two path segments, because ResolveMeta and ResolveDelta read Path[1]
        /// and Path[2].
        /// </summary>
        protected override Boolean IsHandledData(DataId dataId)
        {
            return dataId.Path[0] == nameof(ISeldavioDocument.DocumentReference)
                && dataId.Path.Count > 2;
        }

        protected override IDataDeltaMetadata ResolveDelta(DataId dataid, Object previous, Object next)
        {
            IDataMetadata meta = this.ResolveMeta(dataid);
            if (dataid.Path[2] == nameof(IDocumentInfo.ToCustomer))
            {
                // Only the new value decides the description. A null or non-boolean next value
                // counts as false, and previous is not used.
                return DataMetaResolverHelper.GetBooleanDeltaMeta(meta, meta.Name, (next as Boolean?) ?? false);
            }
            return DataMetaResolverHelper.GetDefaultDeltaMeta(meta, previous, next, dataValueFormatterManager.Instance);
        }

        protected override IDataMetadata ResolveMeta(DataId dataid)
        {
            String propertyInDocRef = dataid.Path[1];
            // If the metadata lookup fails or gives no metadata, the raw property name, marked as
            // not to be translated, is cached and used instead.
            TString docRefName = this.documentReferenceNamesByPropertyName.GetOrAdd(propertyInDocRef,
                () => metaResolverManager.Instance.ResolveMeta(typeof(IDocumentReference), propertyInDocRef).GetValueOrDefault(() => null)?.Name ?? propertyInDocRef.DontTranslate());

            String propertyInInfo = dataid.Path[2];
            TString docInfoName = this.documentInfoNamesByPropertyName.GetOrAdd(propertyInInfo,
                () => metaResolverManager.Instance.ResolveMeta(typeof(IDocumentInfo), propertyInInfo).GetValueOrDefault(() => null)?.Name ?? propertyInInfo.DontTranslate());

            // For example, names "Reference" and "Customer" give the label "Reference - Customer",
            // with an empty second text.
            return new DataMetadata(dataid, TString.Join(" - ", new[] { docRefName, docInfoName }), TString.Empty);
        }
    }
    #endregion DocumentInfoMetaResolverProvider
}
