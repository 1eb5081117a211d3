/*
 * Closing checkpoint of the modification path. It tells the user the change can be treated as not
 * substantial and offers two choices: document the change, or end the wizard. Unlike the question
 * steps, it passes a next selector that closes the wizard on No and otherwise moves on.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_NotSubstansialModificationSummary
    : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Dokumentera och spara modifikation¤",
            description: "",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Gör inget och avsluta guiden¤",
            description: "",
            disabled: false,
            visible: true
        )]
        No,
    }

    /// <summary>
    /// Order 1000 is the highest value here. Both answer descriptions are empty. The selector maps
    /// No to NextWizardStep.Close and every other value, Yes or NotSet, to NextWizardStep.Next.
    /// </summary>
    public NewDocumentWizard_NotSubstansialModificationSummary(IC<IIconManager> iconmanager)
        : base(
            iconManager: iconmanager,
            order: 1000,
            name: "SignificantModificationCheckpoint",
            title: "Modifikationen kan betraktas som en ej väsentlig ändring.¤",
            description: "Ej väsentlig ändring innebär att maskinen eller produkten, fortsatt anses säker, och ingen ny CE-märkning krävs. " +
                         "Dokumentera alltid ändringen samt hur du motiverat eller bedömt eventuella risker och skydd.¤",
            imageUri: IconEnum.CheckCircle,
            nextButtonEnabled: false,
            cancelButtonEnabled: false,
            resetButtonEnabled: false,
            next: new(x => x is OptionsEnum.No ? NextWizardStep.Close : NextWizardStep.Next)
        )
    {
    }

    /// <summary>
    /// Shown only on the modification path, and only when neither NewRiskThatMustBeHandled nor
    /// ExistingRiskThatMustBeHandled reports a risk left to handle.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification
        && !data.NewRiskThatMustBeHandled() // There is a risk that must always be handled
        && !data.ExistingRiskThatMustBeHandled();
}
