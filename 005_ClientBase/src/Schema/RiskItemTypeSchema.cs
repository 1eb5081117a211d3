/*
 * Holds the risk items and headers that belong to a single risk item type.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema;


public sealed record RiskItemTypeSchema(
            RiskItemTypeId TypeId,
            IReadOnlyList<ISchemaRiskItem> RiskItems,
            IReadOnlyList<ISchemaHeader> Headers
                ) : IRiskItemTypeSchema
{
    /// <summary>
    /// Gives a schema with the type id but no risk items and no headers, used when a type has no
    /// content.
    /// </summary>
    public static IRiskItemTypeSchema GetEmpty( RiskItemTypeId typeId ) => 
                    new RiskItemTypeSchema( typeId, Toolbox.Collections.EmptyList<ISchemaRiskItem>.Value, Toolbox.Collections.EmptyList<ISchemaHeader>.Value );
}
