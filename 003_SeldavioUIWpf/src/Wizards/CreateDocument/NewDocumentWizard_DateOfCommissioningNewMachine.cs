/*
 * Asks when a new machine or related product will be put into service or placed on the market, and
 * is shown only on the new-machine path. The chosen period is what lets the machine-type page
 * appear.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_DateOfCommissioningNewMachine : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public NewDocumentWizard_DateOfCommissioningNewMachine(IC<IIconManager> iconManager) : base(iconManager, 1200,
        "DateOfCommissioningNewMachine",
        "När ska maskinen eller den relaterade produkten tas i bruk eller släppas ut på marknaden?¤",
        "Beroende på när en ny maskin eller relaterad produkt ska tas i bruk eller släppas på marknaden tillämpas olika regelverk.\\nVälj det alternativ som motsvarar den period då produkten förväntas tas i bruk eller släppas på marknaden.¤",
        IconEnum.CalendarMonth)
    {
    }

    public override bool IsVisible(NewDocumentWizardData data) => data.ProceedAsNewMachine();

    /// <summary>
    /// NotSet is the default. The machine-type page treats either of the other two values as a
    /// chosen period, and it stays hidden while this is still NotSet.
    /// </summary>
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue("2027-01-19 eller tidigare¤", "Maskindirektivet (2006/42/EG) gäller fram till detta datum.¤")]
        Between1995And2027 = 2,

        [WizardEnumValue("2027-01-20 eller senare¤", "Maskinförordningen (2023/1230/EU) gäller från detta datum.¤")]
        LaterThan2027 = 3
    }
}
