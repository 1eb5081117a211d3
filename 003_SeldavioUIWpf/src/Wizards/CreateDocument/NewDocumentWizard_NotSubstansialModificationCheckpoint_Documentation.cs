/*
 * Shows the closing documentation page for a machine modification that does not count as
 * significant, and lets the user record machine details and save them as a printout. IsVisible
 * admits the page only when all of these hold: the entry point is Modification,
 * SignificantModificationCheckpoint is Yes, and neither NewRiskThatMustBeHandled nor
 * ExistingRiskThatMustBeHandled reports a risk. The protected GetLayout fixes the heading, text,
 * check icon and Close step. The private GetLayout then copies the heading and text into
 * data.Documentation and builds a grid whose text boxes are bound to that same Documentation
 * object. The save button passes the whole wizard data to the printout provider.
 */
#nullable disable
using Seldavio.Document.Model.Wizard;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Wizards.Abstract;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Wizards.CreateDocument;

/// <summary>
/// NewDocumentWizard_NotSubstansialModificationCheckpoint_Documentation.
/// </summary>
[AutoRegister]
public sealed class NewDocumentWizard_NotSubstansialModificationCheckpoint_Documentation : DocumentationWizardPageBase<NewDocumentWizardData>
{
  /// <summary>
  /// Translator handed to every heading, label and the button so their translatable text can be
  /// rendered.
  /// </summary>
  private IUITranslator _translate;

  /// <summary>
  /// Used only inside the save button's handler, so a printout is fetched on each click rather than
  /// when the page is built.
  /// </summary>
  private IWizardPrintoutProvider _wizardDocumentationPrintoutProvider;

  /// <summary>
  /// Initializes a new instance of the <see cref="NewDocumentWizard_NotSubstansialModificationCheckpoint_Documentation"/> class.
  /// </summary>
  /// <param name="translator">The translator.</param>
  public NewDocumentWizard_NotSubstansialModificationCheckpoint_Documentation(IUITranslator translator, IWizardPrintoutProvider wizardDocumentationPrintoutProvider) : base(1050)
  {
    this._translate = translator;
    this._wizardDocumentationPrintoutProvider = wizardDocumentationPrintoutProvider;
  }


  /// <summary>
  /// Determines whether the specified data is visible.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <returns><c>true</c> if the specified data is visible; otherwise, <c>false</c>.</returns>
  public override bool IsVisible(NewDocumentWizardData data) => data.SignificantModificationCheckpoint == NewDocumentWizard_SignificantModificationCheckpoint.OptionsEnum.Yes && data.EntryPoint == NewDocumentWizard_EntryPoint.OptionsEnum.Modification && !data.NewRiskThatMustBeHandled() && !data.ExistingRiskThatMustBeHandled();

  /// <summary>
  /// Gets the layout.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <param name="title">The title.</param>
  /// <param name="description">The description.</param>
  /// <param name="icon">The icon.</param>
  /// <param name="nextStep">The next step.</param>
  /// <param name="layout">The layout.</param>
  protected override void GetLayout(NewDocumentWizardData data, out TString title, out TString description, out IIcon icon, out NextWizardStep nextStep, out FrameworkElement layout)
  {
    // Heading and text are made translatable here and are then reused as the Question and
    // QuestionDescription of the documentation.
    title = "Modifikationen kan betraktas som en ej väsentlig ändring.¤".ToTranslatable();
    description = "Ej väsentlig ändring innebär att maskinen eller produkten, fortsatt anses säker, och ingen ny CE-märkning krävs. Dokumentera alltid ändringen samt hur du motiverat eller bedömt eventuella risker och skydd.¤".ToTranslatable();
    icon = IconResources.GetIcon(IconEnum.CheckCircle);
    // Close makes this the final page, which matches the bottom instruction to save first and then
    // close.
    nextStep = NextWizardStep.Close;
    // Must run after title and description are assigned, because the overload writes both into
    // data.Documentation before building the grid.
    layout = GetLayout(data, title, description);
  }


