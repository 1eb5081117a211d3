/*
 * Asks whether the machine will be used as work equipment and, if so, under the Swedish AFS2023
 * rules or the EC2009 directive. The page is shown only while UseOfWorkEquipmentAvailable() holds,
 * and the answer picks which options page follows.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_UseOfWorkEquipment : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public NewDocumentWizard_UseOfWorkEquipment(IC<IIconManager> iconManager) : base(iconManager, 1500,
        "UseOfWorkEquipment",
        "Ska maskinen eller relaterad produkt användas för eget bruk?¤",
        "Speciella bestämmelser gäller vid användning av arbetsutrustning i arbetet. Exempelvis ska en riskbedömning finnas dokumenterad för varje maskin eller annan arbetsutrustning.¤",
        IconEnum.AddCircleOutline)
    {
    }

    public override bool IsVisible(NewDocumentWizardData data) => data.UseOfWorkEquipmentAvailable();

    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue("Nej, ej aktuellt.¤")]
        None = 1,

        /// <summary>
        /// AFS2023 and EC2009 share one label and differ only in their description. AFS2023 leads
        /// to the AFS2023 options page and EC2009 to the 2009 options page, while None leads to
        /// neither.
        /// </summary>
        [WizardEnumValue("Ja, användning av arbetsutrustning ska beaktas¤", "Utrustningen används i Sverige – beakta AFS 2023:11, 2 kap.¤")]
        AFS2023 = 2,

        [WizardEnumValue("Ja, användning av arbetsutrustning ska beaktas¤", "Utrustningen används i annat EES-land än Sverige – beakta EU-direktiv 2009/104/EG.¤")]
        EC2009 = 3
    }
}
