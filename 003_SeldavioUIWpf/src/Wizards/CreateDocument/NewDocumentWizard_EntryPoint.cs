/*
 * Defines the first question of the new-document wizard, asking what the user needs help with: a
 * new machine, a modification of an existing one, or a risk assessment of an unchanged machine.
 * The chosen value is read elsewhere as data.EntryPoint. Each modification step in this wizard
 * checks that value for Modification, so this answer decides which branch of questions follows.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_EntryPoint
    : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    /// <summary>
    /// NotSet is marked as the default and has value 0, so new wizard data starts with no answer;
    /// the other three members carry the title and description text shown for each choice.
    /// </summary>
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue(
            title: "Ny maskin, relaterad produkt eller delvis fullbordad maskin¤",
            description: "Dokumentera processen där det visas hur de tillämpliga grundläggande hälso- och säkerhetskraven för maskiner, relaterade produkter eller delvis fullbordade maskiner har uppfyllts.¤",
            disabled: false,
            visible: true
        )]
        NewMachine,

        [WizardEnumValue(
            title: "Modifiering av befintlig maskin eller relaterad produkt¤",
            description: "Guiden används som stöd för bedömning av en modifiering. Om ändringen bedöms vara väsentlig ska en ny CE-märkning genomföras.¤",
            disabled: false,
            visible: true
        )]
        Modification,

        [WizardEnumValue(
            title: "Riskbedömning av befintlig maskin eller relaterad produkt¤",
            description: "Kontrollera att en befintlig maskin eller relaterad produkt uppfyller kraven som ställdes på den när den togs i bruk eller sattes på marknaden. " +
                         "Kontrollera kraven exempelvis innan den tas i bruk första gången, efter installation eller när utrustningen har flyttats och monterats på en ny plats.¤",
            disabled: false,
            visible: true
        )]
        UnchangedMachine,
    }

    /// <summary>
    /// Order 100 is the lowest order value among these steps. Next and cancel are disabled while
    /// reset is enabled, and next is null, unlike the summary step, which passes a selector.
    /// </summary>
    public NewDocumentWizard_EntryPoint(IC<IIconManager> iconManager)
        : base(
            iconManager: iconManager,
            order: 100,
            name: "EntryPoint",
            title: "Vad behöver du hjälp med?¤",
            description: "Välj det alternativ nedan som stämmer in bäst på vad du behöver hjälp att komma igång med.¤",
            imageUri: IconEnum.ContactSupport,
            nextButtonEnabled: false,
            cancelButtonEnabled: false,
            resetButtonEnabled: true,
            next: null
        )
    {
    }

    /// <summary>
    /// Always visible, whatever has been answered, because every path starts from this question.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => true;
}
