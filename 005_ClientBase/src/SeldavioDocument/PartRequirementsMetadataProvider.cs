/*
 * Registers metadata for the PartRequirements collection of part requirement items. It passes that
 * collection name, a translatable label and both managers to the shared collection base.
 */
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class PartRequirementMetadataProvider
    : CollectionOnSeldavioDocumentMetadataProvider<IPartRequirement>
    {
        public PartRequirementMetadataProvider(
            IC<IPropertyMetadataResolverManager> propertyMetaManager,
            IC<IDataValueFormatterManager> formatterManager)
        : base("PartRequirements", "Krav på ingående delmaskiner/apparater".ToTranslatable(), propertyMetaManager, formatterManager)
        { }
    }
}
