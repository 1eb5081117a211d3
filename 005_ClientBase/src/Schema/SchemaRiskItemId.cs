/*
 * Identifies a risk item within a schema by provider id and item id.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema
{
    public sealed class SchemaRiskItemId : CompoundIdBase
    {
        public SchemaRiskItemId( string providerId, string itemId )
                    : base( providerId, itemId )
        {
        }
    }
}
