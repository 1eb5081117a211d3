/*
 * Asks which kind of product the document concerns: a complete machine, a partly completed
 * machine, or one of five related products. It appears only on the new-machine path after a
 * commissioning period has been picked. The options come from the attributes on OptionsEnum; each
 * carries a label, and the first two also carry a longer definition text.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_TypeOfMachine : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public NewDocumentWizard_TypeOfMachine(IC<IIconManager> iconManager) : base(iconManager, 1300,
        "TypeOfMachine",
        "Vilken typ av maskin eller produkt gäller det?¤",
        "Maskiner eller produkter kan försäkras på olika sätt beroende på den avsedda implementationen. En hel och färdig maskin som ska installeras och tas i drift utan ytterligare komplement, betraktas i regel som en ny maskin, medan maskiner som ska integreras eller kompletteras, exempelvis en robot, betraktas som en delvis fullbordad maskin.¤",
        IconEnum.PrecisionManufacturing)
    {
    }

    /// <summary>
    /// Of the three defined DateOfCommissioningNewMachine values this excludes only NotSet, so the
    /// page stays hidden until the commissioning question has been answered.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => data.ProceedAsNewMachine() && (data.DateOfCommissioningNewMachine == NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.Between1995And2027 || data.DateOfCommissioningNewMachine == NewDocumentWizard_DateOfCommissioningNewMachine.OptionsEnum.LaterThan2027);

    /// <summary>
    /// The values run contiguously from 1 to 7, with NotSet at 0 as the default.
    /// </summary>
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue("Ny maskin¤", "En maskin är en sammansatt enhet med rörliga delar, avsedd att utföra ett särskilt ändamål och utrustad med eller avsedd att utrustas med ett drivsystem som inte drivs direkt av människa eller djur. Den kan vara komplett eller sakna vissa delar som behövs för anslutning till en energi- eller rörelsekälla, och omfattar även enheter för lyft där manuell kraft används. Maskiner kan också bestå av flera enheter som samverkar för ett gemensamt syfte som exempelvis en maskinlinje.¤")]
        NewMachine = 1,

        [WizardEnumValue("Ny delvis fullbordad maskin¤", "En delvis fullbordad maskin är en enhet som ännu inte är en maskin eftersom den inte kan utföra en specifik funktion och som endast är avsedd att byggas in i eller sammanfogas med en maskin eller annan delvis fullbordad maskin eller utrustning och därigenom bilda en maskin.¤")]
        PartOfMachine = 2,

        /// <summary>
        /// ReplaceableEquipment through RemovableMechanicalTransfer pass the same groupHeader text,
        /// "Ny relaterad produkt" (new related product), and no description. NewMachine and
        /// PartOfMachine have descriptions and no header.
        /// </summary>
        [WizardEnumValue("Utbytbar utrustning¤", groupHeader: "Ny relaterad produkt¤")]
        ReplaceableEquipment = 3,

        [WizardEnumValue("Säkerhetskomponent¤", groupHeader: "Ny relaterad produkt¤")]
        SafetyComponent = 4,

        [WizardEnumValue("Lyftredskap¤", groupHeader: "Ny relaterad produkt¤")]
        LiftEquipment = 5,

        [WizardEnumValue("Kedja, kätting, lina eller vävband¤", groupHeader: "Ny relaterad produkt¤")]
        Chain = 6,

        [WizardEnumValue("Avtagbar mekanisk kraftöverföringsanordning¤", groupHeader: "Ny relaterad produkt¤")]
        RemovableMechanicalTransfer = 7
    }
}
