/*
 * Provides a property-to-data-id resolver for IRiskSource, marked AutoRegister, that adds no
 * behaviour to its generic base class.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services.Meta;
using Seldavio.Toolbox.IOC;

namespace Seldavio.DeltaDoc
{
	[AutoRegister]
	public sealed class RiskSourcePropertyToDataResolverProvider : PropertyAccessInstanceLeafToDataIdResolverBase<IRiskSource>
	{
        public RiskSourcePropertyToDataResolverProvider()
        {
        }
    }
}