  /// <summary>
  /// Takes IWizardData because it only touches Documentation. Each call builds a fresh grid and
  /// overwrites the stored question texts.
  /// </summary>
  private FrameworkElement GetLayout(IWizardData data, TString title, TString description)
  {
    data.Documentation.Question = title;
    data.Documentation.QuestionDescription = description;

    Grid layout = new Grid()
    {
      HorizontalAlignment = HorizontalAlignment.Stretch,
    };

    // Columns 0 and 2 hold labels at a fixed 120 pixels, and columns 1 and 3 split the rest
    // equally. For example, at 840 pixels wide each star column gets (840 − 240) / 2 = 300 pixels.
    layout.ColumnDefinitions.Add(new ColumnDefinition()
    {
      Width = new GridLength(120, GridUnitType.Pixel)
    });

    layout.ColumnDefinitions.Add(new ColumnDefinition()
    {
      Width = new GridLength(1, GridUnitType.Star)
    });

    layout.ColumnDefinitions.Add(new ColumnDefinition()
    {
      Width = new GridLength(120, GridUnitType.Pixel)
    });

    layout.ColumnDefinitions.Add(new ColumnDefinition()
    {
      Width = new GridLength(1, GridUnitType.Star)
    });

    // Ten auto-height rows, indexed 0 to 9, each as tall as its content. WPF places an element
    // given a row index past 9 into the last row.
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });
    layout.RowDefinitions.Add(new RowDefinition()
    {
      Height = new GridLength(1, GridUnitType.Auto)
    });

    // The numbers after each element read as column, row, column span and row span. The heading
    // spans all four columns of row 0, and each label in column 0 has its bound text box beside it
    // in column 1.
    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.WizardSubHeader, "Information om maskinen¤".ToTranslatable(), this._translate), 0, 0, 4, 1);
    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Benämning¤".ToTranslatable(), this._translate), 0, 1, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, false, data.Documentation, propertyName: nameof(data.Documentation.Name)), 1, 1, 1, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Serienummer¤".ToTranslatable(), this._translate), 0, 2, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, false, data.Documentation, propertyName: nameof(data.Documentation.SerialNo)), 1, 2, 1, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Tillverkningsår¤".ToTranslatable(), this._translate), 0, 3, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, false, data.Documentation, propertyName: nameof(data.Documentation.ManufacturedYear)), 1, 3, 1, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Allmän beskrivning¤".ToTranslatable(), this._translate) { Margin =new Thickness(20,0,0,0) }, 2, 1, 1, 1);
    // The general description sits in column 3 and spans rows 1 to 3, beside the name, serial
    // number and year fields, showing at least four lines.
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, true, data.Documentation, propertyName: nameof(data.Documentation.GeneralDescription)) { MinLines = 4 }, 3, 1, 1, 3);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.WizardSubHeader, "Övrigt¤".ToTranslatable(), this._translate), 0, 4, 4, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Deltagare¤".ToTranslatable(), this._translate), 0, 5, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, false, data.Documentation, propertyName: nameof(data.Documentation.Participants)), 1, 5, 1, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Datum¤".ToTranslatable(), this._translate), 0, 6, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, false, data.Documentation, propertyName: nameof(data.Documentation.DocumentationDate)), 1, 6, 1, 1);
    // Invisible placeholder in row 7. Hidden, unlike Collapsed, still takes layout space, so row 7
    // gets a text box's height and the rebuild description spanning rows 5 to 7 has room.
    layout.AddElement(new CeTextBox() { Margin = new Thickness(0, 5, 0, 5), Visibility = Visibility.Hidden }, 1, 7, 1, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.FormLabel, "Beskrivning av ombyggnation¤".ToTranslatable(), this._translate) { Margin = new Thickness(20, 0, 0, 0) }, 2, 5, 1, 1);
    layout.AddElement(new CeTextBoxBound(CeVisualElement.RiskItemEditorTextbox, true, data.Documentation, propertyName: nameof(data.Documentation.RebuildDescription)) { MinLines = 4 }, 3, 5, 1, 3);


    // Save button under the left half of the form, spanning columns 0 and 1 of row 8, with a
    // 30-pixel gap above it.
    layout.AddElement(new CeButton("Spara dokumentationen¤".ToTranslatable(), this._translate, (e, s) =>
    {
      // The lambda captures data, so the printout is made from the wizard data as it stands when
      // the button is clicked.
      _wizardDocumentationPrintoutProvider.GetPrintout().Print(data);
    })
    { Margin = new Thickness(0, 30, 0, 0) }, 0, 8, 2, 1);

    layout.AddElement(new CeTextBlockTranslatable(CeVisualElement.WizardText, "Spara underlaget för bedömningen. Välj sedan stäng för att avsluta guiden.¤".ToTranslatable(), this._translate), 0, 9, 2, 1);

    return layout;
  }
}
