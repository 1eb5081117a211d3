/*
 * Counterpart of the AFS2023 additional-options page for the EC2009 branch. An unchanged machine
 * commissioned Before1995 with MinimumRequirement EC2009 may tick employer obligations or use of
 * work equipment, or leave both unchecked, since no validator is given.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_UseOfWorkEquipmentEC2009AdditionalOptions : MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData>
{
    public NewDocumentWizard_UseOfWorkEquipmentEC2009AdditionalOptions(IC<IIconManager> iconManager) : base(1660, iconManager,
        "Ytterligare alternativ 2009/104/EG¤".ToTranslatable(),
        "Krav för Arbetsgivares skyldigheter samt användning av arbetsutrustning är två delar inom direktiv 2009/104/EG som på en övergripande nivå avser säkerställa att en god nivå på rutiner och säkerhet finns på en arbetsplats.¤".ToTranslatable(),
        IconEnum.AddCircleOutline, targetProperties: new[]
        {
            nameof(NewDocumentWizardData.EC2009EmployersObligations),
            nameof(NewDocumentWizardData.EC2009UseOfWorkEquipment)
        })
    {
    }

    /// <summary>
    /// Requiring !UseOfWorkEquipmentAvailable() keeps this page apart from the EC2009 options page,
    /// which targets the same two properties but needs that call to return true.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => !data.UseOfWorkEquipmentAvailable() && data.DateOfCommissioningExistingMachine == NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995 && data.MinimumRequirement == NewDocumentWizard_MinimumRequirement.OptionsEnum.EC2009;
}
