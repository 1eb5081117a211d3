/*
 * Asks whether protection that existed before the modification already covers a new risk source
 * found able to cause harm. It uses the same title and answer texts as the existing-risk variant
 * but has its own NewRiskSafeguardsSufficient value. A No here leads to the simple protective
 * devices question for new risks.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_NewRiskSafeguardsSufficient
    : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ja¤",
            description: "Ja, befintligt skydd anses tillräckligt.¤",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Nej¤",
            description: "Nej, befintligt skydd täcker inte upp för ny risk som uppstått.¤",
            disabled: false,
            visible: true
        )]
        No,
    }

    /// <summary>
    /// Order 400 follows NewRisk at 300.
    /// </summary>
    public NewDocumentWizard_NewRiskSafeguardsSufficient(IC<IIconManager> iconManager)
        : base(
            iconManager: iconManager,
            order: 400,
            name: "NewRiskSafeguardsSufficient",
            title: "Finns befintligt skydd som hanterar risken?¤",
            description: "Även om ny riskkälla eller ökad risk tillkommer, kan befintligt skydd som fanns innan modifikationen vara tillräckligt för att fortsatt anse maskinen som säker.¤",
            imageUri: IconEnum.Shield,
            nextButtonEnabled: false,
            cancelButtonEnabled: true,
            resetButtonEnabled: false,
            next: null
        )
    {
    }

    /// <summary>
    /// Requires Modification plus Yes on both NewRiskSource and NewRisk; every earlier answer in
    /// the chain must be Yes for this step to appear.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) =>
        data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification
        && data.NewRiskSource == NewDocumentWizard_NewRiskSource.OptionsEnum.Yes
        && data.NewRisk == NewDocumentWizard_NewRisk.OptionsEnum.Yes;
}
