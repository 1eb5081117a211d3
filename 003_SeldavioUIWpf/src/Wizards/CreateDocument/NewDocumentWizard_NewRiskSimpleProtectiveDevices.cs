/*
 * Asks whether simpler protection can remove a new risk that existing safeguards do not cover, or
 * lower it enough. It ends the new-risk chain on the modification path. Unlike the earlier
 * new-risk questions, it is built with its next button enabled.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_NewRiskSimpleProtectiveDevices
    : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ja¤",
            description: "Ja, enklare skydd kan användas för att eliminera eller reducera risken tillräckligt.¤",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Nej¤",
            description: "Nej, enklare skydd kan inte implementeras eller reducera risken tillräckligt.¤",
            disabled: false,
            visible: true
        )]
        No,
    }

    /// <summary>
    /// Order 500 places it after NewRiskSafeguardsSufficient at 400 and before the existing-risk
    /// questions, which start at 600.
    /// </summary>
    public NewDocumentWizard_NewRiskSimpleProtectiveDevices(IC<IIconManager> iconManager)
        : base(
            iconManager: iconManager,
            order: 500,
            name: "NewRiskSimpleProtectiveDevices",
            title: "Kan enklare skydd eliminera eller sänka risken tillräckligt?¤",
            description: "Enklare skydd kan vara staket, barriärer eller andra installationer som inte har någon inverkan på maskinens funktion. " +
                         "Enklare skydd kan även vara lås- eller skyddsannordningar så länge detta inte påverkar befintligt säkerhets- eller styrsystems avsedda beteende.¤",
            imageUri: IconEnum.Construction,
            nextButtonEnabled: true,
            cancelButtonEnabled: true,
            resetButtonEnabled: false,
            next: null
        )
    {
    }

    /// <summary>
    /// All four conditions must hold: Modification, Yes to NewRiskSource, Yes to NewRisk and No to
    /// NewRiskSafeguardsSufficient. Example: answering Yes to the safeguards question hides this
    /// step, because existing protection already covers the new risk.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification
        && data.NewRiskSource == NewDocumentWizard_NewRiskSource.OptionsEnum.Yes
        && data.NewRisk == NewDocumentWizard_NewRisk.OptionsEnum.Yes
        && data.NewRiskSafeguardsSufficient == NewDocumentWizard_NewRiskSafeguardsSufficient.OptionsEnum.No;
}
