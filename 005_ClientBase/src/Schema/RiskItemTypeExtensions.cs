/*
 * Extension methods that look up a risk item type through the manager and return one text property
 * of it, its name or its legal framework name. A failed lookup is passed on as a failure of the
 * new result type, so the caller gets the manager's own failure.
 */
using Seldavio.Toolbox;

namespace Seldavio.Document.Model.Schema
{
    public static class RiskItemTypeExtensions
    {
        public static OperationResult<TString> GetName( this IRiskItemTypeManager manager, RiskItemTypeId riskItemTypeId )
        {
            var item = manager.GetRiskItemType( riskItemTypeId );
            // The result converts to true only on a successful lookup, so Value is read only then.
            if ( item )
                return OperationResultExtensions.AsSuccess( item.Value.Name );

            return item.As<TString>();
        }


        public static OperationResult<TString> GetLegalFrameworkName( this IRiskItemTypeManager manager, RiskItemTypeId riskItemTypeId )
        {
            var item = manager.GetRiskItemType( riskItemTypeId );
            if ( item )
                return OperationResultExtensions.AsSuccess( item.Value.LegalFrameworkName );

            return item.As<TString>();
        }
    }
}
