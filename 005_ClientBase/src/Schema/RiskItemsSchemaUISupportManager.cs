/*
 * Merges the visible risk item types reported by every injected provider into one array, dropping
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Document.Model.Schema
{
    [AutoRegister]
    public sealed class RiskItemsSchemaUISupportManager : IRiskItemsSchemaVisibleSupportManager
    {
        private IReadOnlyList<IRiskItemsSchemaVisibleSupportProvider> _providers;
        public RiskItemsSchemaUISupportManager(IReadOnlyList<IRiskItemsSchemaVisibleSupportProvider> providers)
        {
            _providers = providers;
        }

        IReadOnlyList<RiskItemTypeId> IRiskItemsSchemaVisibleSupportManager.GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent)
        {
            List<RiskItemTypeId> ret = new List<RiskItemTypeId>();
            foreach (IRiskItemsSchemaVisibleSupportProvider visibleItemTypesProvider in _providers)
            {
                ret.AddRange(visibleItemTypesProvider.GetVisibleRiskItemTypes(schema, editorContent));
            }

            // Distinct keeps the first occurrence of each type, so the result follows provider
            // order.
            return ret.Distinct().ToArray();
        }
    }
}
