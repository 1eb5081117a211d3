/*
 * Defines a single-choice wizard question about when an existing, unchanged machine was placed on
 * the market or put into service. The constructor gives the base class the answer property's name
 * through nameof, the question, its explanatory text and a calendar icon. The selectable answers
 * are read from the attributes on OptionsEnum below. IsVisible limits the page to runs whose entry
 * point is UnchangedMachine, so every other entry path skips it.
 */
#nullable disable
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Wizards.Abstract;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

/// <summary>
/// NewDocumentWizard_DateOfCommissioningExistingMachine.
/// </summary>
[AutoRegister]
public sealed class NewDocumentWizard_DateOfCommissioningExistingMachine : WizardSingleEnumFromAttributesProviderBase<NewDocumentWizardData>
{
  /// <summary>
  /// Initializes a new instance of the <see cref="NewDocumentWizard_DateOfCommissioningExistingMachine"/> class.
  /// </summary>
  /// <param name="iconManager">The icon manager.</param>
  public NewDocumentWizard_DateOfCommissioningExistingMachine(IC<IIconManager> iconManager) : base(iconManager, 1199,
    nameof(NewDocumentWizardData.DateOfCommissioningExistingMachine),
                                "När släpptes maskinen eller den relaterade produkten ut på marknaden alternativt togs i bruk?¤",
"För att få använda en maskin eller relaterad produkt ska den uppfylla minst de grundläggande hälso- och säkerhetskrav som gällde för den när den släpptes ut på marknaden eller togs i bruk.¤",
                                IconEnum.CalendarMonth,
                                false,
                                false,
                                false)
  { }

  /// <summary>
  /// Determines whether the specified data is visible.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <returns><c>true</c> if the specified data is visible; otherwise, <c>false</c>.</returns>

  public override bool IsVisible(NewDocumentWizardData data) => data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.UnchangedMachine;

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
    /// Oldest of the three dated ranges. The attribute supplies both the option label and its help
    /// text, and NotSet above, marked as the default, stays selected until the user picks one.
    /// </summary>
    [WizardEnumValue("Innan 1995¤", "Exempelvis en äldre maskin som varit i drift länge och fortfarande faller under de tekniska minimikraven på säkerhet.¤")]
    Before1995 = 1,

    /// <summary>
    /// Middle range. Its help text explains that machines from the early part of this period are
    /// assessed against the same directive as later ones, so a single question list serves both.
    /// </summary>
    [WizardEnumValue("Mellan 1995 och 2027-01-19¤", "Ett aktivt val har gjorts av SELDAVIO att använda 2006/42/EG för att behandla maskiner även tillverkade mellan 1995 och 2009 som är verifierade mot 98/37/EG. Detta val har gjorts för att slippa arbeta med flera olika frågelistor då den praktiska utformningen av åtgärder inte bedöms skilja sig nämnvärt mellan direktiven.¤")]
    Between1995And2027 = 2,

    /// <summary>
    /// Newest range. The help text states that this assessment is not a legal requirement for
    /// machines already in service and can only be used to set stricter internal requirements.
    /// </summary>
    [WizardEnumValue("2027-01-20 eller senare¤", "Kontrollera om maskinen uppfyller kraven i den kommande maskinförordningen. OBS! Detta är inget lagkrav för befintliga maskiner som är tagna i bruk eller redan släppta på marknaden. Bedömningen kan dock användas för att ställa interna högre krav på dessa maskiner eller relaterade produkter.¤")]
    LaterThan2027 = 3,
  }
}
