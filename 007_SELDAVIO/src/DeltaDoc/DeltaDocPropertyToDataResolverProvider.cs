/*
 * Provides a property-to-data-id resolver for ISeldavioDocument, marked AutoRegister, that adds no
 * behaviour to its generic base class.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Meta;
using Seldavio.Toolbox.IOC;

namespace Seldavio.DeltaDoc
{
	[AutoRegister]
	public sealed class DeltaDocPropertyToDataResolverProvider : PropertyAccessInstanceLeafToDataIdResolverBase<ISeldavioDocument>
	{
        public DeltaDocPropertyToDataResolverProvider()
        {
        }
    }
}
