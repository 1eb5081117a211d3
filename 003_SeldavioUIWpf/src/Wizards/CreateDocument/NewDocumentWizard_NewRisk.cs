/*
 * Asks, on the modification path, whether at least one newly added risk source can actually lead
 * to harm. It follows a Yes to NewRiskSource and gates the two new-risk protection questions that
 * come after it.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_NewRisk : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ja¤",
            description: "Ja, minst en ny riskkälla som tillkommit innebär en risk med möljig skadehändelse.¤",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Nej¤",
            description: "Nej, ingen ny riskkälla ger upphov till risk för skada.¤",
            disabled: false,
            visible: true
        )]
        No,
    }

    /// <summary>
    /// Order 300 sits between NewRiskSource at 200 and NewRiskSafeguardsSufficient at 400.
    /// </summary>
    public NewDocumentWizard_NewRisk(IC<IIconManager> iconManager)
        : base(
            iconManager: iconManager,
            order: 300,
            name: "NewRisk",
            title: "Kan minst en ny riskkälla leda till skada?¤",
            description: "Fundera över om en riskfylld situation eller skada kan uppstå till följd av introducerade riskkällor.¤",
            imageUri: IconEnum.PersonalInjury,
            nextButtonEnabled: false,
            cancelButtonEnabled: true,
            resetButtonEnabled: false,
            next: null
        )
    {
    }

    /// <summary>
    /// Hidden unless the entry point is Modification and NewRiskSource was answered Yes; a No there
    /// skips this question.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification
        && data.NewRiskSource == NewDocumentWizard_NewRiskSource.OptionsEnum.Yes;
}
