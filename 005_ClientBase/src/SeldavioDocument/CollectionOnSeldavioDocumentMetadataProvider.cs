/*
 * Abstract base for metadata providers that handle data ids whose first path segment is a fixed
 * property name on the document. An id whose leaf ends with "#" stands for the collection itself
 * and is named after the collection. Any other id is named "property in collection", with the
 * property name taken from TElement's metadata. ResolveDelta uses ResolveMeta and then chooses a
 * collection, boolean or default delta.
 */
using Seldavio.Data.Meta;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    public abstract class CollectionOnSeldavioDocumentMetadataProvider<TElement> : DataMetaResolverProviderBase
    {
        #region Fields

        private string _propertyName;
        private TString _collectionName;
        private IC<IPropertyMetadataResolverManager> _propertyMetaManager;
        private IC<IDataValueFormatterManager> _formatterManager;

        #endregion

        protected CollectionOnSeldavioDocumentMetadataProvider(string propertyName, TString collectionName, IC<IPropertyMetadataResolverManager> propertyMetaManager,
            IC<IDataValueFormatterManager> formatterManager)
        {
            _propertyName = propertyName;
            _collectionName = collectionName;
            _propertyMetaManager = propertyMetaManager;
            _formatterManager = formatterManager;
        }

        public override int SortOrder => 9000;

        #region Overridden methods

        /// <summary>
        /// Null or empty ids are rejected before Path[0] is read.
        /// </summary>
        protected override bool IsHandledData(DataId dataId) => !dataId.IsNullOrEmpty() && dataId.Path[0] == _propertyName;

        protected override IDataDeltaMetadata ResolveDelta(DataId dataid, object previous, object next)
        {
            var meta = ResolveMeta(dataid);
            // The "#" leaf marks the collection entry, which gets a collection delta.
            if (dataid.Leaf.EndsWith("#"))
            {
                return DataMetaResolverHelper.GetCollectionDelta(meta, previous, next);
            }
            if (previous is bool || next is bool)
            {
                // A bool on either side gives a boolean delta; a non-bool next, such as null,
                // counts as false.
                return DataMetaResolverHelper.GetBooleanDeltaMeta(meta, meta.Name, next is bool x ? x : false);
            }

            return DataMetaResolverHelper.GetDefaultDeltaMeta(meta, previous, next, _formatterManager.Instance);
        }

        protected override IDataMetadata ResolveMeta(DataId dataid)
        {
            if (dataid.Leaf.EndsWith("#"))
            {
                return new DataMetadata(dataid, _collectionName, TString.Empty);
            }
            // An unknown leaf falls back to the name of PropertyMetadata.GetFallback for the
            // provider's property name.
            var p = _propertyMetaManager.Instance.ResolveMeta(typeof(TElement), dataid.Leaf).GetValueOrDefault(PropertyMetadata.GetFallback(_propertyName)).Name;
            // ARG0 is the element property name and ARG1 the collection name.
            return new DataMetadata(dataid, "\"[ARG0]\" i \"[ARG1]\"¤".ToTranslatable(p, _collectionName), TString.Empty);
        }

        #endregion
    }
    
}
