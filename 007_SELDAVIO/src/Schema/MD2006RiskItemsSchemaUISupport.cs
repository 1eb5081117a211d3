/*
 * Decides which risk item types to show for an md2006 schema: MD1 whenever the machinery directive
 * is on with a defined option, MD2 to MD6 only if also selected in the document, then the visible
 * use-of-work-equipment types. Any other schema yields an empty list.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.ReadModel;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Schema;

[AutoRegister]
public sealed class MD2006RiskItemsSchemaUISupport
    : IRiskItemsSchemaVisibleSupportProvider
{
    IReadOnlyList<RiskItemTypeId> IRiskItemsSchemaVisibleSupportProvider
        .GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent)
    {
        // Exact, case-sensitive match; every other provider's schema gets nothing from here.
        if (schema.Id.ProviderId == "md2006")
        {
            var doc = editorContent.Document;

            var list = new List<RiskItemTypeId>();

            var selectedTypes = Seldavio.UI.Wpf.ReadModel.SelectedRiskItemTypeHandler.GetSelectedTypeIds(doc.SelectedRiskItemTypeIdsJson);

            var isMachineryDirective = doc.MachineryDirective && doc.MachineryDirectiveOption != MachineryDirectiveType.Undefined;

            if (isMachineryDirective)
            {
                // MD1 needs no selection; the others below must appear in the document's selected
                // ids and keep the fixed MD2 to MD6 order.
                list.Add(DefaultRiskItemTypes.MD1);
            }

            if (isMachineryDirective)
            {
                foreach (var item in new[] { DefaultRiskItemTypes.MD2, DefaultRiskItemTypes.MD3, DefaultRiskItemTypes.MD4, DefaultRiskItemTypes.MD5, DefaultRiskItemTypes.MD6 })
                {
                    if (selectedTypes.Contains(item))
                    {
                        list.Add(item);
                    }
                }
            }

            list.AddRange(UseOfWorkEquipmentVisibleHelper.GetVisibleUseOfWorkEquipmentTypes(editorContent));

            return list;
        }
        else
        {
            return EmptyList<RiskItemTypeId>.Value;
        }
    }
}
