/*
 * Offers an opt-in page of extra requirements for particular machine categories, bound through
 * nameof to five properties of NewDocumentWizardData so a property rename keeps the list in step.
 * It appears on the new-machine path, or for an unchanged machine commissioned in one of the two
 * later periods.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_AdditionalRequirementSpecificMachinery : MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData>
{
    public NewDocumentWizard_AdditionalRequirementSpecificMachinery(IC<IIconManager> iconManager) : base(1400, iconManager,
        "Välj till ytterligare krav:¤".ToTranslatable(),
        "För vissa maskinkategorier ställs ytterligare grundläggande hälso- och säkerhetskrav. Välj till de krav som är tillämpliga. Kraven kan läggas till eller väljas bort senare.¤".ToTranslatable(),
        IconEnum.AddCircleOutline, targetProperties: new[]
        {
            nameof(NewDocumentWizardData.FoodStuffs),
            nameof(NewDocumentWizardData.MachineryMobility),
            nameof(NewDocumentWizardData.LiftingEquipment),
            nameof(NewDocumentWizardData.UndergroundMachinery),
            nameof(NewDocumentWizardData.LiftingOfPersons)
        })
    {
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, this reads ProceedAsNewMachine() ||
    /// (UnchangedMachine &amp;&amp; (Between1995And2027 || LaterThan2027)). An unchanged machine
    /// with Before1995 gets the minimum-requirement page instead.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => data.ProceedAsNewMachine() || data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine && (data.DateOfCommissioningExistingMachine == NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Between1995And2027 || data.DateOfCommissioningExistingMachine == NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.LaterThan2027);
}
