/*
 * Lets the user pick AFS2023 work-equipment parts, employer obligations and organisational
 * requirements, after AFS2023 was chosen on the work-equipment page. The validator passed to the
 * base refuses to continue while both are unchecked.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_UseOfWorkEquipment2023Options : MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData>
{
    /// <summary>
    /// The lambda returns OperationResult.Success when either flag is true. With both false it
    /// returns a fail whose message tells the user to go back a step if nothing from that
    /// regulation is wanted.
    /// </summary>
    public NewDocumentWizard_UseOfWorkEquipment2023Options(IC<IIconManager> iconManager) : base(1600, iconManager,
        "AFS 2023:11 om arbetsutrustning och personlig skyddsutrustning - säker användning¤".ToTranslatable(),
        "När en maskiner eller annan arbetsutrustning används av arbetstagare finns föreskrifter som ska följas. Välj delar ur AFS 2023:11 som ska beaktas.¤".ToTranslatable(),
        IconEnum.AddCircleOutline, targetProperties: new[]
        {
            nameof(NewDocumentWizardData.AFS2023EmployersObligations),
            nameof(NewDocumentWizardData.AFS2023OrganisationalRequirements)
        }, d => d.AFS2023EmployersObligations || d.AFS2023OrganisationalRequirements
            ? OperationResult.Success
            : "Minst ett alternativ måste kryssas i. Gå tillbaka ett steg om du inte vill lägga till något ur AFS 2023:11¤".ToTranslatable().AsFail())
    {
    }

    public override bool IsVisible(NewDocumentWizardData data) => data.UseOfWorkEquipmentAvailable() && data.UseOfWorkEquipment == NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.AFS2023;
}
