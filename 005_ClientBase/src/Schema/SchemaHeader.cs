/*
 * Holds a numbered schema header and its parent header. Header ids reuse the two-part provider and
 * item id.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema
{
    public sealed record SchemaHeader(
                SchemaHeaderId Id,
                SchemaHeaderId ParentId,
                string Number,
                TString Name,
                SchemaPartType PartType,
                SchemaHeaderType HeaderType
                ) : ISchemaHeader
    {
        public override string ToString()
        {
            // This gives text such as "1.2 Name (PartType)", made from the number, the text value
            // of the name and the part type.
            return Number + " " + Name.Value + " (" + this.PartType.ToString() + ")";
        }
    }

    public sealed class SchemaHeaderId( string providerId, string itemId ) : CompoundIdBase( providerId, itemId )
    {
        public static readonly SchemaHeaderId Empty = new(string.Empty, string.Empty);
    }

    public static class SchemaHeaderIdExtensions
    {
        public static bool IsNullOrEmpty( this SchemaHeaderId id )
        {
            // A header counts as empty when it is null or when its ProviderId is empty, so
            // SchemaHeaderId.Empty counts as empty whatever its item part holds.
            return id == null || string.IsNullOrEmpty( id.ProviderId );
        }
    }
}
