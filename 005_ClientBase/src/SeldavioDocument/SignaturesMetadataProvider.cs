/*
 * Registers metadata for the Signatures collection of signature info items. It passes that
 * collection name, a translatable label and both managers to the shared base.
 */
using Seldavio.Services.Meta;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.SeldavioDocument
{
    [AutoRegister]
    public sealed class SignaturesMetadataProvider
    : CollectionOnSeldavioDocumentMetadataProvider<ISignatureInfo>
    {
        public SignaturesMetadataProvider(
            IC<IPropertyMetadataResolverManager> propertyMetaManager,
            IC<IDataValueFormatterManager> formatterManager)
        : base("Signatures", "Signaturförtydligande".ToTranslatable(), propertyMetaManager, formatterManager)
        { }
    }
}
