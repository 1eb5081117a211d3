/*
 * Names a risk items schema by its provider and its version.
 */
namespace Seldavio.Document.Model.Schema;
public sealed record RiskItemsSchemaId( string ProviderId, string Version ) : IRiskItemsSchemaId
{
    public static RiskItemsSchemaId Empty = new RiskItemsSchemaId(string.Empty, string.Empty); 
}
