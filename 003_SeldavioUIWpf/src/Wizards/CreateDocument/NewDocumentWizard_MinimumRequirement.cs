/*
 * Lets an unchanged machine commissioned Before1995 choose which set of minimum requirements
 * applies: the Swedish AFS2023 rules or the EC2009 directive. That choice decides which of the two
 * additional-options pages follows.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

[AutoRegister]
public sealed class NewDocumentWizard_MinimumRequirement : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
    public NewDocumentWizard_MinimumRequirement(IC<IIconManager> iconManager) : base(iconManager, 1630,
        "MinimumRequirement",
        "Minimikraven¤",
        "Kraven i dessa bilagor gäller bara när respektive risk finns och när arbetsutrustningen används. Kraven gäller endast arbetsutrustning tillverkad innan 1995.¤",
        IconEnum.AddCircleOutline)
    {
    }

    /// <summary>
    /// Only the Before1995 period of an unchanged machine reaches this page; the two later periods
    /// go to the additional-requirements page instead.
    /// </summary>
    public override bool IsVisible(NewDocumentWizardData data) => data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine && data.DateOfCommissioningExistingMachine == NewDocumentWizard_DateOfCommissioningExistingMachine.OptionsEnum.Before1995;

    /// <summary>
    /// The additional-options pages compare against values 2 and 3, so renaming or renumbering them
    /// changes which page follows.
    /// </summary>
    public enum OptionsEnum
    {
        [WizardEnumDefault]
        NotSet = 0,

        [WizardEnumValue("AFS 2023:11, Bilaga\u202F1 - Tekniska krav för användning av arbetsutrustning¤", "Den svenska implementeringen av minimikraven i direktiv 2009/104/EG för arbetsutrustningen som används i Sverige.¤")]
        AFS2023 = 2,

        [WizardEnumValue("Direktiv 2009/104/EG, Bilaga I – Minimikrav¤", "De grundläggande minimikraven från direktivet.¤")]
        EC2009 = 3
    }
}
