using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

/// <summary>
/// Were asking if an existing risk (identified by the user) increased. Things
/// that can increase a risk is changes in speed, weight and balance and other
/// alterations in operation.
/// </summary>
[AutoRegister]
public sealed class NewDocumentWizard_ExistingRiskIncreased
    : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    /// <summary>
    /// A Yes answer here is what makes ExistingRiskMeasuresSufficient visible. No or NotSet keeps
    /// that step and the one after it hidden.
    /// </summary>
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ja¤",
            description: "Ja, en befintlig risk har ökat.¤",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Nej¤",
            description: "Nej, en befintlig risk har inte ökat.¤",
            disabled: false,
            visible: true
        )]
        No,
    }

    public NewDocumentWizard_ExistingRiskIncreased(IC<IIconManager> iconManager)
        : base(
            iconManager: iconManager,
            order: 600,
            name: "ExistingRiskIncreased",
            title: "Har en befintlig risk ökat?¤",
            description: "En befintlig risk kan öka till följd av exempelvis ändrad hastighet, vikt- och balansförändringar eller ändrade funktioner.¤",
            imageUri: IconEnum.TrendingUp,
            nextButtonEnabled: true,
            cancelButtonEnabled: true,
            resetButtonEnabled: false,
            next: null
        )
    {
    }

    /// <summary>
    /// This step shows only for a modification, and only while NewRiskThatMustBeHandled is false.
    /// When it is true, the whole existing-risk chain (orders 600 to 800) is skipped.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification
        && !data.NewRiskThatMustBeHandled(); // There is a risk that must always be handled
}
