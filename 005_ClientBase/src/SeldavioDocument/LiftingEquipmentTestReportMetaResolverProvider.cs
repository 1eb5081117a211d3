/*
 * Supplies display metadata and change descriptions for data paths under a lifting equipment test
 * report. A path is handled when its first segment is the report name and it has a second segment,
 * which is read as the property name. Image collection properties get a fixed label, two yes/no
 * answers get boolean change descriptions, and other properties take their name and description
 * from the property metadata manager.
 */
using System.Linq;

using Seldavio.Data.Meta;
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;


namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class LiftingEquipmentTestReportMetaResolverProvider : DataMetaResolverProviderBase
    {
        private readonly IC<IPropertyMetadataResolverManager> propertyMetaManager;
        private readonly IC<IDataValueFormatterManager> formatterManager;
        private readonly System.Collections.Generic.HashSet<string> booleanProperties;
        private readonly System.Collections.Generic.HashSet<string> imageCollectionProperties;

        public LiftingEquipmentTestReportMetaResolverProvider(
            IC<IPropertyMetadataResolverManager> metaResolverManager,
            IC<IDataValueFormatterManager> dataValueFormatterManager)
        {
            propertyMetaManager = metaResolverManager;
            formatterManager = dataValueFormatterManager;

            // Leaf names whose changes ResolveDelta describes as booleans; they are the same two
            // answers that UnsetAnswer clears.
            booleanProperties = ["DefectsDetectableAfterTest", "DefectsDetectableBeforeTest"];

            // Found by reflection: every property of the report interface typed as an observable
            // collection of image views. Type.GetProperties on an interface lists only the members
            // it declares itself, not those of interfaces it extends.
            imageCollectionProperties =
            typeof(ILiftingEquipmentTestReport).GetProperties()
                .Where(x => x.PropertyType == typeof(IObservableCollection<IImageView>))
                .Select(x => x.Name)
                .ToHashSet();
        }


        public override int SortOrder => 9000;

        protected override bool
        IsHandledData(DataId dataId) => dataId.Path[0] == "LiftingEquipmentTestReport" && dataId.Path.Count > 1;


        protected override IDataDeltaMetadata
        ResolveDelta(DataId dataid, object? previous, object? next)
        {
            var meta = ResolveMeta(dataid);

            // A null or non-bool next value is passed as false, the same as an explicit false, and
            // the previous value is not used.
            if (booleanProperties.Contains(dataid.Leaf))
            {
                return DataMetaResolverHelper
                    .GetBooleanDeltaMeta(meta, meta.Name, next is bool b ? b : false);
            }


            var defaultDelta = DataMetaResolverHelper
                .GetDefaultDeltaMeta(meta, previous, next, formatterManager.Instance);

            // The check uses the property segment rather than the leaf, so a change deeper inside
            // an image collection item also gets the image label.
            if (imageCollectionProperties.Contains(dataid.Path[1]))
            {
                // If image collection we override the name to be more context-appropriate to lifting equipment
                return new DataDeltaMetadata(
                    meta,
                    defaultDelta.PreviousState,
                    defaultDelta.NextState,
                    "Ändringar av bilder på provningsrapport för lyftanordningar".ToTranslatable());
            }

            return defaultDelta;
        }


        protected override IDataMetadata
        ResolveMeta(DataId dataid)
        {
            if (dataid.Path.Count >= 2)
            {
                string propertyName = dataid.Path[1];

                if (imageCollectionProperties.Contains(propertyName))
                {
                    return new DataMetadata(
                        dataid,
                        "Bild på provningsrapport för lyftanordningar".ToTranslatable(),
                        TString.Empty);
                }

                // When the manager has nothing for the property, a fallback built from the
                // property name supplies the name and description.
                var meta = propertyMetaManager.Instance
                    .ResolveMeta(typeof(ILiftingEquipmentTestReport), propertyName)
                    .GetValueOrDefault(PropertyMetadata.GetFallback(propertyName))!;

                return new DataMetadata(
                    dataid,
                    meta.Name,
                    meta.Description);
            }

            // Paths with fewer than two segments end up here and use the whole path as an
            // untranslated name.
            return new DataMetadata(
                dataid,
                dataid.GetPath().DontTranslate(),
                TString.Empty);
        }
    }
}
