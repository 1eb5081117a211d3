/*
 * Picks the use-of-work-equipment risk item types to show, based on the document's legal framework
 * and its selected type ids. Each framework, AFS, AFS2023 or Directive, owns three types, and a
 * type appears only if its framework is chosen and it is selected. The second check of each group
 * also hides its type while the machinery directive is on. The result keeps a fixed order: the AFS
 * group, then AFS2023, then Directive.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.UI.Wpf.ReadModel;
using System.Collections.Generic;

namespace Seldavio.Schema;

internal static class UseOfWorkEquipmentVisibleHelper
{
    public static IReadOnlyList<RiskItemTypeId> GetVisibleUseOfWorkEquipmentTypes(IEditorContent editorContent)
    {
        var list = new List<RiskItemTypeId>();

        var doc = editorContent.Document;

        var selectedTypes = Seldavio.UI.Wpf.ReadModel.SelectedRiskItemTypeHandler.GetSelectedTypeIds(doc.SelectedRiskItemTypeIdsJson);

        // All three flags need UseOfWorkEquipment and compare one enum value, so at most one is
        // true and the result is empty when the flag is off.
        var isEspAfs = doc.UseOfWorkEquipment && doc.UseOfWorkEquipmentLegalFramework == UseOfWorkEquipmentLegalFrameworkType.AFS;
        var isDirAnnex2 = doc.UseOfWorkEquipment && doc.UseOfWorkEquipmentLegalFramework == UseOfWorkEquipmentLegalFrameworkType.Directive;
        var isEUAfs2023 = doc.UseOfWorkEquipment && doc.UseOfWorkEquipmentLegalFramework == UseOfWorkEquipmentLegalFrameworkType.AFS2023;

        if (isEspAfs && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_IA))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_IA);
        }

        if (isEspAfs && !doc.MachineryDirective && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_A))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_A);
        }

        if (isEspAfs && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_B))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_B);
        }

        if (isEUAfs2023 && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11);
        }

        // Example: AFS2023 with the machinery directive on and all three types selected yields
        // USE_OF_WE_AFS_2023_11 and USE_OF_WE_AFS_2023_11_A2 only.
        if (isEUAfs2023 && !doc.MachineryDirective && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1);
        }

        if (isEUAfs2023 && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2);
        }

        if (isDirAnnex2 && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES);
        }

        if (isDirAnnex2 && !doc.MachineryDirective && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_DIR_1))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_DIR_1);
        }

        if (isDirAnnex2 && selectedTypes.Contains(DefaultRiskItemTypes.USE_OF_WE_DIR_2))
        {
            list.Add(DefaultRiskItemTypes.USE_OF_WE_DIR_2);
        }

        return list;
    }
}
