#nullable disable
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

/// <summary>
/// NewDocumentWizard_SignificantModificationCheckpoint.
/// </summary>
[AutoRegister]
public sealed class NewDocumentWizard_SignificantModificationCheckpoint : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NewDocumentWizard_SignificantModificationCheckpoint"/> class.
  /// </summary>
  /// <param name="iconManager">The icon manager.</param>
  public NewDocumentWizard_SignificantModificationCheckpoint(
    IC<IIconManager> iconManager
    ) : base(iconManager, 1100, nameof(NewDocumentWizardData.SignificantModificationCheckpoint),
      "Modifikationen kan betraktas som en väsentlig ändring.¤",
"Modifikation av en maskin eller produkt, som anses vara en väsentlig ändring, kräver en ny försäkran om efterlevnad, med tillhörande dokumentation, enligt gällande lagstiftning.¤",
IconEnum.ErrorOutline, false, false, false,
x => (OptionsEnum)x == OptionsEnum.No ? NextWizardStep.Close : NextWizardStep.Next)
  { }

  /// <summary>
  /// Determines whether the specified data is visible.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <returns><c>true</c> if the specified data is visible; otherwise, <c>false</c>.</returns>
  public override bool IsVisible(NewDocumentWizardData data) => data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification && (data.NewRiskThatMustBeHandled() || data.ExistingRiskThatMustBeHandled());

  /// <summary>
  /// OptionsEnum.
  /// </summary>
  public enum OptionsEnum
  {
    /// <summary>
    /// Not set.
    /// </summary>
    [WizardEnumDefault]
    NotSet = 0,

    /// <summary>
    /// Document and save the modification.
    /// </summary>
    [WizardEnumValue("Dokumentera och spara modifikation¤")]
    Yes = 1,

    /// <summary>
    /// Do nothing and close the wizard.
    /// </summary>
    [WizardEnumValue("Gör inget och avsluta guiden¤")]
    No = 2,
  }
}
