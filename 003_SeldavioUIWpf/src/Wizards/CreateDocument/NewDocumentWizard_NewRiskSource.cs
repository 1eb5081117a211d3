/*
 * Asks, as the first modification question, whether the change has added a new risk source. Its
 * answer, read as data.NewRiskSource, gates NewRisk and the later new-risk steps, all of which
 * require Yes here.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_NewRiskSource : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ja¤",
            description: "Ja, minst en ny riskkälla har tillkommit.¤",
            disabled: false,
            visible: true
        )]
        Yes,

        [WizardEnumValue(
            title: "Nej¤",
            description: "Nej, inga nya riskkällor har tillkommit.¤",
            disabled: false,
            visible: true
        )]
        No,
    }

    /// <summary>
    /// Order 200 puts it right after the entry point at 100.
    /// </summary>
    public NewDocumentWizard_NewRiskSource(IC<IIconManager> iconManager)
        : base
        (
            iconManager: iconManager,
            order: 200,
            name: "NewRiskSource",
            title: "Har en ny riskkälla tillkommit?¤",
            description: "En ny riskkälla kan utöver uppenbara anledningar även uppstå vid kapacitetsökningar eller förändrad funktion. Tänk även på hur befintliga säkerhetssystem eller styrkretsar påverkas.¤",
            imageUri: IconEnum.CrisisAlert,
            nextButtonEnabled: false,
            cancelButtonEnabled: true,
            resetButtonEnabled: false,
            next: null
        )
    {
    }

    /// <summary>
    /// Depends only on the entry point: any Modification choice shows this step, whatever the later
    /// answers are.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data)
    {
        return data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification;
    }
}
