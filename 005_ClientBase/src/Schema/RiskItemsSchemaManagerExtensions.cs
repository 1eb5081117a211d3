/*
 * Extension methods that first ask the manager for the current schema id of a provider and then
 * use that id to get either the whole schema or one risk item from it.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema;

public static class RiskItemsSchemaManagerExtensions
{

    public static OperationResult<IRiskItemsSchema> GetCurrentSchema( this IRiskItemsSchemaManager manager, string providerId )
    {
        var currentId = manager.GetCurrent( providerId );

        // If there is no current id, that failure is returned, converted to the schema result
        // type, and GetSchema is not called.
        return currentId
                ? manager.GetSchema( currentId.Value! )
                : currentId.As<IRiskItemsSchema>();
    }
    
    
    public static OperationResult<ISchemaRiskItem> GetCurrentSchemaRiskItem( this IRiskItemsSchemaManager manager, string providerId,  SchemaRiskItemId itemId )
    {
        var currentId = manager.GetCurrent( providerId );
        // The item id is used only after the current schema id has been found, so a missing
        // current id gives the GetCurrent failure rather than an item lookup failure.
        return currentId
                ? manager.GetSchemaRiskItem( currentId.Value!, itemId )
                : currentId.As<ISchemaRiskItem>();
    }
}
