/*
 * Decides which risk item types to show for an EU2023 schema, in schema order followed by
 * use-of-work-equipment types, and returns an empty list for any other schema.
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
public sealed class EU2023RiskItemsSchemaUISupportProvider
    : IRiskItemsSchemaVisibleSupportProvider
{
    IReadOnlyList<RiskItemTypeId> IRiskItemsSchemaVisibleSupportProvider
        .GetVisibleRiskItemTypes(IRiskItemsSchema schema, IEditorContent editorContent)
    {
        if (schema.Id.ProviderId == "EU2023")
        {
            var list = new List<RiskItemTypeId>();

            var doc = editorContent.Document;

            if (doc.MachineryDirective)
            {
                var selectedTypes = Seldavio.UI.Wpf.ReadModel.SelectedRiskItemTypeHandler.GetSelectedTypeIds(doc.SelectedRiskItemTypeIdsJson);

                if (doc.MachineryDirective && doc.MachineryDirectiveOption != MachineryDirectiveType.Undefined)
                {
                    // The schema's first type is shown without a selection check, but only with a
                    // defined directive option; First throws if the schema has no types.
                    list.Add(schema.RiskItemTypes.First().Id);
                }

                // Later types need selection and provider EU2023, and still appear when the option
                // is Undefined.
                list.AddRange(schema.RiskItemTypes.Skip(1).Select(x => x.Id).Where(x => selectedTypes.Contains(x) && x.ProviderId == "EU2023"));
            }

            if (doc.UseOfWorkEquipment)
            {
                list.AddRange(UseOfWorkEquipmentVisibleHelper.GetVisibleUseOfWorkEquipmentTypes(editorContent));
            }

            return list;
        }
        else
        {
            return EmptyList<RiskItemTypeId>.Value;
        }
    }
}
