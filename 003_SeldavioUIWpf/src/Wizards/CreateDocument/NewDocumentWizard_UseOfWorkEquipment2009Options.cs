/*
 * Offers the EC2009 directive's two option groups, employer obligations and use of work equipment,
 * after EC2009 was chosen on the work-equipment page. It will not proceed unless at least one of
 * them is checked.
 */
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_UseOfWorkEquipment2009Options : MultiOptionBooleanWizardPageFromAttributes<NewDocumentWizardData>
{
    /// <summary>
    /// The validator lambda returns OperationResult.Success when either flag is true. With both
    /// false it returns a fail whose message tells the user to step back instead.
    /// </summary>
    public NewDocumentWizard_UseOfWorkEquipment2009Options(IC<IIconManager> iconManager) : base(1700, iconManager,
        "2009/104/EG-alternativ¤".ToTranslatable(),
        "Krav för Arbetsgivares skyldigheter samt användning av arbetsutrustning är två delar inom direktiv 2009/104/EG som på en övergripande nivå avser säkerställa att en god nivå på rutiner och säkerhet finns på en arbetsplats.¤".ToTranslatable(),
        IconEnum.AddCircleOutline, targetProperties: new[]
        {
            nameof(NewDocumentWizardData.EC2009EmployersObligations),
            nameof(NewDocumentWizardData.EC2009UseOfWorkEquipment)
        }, d => d.EC2009EmployersObligations || d.EC2009UseOfWorkEquipment
            ? OperationResult.Success
            : "Minst ett alternativ måste kryssas i. Gå tillbaka ett steg om du inte vill lägga till något ur 2009/104/EG.¤".ToTranslatable().AsFail())
    {
    }

    /// <summary>
    /// Checking UseOfWorkEquipmentAvailable() as well keeps this page hidden whenever the
    /// work-equipment question itself is hidden, whatever UseOfWorkEquipment still holds.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => data.UseOfWorkEquipmentAvailable() && data.UseOfWorkEquipment == NewDocumentWizard_UseOfWorkEquipment.OptionsEnum.EC2009;
}
