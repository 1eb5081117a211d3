/*
 * Turns the new-document wizard's answers into a DocumentSetup: a schema id, the risk item types
 * to add, actions that set flags on the new document, and summary lines. GetDocumentSetup first
 * picks a branch from the entry point and the commissioning date. It then adds the chosen
 * machinery parts and any use-of-work-equipment parts, resolves the current schema and names each
 * type. AddUseOfWorkEquipment is the shared step for work-equipment parts. Any combination of
 * answers that leads to no document returns a failed result with a message instead.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.EU2023;
using Seldavio.Document.Model.MD2006;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

// The constructor and the document setup that the answers lead to.
public sealed partial class NewDocumentWizardData
{
    /// <summary>
    /// Reset runs after the three services are stored, so it can already use them.
    /// </summary>
    public NewDocumentWizardData(IDocumentService documentService, IRiskItemsSchemaManager riskItemsSchemaManager, IRiskItemTypeManager riskItemTypeManager)
    {
        DocumentService = documentService;
        RiskItemsSchemaManager = riskItemsSchemaManager;
        RiskItemTypeManager = riskItemTypeManager;
        Reset();
    }

    /// <summary>
    /// Ny maskin (eller väsentlig ändring): 2006/42/EG eller 2023/1230 efter datum, bilagans del 1 och de tillvalda
    /// delarna 2-6. Befintlig maskin: samma efter datum, eller före 1995 bara minimikraven. Därtill de valda delarna om
    /// användning av arbetsutrustning.
    /// </summary>
    OperationResult<DocumentSetup> GetDocumentSetup()
    {
        var types = new List<RiskItemTypeId>();
        var actions = new List<Action<ISeldavioDocument>>();
        var summaries = new List<TString>();
        // null adds no machinery directive part; false selects MD_TYPES and the MD2006 schema, and
        // true selects MF_TYPES and the EU2023 schema.
        bool? eu2023 = null;
        var machineryType = MachineryDirectiveType.NewMachinery;

        // In this branch the date decides the directive, and a date answer outside the two cases
        // leaves eu2023 null.
        if (this.ProceedAsNewMachine())
        {
            eu2023 = DateOfCommissioningNewMachine switch
            {
                NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.Between1995And2027 => false,
                NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.LaterThan2027 => true,
                _ => null
            };
            // PartOfMachine maps to PartOfMachinery, and every other machine type to NewMachinery.
            machineryType = TypeOfMachine == NewDocumentWizard_TypeOfMachine.OptionsEnum.PartOfMachine ? MachineryDirectiveType.PartOfMachinery : MachineryDirectiveType.NewMachinery;
        }
        else if (EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine)
        {
            machineryType = MachineryDirectiveType.ExistingMachinery;
            // For an unchanged machine, a date from 1995 on picks the directive as for a new
            // machine. Before1995 adds only the minimum-requirement types of the chosen framework
            // and leaves eu2023 null.
            switch (DateOfCommissioningExistingMachine)
            {
                case NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Between1995And2027:
                    eu2023 = false;
                    break;
                case NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.LaterThan2027:
                    eu2023 = true;
                    break;
                // The when-clauses send Before1995 to default unless the minimum requirement is
                // AFS2023 or EC2009.
                case NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995 when MinimumRequirement == NewDocumentWizard_MinimumRequirement.OptionsEnum.AFS2023:
                    AddUseOfWorkEquipment(types, actions, UseOfWorkEquipmentLegalFrameworkType.AFS2023, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A1,
                        (AFS2023EmployersObligations, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11), (AFS2023OrganisationalRequirements, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2));
                    break;
                case NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995 when MinimumRequirement == NewDocumentWizard_MinimumRequirement.OptionsEnum.EC2009:
                    AddUseOfWorkEquipment(types, actions, UseOfWorkEquipmentLegalFrameworkType.Directive, DefaultRiskItemTypes.USE_OF_WE_DIR_1,
                        (EC2009EmployersObligations, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES), (EC2009UseOfWorkEquipment, DefaultRiskItemTypes.USE_OF_WE_DIR_2));
                    break;
                default:
                    return "Välj när maskinen togs i bruk och vilka minimikrav som gäller¤".ToTranslatable().AsFail<DocumentSetup>();
            }
        }
        else
        {
            // Entry points that are neither a new machine nor an unchanged machine produce no
            // document.
            return "Guiden leder inte till något nytt dokument¤".ToTranslatable().AsFail<DocumentSetup>();
        }

        if (eu2023.HasValue)
        {
            var machinery = eu2023.Value ? MF_TYPES : MD_TYPES;
            // Index 0 is always true, so the first machinery type is always included, and the five
            // flags line up with entries 1 to 5. Example: FoodStuffs and LiftingEquipment give
            // indexes 0, 1 and 3.
            var parts = new[] { true, FoodStuffs, MachineryMobility, LiftingEquipment, UndergroundMachinery, LiftingOfPersons };
            types.AddRange(machinery.Where((_, i) => parts[i]));
            // Read now and captured, because the action runs later on the created document.
            var substantialModification = EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification;
            actions.Add(d =>
            {
                d.MachineryDirective = true;
                d.MachineryDirectiveOption = machineryType;
                // The flag is set only for a Modification entry under 2023/1230, that is when
                // eu2023 is true.
                d.SubstantialEU2023Modification = substantialModification && eu2023.Value;
            });
            summaries.Add(eu2023.Value ? EU2023SchemaProvider.EU2023_Name : MD2006RiskItemsSchema.DISPLAY_NAME);
        }
        else if (types.Count == 0)
        {
            // Reached with eu2023 null and no types, for example a new machine whose date answer
            // matched neither case; a Before1995 branch always adds its minimum-requirement type,
            // so it never ends here.
            return "Välj när maskinen ska tas i bruk¤".ToTranslatable().AsFail<DocumentSetup>();
        }

        // These work-equipment parts come on top of the earlier parts, and no minimum-requirement
        // type is passed here.
        if (this.UseOfWorkEquipmentAvailable())
        {
            if (UseOfWorkEquipment == NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.AFS2023)
            {
                AddUseOfWorkEquipment(types, actions, UseOfWorkEquipmentLegalFrameworkType.AFS2023, null,
                    (AFS2023EmployersObligations, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11), (AFS2023OrganisationalRequirements, DefaultRiskItemTypes.USE_OF_WE_AFS_2023_11_A2));
            }
            else if (UseOfWorkEquipment == NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.EC2009)
            {
                AddUseOfWorkEquipment(types, actions, UseOfWorkEquipmentLegalFrameworkType.Directive, null,
                    (EC2009EmployersObligations, DefaultRiskItemTypes.USE_OF_WE_DIR_ARTICLES), (EC2009UseOfWorkEquipment, DefaultRiskItemTypes.USE_OF_WE_DIR_2));
            }
        }

        // Only eu2023 true selects EU2023; false and null both use the MD2006 schema.
        var schemaId = RiskItemsSchemaManager.GetCurrent(eu2023 == true ? EU2023SchemaProvider.ID : MD2006RiskItemsSchema.ID);
        if (!schemaId)
        {
            // A failed schema lookup is passed on as the setup's failure.
            return schemaId.As<DocumentSetup>();
        }

        foreach (var id in types)
        {
            var type = RiskItemTypeManager.GetRiskItemType(id);
            // A type the manager cannot resolve is listed by its raw item id, untranslated,
            // instead of failing the setup.
            summaries.Add(type ? TString.Join(" – ", type.Value.LegalFrameworkName, type.Value.Name) : id.ItemId.DontTranslate());
        }

        return new DocumentSetup(schemaId.Value, types, actions, summaries).AsSuccess();
    }

    private void AddUseOfWorkEquipment(List<RiskItemTypeId> types, List<Action<ISeldavioDocument>> actions, UseOfWorkEquipmentLegalFrameworkType framework,
        RiskItemTypeId? minimumRequirements, params (bool Selected, RiskItemTypeId Type)[] parts)
    {
        // The minimum-requirements type, when given, comes before the selected parts.
        if (minimumRequirements != null)
        {
            types.Add(minimumRequirements);
        }

        types.AddRange(parts.Where(x => x.Selected).Select(x => x.Type));
        // The entry point is read when the setup is built and captured, because the action runs
        // later on the document.
        var existing = EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine;
        actions.Add(d =>
        {
            d.UseOfWorkEquipment = true;
            d.UseOfWorkEquipmentLegalFramework = framework;
            // Existing only for an unchanged machine; every other entry point leaves the type
            // Undefined.
            d.UseOfWorkEquipmentType = existing ? UseOfWorkEquipmentType.Existing : UseOfWorkEquipmentType.Undefined;
        });
    }
}
