/*
 * Offers the two AFS2023 option groups, employer obligations and organisational requirements, to
 * an unchanged machine commissioned Before1995 whose minimum requirement is AFS2023. No validator
 * is given, so both may stay unchecked.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_UseOfWorkEquipment2023AdditionalOptions : MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData>
{
    public NewDocumentWizard_UseOfWorkEquipment2023AdditionalOptions(IC<IIconManager> iconManager) : base(1650, iconManager,
        "Ytterligare AFS 2023:11-alternativ¤".ToTranslatable(),
        "Arbetsgivares skyldigheter samt organisatoriska krav är två delar inom AFS 2023:11 som på en övergripande nivå avser säkerställa att en god nivå på rutiner och säkerhet finns på en arbetsplats.¤".ToTranslatable(),
        IconEnum.AddCircleOutline, targetProperties: new[]
        {
            nameof(NewDocumentWizardData.AFS2023EmployersObligations),
            nameof(NewDocumentWizardData.AFS2023OrganisationalRequirements)
        })
    {
    }

    /// <summary>
    /// The leading !UseOfWorkEquipmentAvailable() makes this page and the AFS2023 options page
    /// mutually exclusive for the same data, even though both target the same two properties.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => !data.UseOfWorkEquipmentAvailable() && data.DateOfCommissioningExistingMachine == NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995 && data.MinimumRequirement == NewDocumentWizard_MinimumRequirement.OptionsEnum.AFS2023;
}
