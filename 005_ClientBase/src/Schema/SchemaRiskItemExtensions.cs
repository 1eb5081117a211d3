/*
 * Lists the questions of a schema risk item that are not header entries.
 */
using Seldavio.Toolbox.Collections;

namespace Seldavio.Document.Model.Schema;

public static class SchemaRiskItemExtensions
{
    public static IReadOnlyList<ISchemaQuestion> GetRealQuestions( this ISchemaRiskItem schemaRiskItem )
    {
        return schemaRiskItem
            .Questions
            .Where( x => !x.IsHeader )
            .EnsureList();
    }
}
