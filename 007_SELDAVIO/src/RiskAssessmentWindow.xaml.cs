/*
 * Dialog that edits one risk assessment and hands the edited value back to its caller. The
 * constructor copies the controller's current assessment into the severity, exposure, occurrence
 * and avoidance list boxes, the two PLr lists and the method tabs. The selection and checkbox
 * handlers then call Update, which restyles the lists for the chosen method, passes S/F/P inputs
 * to the PLr and category panels, and rebuilds a RiskAssessment through GetResult to show the
 * figures. Each Update resets and recomputes the shared okToClose and AllValuesValid flags, and
 * btOk_Click reads okToClose to decide whether the dialog may close. The help-text visibility and
 * the under-10-minute checkbox are kept in user host variables between sessions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licensing;
using Seldavio.Risks;
using Seldavio.Risks.Editor;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio {
public partial class RiskAssessmentWindow : Window

{
  /// <summary>
  /// Set to true only at the end of an Update whose GetResult succeeded; every Update first resets
  /// it to false.
  /// </summary>
  public bool AllValuesValid;
  /// <summary>
  /// Stays a failure unless btOk_Click succeeds, so closing through Cancel or the window frame
  /// leaves the caller with Fail.
  /// </summary>
  public ITryResult<IRiskAssessment> result = TryResult<IRiskAssessment>.Fail;

  private readonly IRiskAssessmentEditorController controller;
  private readonly IUITranslator translator;
  private readonly IMessageViewer messageViewer;
  private readonly IUserHostVariableService userHostVariableService;
  private readonly IDispatcher dispatcher;
  private readonly ISuspendableInformationService suspendableInformationService;
  private readonly CeButton btDone;
  private readonly CeButton btCancel;
  private readonly SILRiskGrid sILRiskGrid;

  /// <summary>
  /// Maps a stored avoidance value to its row in lstAvoidance: 5 → row 0, 3 → row 1, 1 → row 2.
  /// GetResult searches the values to map a row back to its key, so each row index must appear
  /// once.
  /// </summary>
  private static readonly Dictionary<int, int> avodanceToListIndex =
      new Dictionary<int, int> { { 5, 0 }, { 3, 1 }, { 1, 2 } };

  /// <summary>
  /// Stored severity = SEVERITY_OFFSET − list index, so the top row holds the highest value:
  /// severity 4 → index 0, severity 1 → index 3.
  /// </summary>
  private const int SEVERITY_OFFSET = 4;
  /// <summary>
  /// Occurrence and exposure use five rows: value 5 → index 0, value 1 → index 4.
  /// </summary>
  private const int OCCURANCE_OFFSET = 5;
  private const int EXPOSURE_OFFSET = 5;

  /// <summary>
  /// Pairs a help text block with its translatable text, so UpdateLanguage can refresh the text and
  /// ShowHideHelp can toggle visibility through one list.
  /// </summary>
  private sealed class HelpElementContainer {
    private CeTextBlock element;
    private TString text;

    public HelpElementContainer(CeTextBlock element, TString text) {
      this.element = element;
      this.text = text;
    }

    public bool Visible {
      get { return element.Visibility == Visibility.Visible; }
      set { element.SetVisibility(value); }
    }

    public void UpdateText(IUITranslator translator) {
      element.Text = text.Translate(translator);
    }
  }

  /// <summary>
  /// Filled once in the constructor with the five help blocks added to grid1; both ShowHideHelp and
  /// UpdateLanguage loop over it.
  /// </summary>
  private readonly IReadOnlyList<HelpElementContainer> helpElements;

  /// <summary>
  /// Captions that are shown when help is hidden and hidden when help is shown; the constructor
  /// sets this to an empty array.
  /// </summary>
  private readonly IReadOnlyList<TextBlock> nonHelpCaptions;

  /// <summary>
  /// Caption beside the help toggle button; its text is set in UpdateLanguage.
  /// </summary>
  private readonly CeTextBlock togglebuttonHelp;

  /// <summary>
  /// User host variable key for the last state of chkLessThan10Min; it is read only when the edited
  /// assessment is empty.
  /// </summary>
  private const string KEY_LessThan10MinExposure = "KEY_LessThan10MinExposure";

  private const string SHOW_HELP_KEY = "showHelpInRiskAssessment";

  /// <summary>
  /// Reads the persisted setting, defaulting to true, and on write both stores it and shows or
  /// hides the help blocks immediately.
  /// </summary>
  private bool ShowHelp {
    get => userHostVariableService.GetObjectOrDefault(SHOW_HELP_KEY, () => true);
    set {
      userHostVariableService.SetObject(SHOW_HELP_KEY, value);
      ShowHideHelp(value);
    }
  }

  /// <summary>
  /// The order inside the constructor matters: the controls must exist before values are copied
  /// into them, helpElements must be built before ShowHideHelp runs, and the final Update fills the
  /// result figures from the copied selections.
  /// </summary>
  public RiskAssessmentWindow(
      IRiskAssessmentEditorController controller,
      IUITranslator translator,
      IMessageViewer messageViewer,
      IUserHostVariableService userHostVariableService,
      IDispatcher dispatcher,
      ISuspendableInformationService suspendableInformationService) {
    this.controller = controller;
    this.translator = translator;
    this.messageViewer = messageViewer;
    this.userHostVariableService = userHostVariableService;
    this.dispatcher = dispatcher;
    this.suspendableInformationService = suspendableInformationService;

    InitializeComponent();

    // Scales the whole scrollable content with the transform returned by the scale service.
    rootScroll.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().
        GetScaleTransform();

    // The SIL grid is created in code and added to panelSIL; Update later feeds it severity and
    // probability.
    sILRiskGrid = panelSIL.Add(new SILRiskGrid(translator));

    FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;
    // Restores the size and position saved under this window key, centred on the owner and sized
    // to content on first use.
    WpfExtensions.InitWindowSizeAndLocation(this, userHostVariableService,
        "RiskAssessmentWindow", WindowStartupLocation.CenterOwner,
        WindowState.Normal, SizeToContent.WidthAndHeight);

    {
      // v is the controller's live assessment object, so the exposure default written below lands
      // on it directly.
      var v = controller.RiskAssessment;

      // Only an empty assessment takes the persisted under-10-minute default; an existing
      // assessment keeps its stored flag.
      if (!v.IsEmpty()) {
        /* No code needed */
      } else {
        v.LessThan10MinExposure = userHostVariableService.GetObjectOrDefault(
            KEY_LessThan10MinExposure, () => true);
      }

      
      if (v.Severity is not null) {
        // Converts the stored value to a row: severity 3 gives index 4 − 3 = 1.
        lstSeverity.SelectedIndex = SEVERITY_OFFSET - v.Severity.Value;
      }
      if (v.Occurance is not null) {
        // Occurrence 2 gives index 5 − 2 = 3; exposure below uses the same conversion.
        lstOccurance.SelectedIndex = OCCURANCE_OFFSET - v.Occurance.Value;
      }
      if (v.Exposure is not null) {
        lstExposure.SelectedIndex = EXPOSURE_OFFSET - v.Exposure.Value;
      }
      if (v.Avoidance is not null) {
        // A value missing from the map, such as 4, gives −1, which leaves the list with no
        // selection.
        lstAvoidance.SelectedIndex =
            avodanceToListIndex.TryGetValue(v.Avoidance.Value,
            out int avoidaceIndex) ? avoidaceIndex : -1;
      }

      if (v.ExposurePLr is not null) {
        // A stored PLr value of 2 selects row 0 and any other value selects row 1; GetResult maps
        // back the same way.
        lstExposurePLr.SelectedIndex = v.ExposurePLr.Value == 2 ? 0 : 1;
      }
      if (v.AvoidancePLr is not null) {
        lstAvoidancePLr.SelectedIndex = v.AvoidancePLr.Value == 2 ? 0 : 1;
      }

      chkLessThan10Min.IsChecked = v.LessThan10MinExposure;
      // Each change of the checkbox stores its state, so the next empty assessment starts from the
      // user's last choice.
      chkLessThan10Min.Checked += (s, e)
          => userHostVariableService.SetObject(
              KEY_LessThan10MinExposure,
              chkLessThan10Min.IsChecked ?? false);
      chkLessThan10Min.Unchecked += (s, e)
          => userHostVariableService.SetObject(
              KEY_LessThan10MinExposure,
              chkLessThan10Min.IsChecked ?? false);

      // The current method is added to the selectable ones so that an assessment saved with a
      // method no longer offered still shows its tab. For example, Category appears if the
      // assessment uses it.
      var visibleMethods = controller.SelectableMethods.EnsureList().
          Append(v.Method).ToHashSet();

      chkRiskFigure.SetVisibility(visibleMethods.Contains(
          RiskAssessmentMethod.Default));
      chkPLr.SetVisibility(visibleMethods.Contains(
          RiskAssessmentMethod.PLr));
      chkCategory.SetVisibility(visibleMethods.Contains(
          RiskAssessmentMethod.Category));
      chkSIL.SetVisibility(visibleMethods.Contains(
          RiskAssessmentMethod.SIL));

      // A plain risk-matrix assessment always opens on the risk-figure tab, whatever method is
      // stored.
      if (controller.AssessmentType == AssessmentTypeEnum.RiskMatrixNormal) {
        tabMethod.SelectedItem = chkRiskFigure;
      } else {
        // A method not listed here leaves the tab control's own default selection.
        switch (v.Method) {
        case RiskAssessmentMethod.Default:
          tabMethod.SelectedItem = chkRiskFigure;
          break;
        case RiskAssessmentMethod.PLr:
          tabMethod.SelectedItem = chkPLr;
          break;
        case RiskAssessmentMethod.Category:
          tabMethod.SelectedItem = chkCategory;
          break;
        case RiskAssessmentMethod.SIL:
          tabMethod.SelectedItem = chkSIL;
          break;
        }
      }

      // Removes whatever the layout placed in the button panel before the two buttons are created
      // in code.
      panelButtons.Children.Clear();

      // Cancel only closes, so result keeps its failure value.
      btCancel = new CeButton(
          "Avbryt¤".ToTranslatable(),
          translator,
          (b, a) => {
            this.Close();            
          });

      // OK goes through btOk_Click, which may refuse to close and show a message.
      btDone = new CeButton(
          "OK¤".ToTranslatable(),
          translator,
          (b, a) => {
            this.btOk_Click();
          });

      // Gives both buttons the same margin, minimum width and bottom alignment.
      foreach (CeButton ceb in new CeButton[] { btCancel, btDone }) {
        var btn = ceb as FrameworkElement;

        btn.Margin = new Thickness(18, 30, 10, 12);
        btn.MinWidth = 100;
        btn.VerticalAlignment = VerticalAlignment.Bottom;
      }

      // OK is added first, so it comes before Cancel in the panel.
      panelButtons.Children.Add(btDone);
      panelButtons.Children.Add(btCancel);

      // The reduce-PLr checkbox starts from the stored flag; Update shows it only on the PLr tab
      // when the lowest occurrence row is selected.
      chkPLrLowProbability.IsChecked = v.PLrReduce;
    }

    FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

    // The matrix is always shown in its plain risk-matrix form in this dialog.
    riskMatrix.ShowAsNormalRiskMatrix(true);

    {
      // One theme style, the ruler-units style, supplies the list borders, the caption backgrounds
      // and the caption fonts below.
      var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.RulerUnits);
      var colorPair = style.ColorMap.Get(WpfControlState.Default);

      // All six selection lists get the same thin border in the ruler colour and a plain
      // grey-scale background from the palette.
      foreach (var li in new[] { lstAvoidance,
                                 lstAvoidancePLr,
                                 lstExposure,
                                 lstExposurePLr,
                                 lstOccurance,
                                 lstSeverity}) {
        li.BorderThickness = new Thickness(0.4);
        li.BorderBrush = colorPair.Background.ToBrush();
        li.Background = WpfStylist.VisualTheme.ColorPalette.GetColor(
            ColorPaletteEnum.GRAY_SCALE_255).ToBrush();
      }

      foreach (Border b in new[] { bBackProbability, bBackSeverity }) {
        b.Background = colorPair.Background.ToBrush();
        b.CornerRadius = new CornerRadius(style.Layout.CornerRadius);
      }
      foreach (TextBlock tb in new[] { lbProbability, lbSeverity }) {
        tb.SetFontAndForeground(style);
      }

      // Four columns: a star column that takes the remaining width, then the help caption, then
      // the toggle button, then a fixed 8-unit gap at the right.
      var extremeGrid = new Grid();
      extremeGrid.ColumnDefinitions.Add(new ColumnDefinition {
        Width = new GridLength(1, GridUnitType.Star)});
      extremeGrid.ColumnDefinitions.Add(new ColumnDefinition {
        Width = new GridLength(1, GridUnitType.Auto)});
      extremeGrid.ColumnDefinitions.Add(new ColumnDefinition {
        Width = new GridLength(1, GridUnitType.Auto)});
      extremeGrid.ColumnDefinitions.Add(new ColumnDefinition {
        MinWidth = 8, MaxWidth = 8});
      extremeGrid.RowDefinitions.Add(new RowDefinition {
        Height = new GridLength(1, GridUnitType.Auto)});

      // The grid replaces any content of the probability border.
      bPropabillity.Child = extremeGrid;

      togglebuttonHelp = extremeGrid.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadline),
          1, 0, 1, 1);

      // The toggle starts from the persisted ShowHelp value, and each click writes ShowHelp, which
      // stores the value and shows or hides the help blocks.
      extremeGrid.AddElement(new CeToggleButton(
          new CeToggleButtonController(
              TString.Empty,
              translator,
              value => { ShowHelp = value; }),
          WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton),
          ShowHelp),
          2, 0, 1, 1);

      // Tooltips carry the same guidance text as the help blocks built below, so the guidance is
      // still reachable when help is hidden.
      lbExposure.SetToolTip(translator.Translate(
            "Personers [b]exponering[/b] för riskkällan\n\n" +
            "-Behov av tillträde (drift, tekniskt fel, underhåll, reparation)\n" +
            "-Typ av tillträde (t ex. manuell matning av material)\n" +
            "-Exponeringstid\n" +
            "-Antal besök i området\n" +
            "-Frekvens för åtkomst¤"));
      lbAvoidance.SetToolTip(translator.Translate(
          "Möjligheter att [b]undvika[/b] eller [b]begränsa[/b] skada (hinna undan)\n\n" +
          "-Utbildade eller outbildade personer?\n" +
          "-Riskfylld situation uppstår, plötsligt, snabbt eller långsamt?\n" +
          "-Riskmedvetenhet (info, direkt observation, skyltning/signaler)?\n" +
          "-Är det möjligt att undvika/begränsa skada (reflexer)?\n" +
          "-Finns praktisk erfarenhet och kunskap (om maskinen, liknande maskiner)?¤"));
      lbOccurance.SetToolTip(translator.Translate(
          "[b]Förekomst[/b] av riskfyllda händelser\n\n" +
          "- Tillförlitlighet, statistiska data\n" +
          "- Olyckshistorik\n" +
          "- Tillbudshistorik\n" +
          "- Riskjämförelse¤"));
      lbSeveritySubCaption.SetToolTip(translator.Translate(
          "Värdera först skadans [b]allvarlighet[/b]\\nVad blir konsekvensen om " +
          "det värsta inträffar?¤"));
      lbSeverity.SetToolTip(translator.Translate(
          "Värdera först skadans [b]allvarlighet[/b]\\nVad blir konsekvensen om " +
          "det värsta inträffar?¤"));
      lbProbability.SetToolTip(translator.Translate(
          "Värdera sedan [b]sannolikheten[/b] för att en skada ska uppstå¤"));

      // The four parameter captions are drawn in the blue headline style.
      var activeStyle = WpfStylist.VisualTheme.GetStyle(
          CeVisualElement.TextHeadlineBlue);

      foreach (TextBlock tb in new[] { lbExposure,
                                       lbAvoidance,
                                       lbOccurance,
                                       lbSeveritySubCaption }) {
        tb.SetFontAndForeground(activeStyle);
      }

      // Keeps the matrix and risk-figure tooltips open for up to an hour (3600 × 1000 ms).
      ToolTipService.SetShowDuration(riskMatrix, 3600 * 1000);
      ToolTipService.SetShowDuration(tbRiskFigure, 3600 * 1000);
    }

    // Subscribed after the initial tab has been chosen, so the starting selection does not run
    // this handler or its information messages.
    tabMethod.SelectionChanged += TabMethod_SelectionChanged;

    // Five help blocks are placed into grid1 next to the lists they explain; their text is set by
    // UpdateLanguage through UpdateText.
    helpElements = new HelpElementContainer[] {
      new(
        grid1.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadlineBlue),
          0, 4, 1, 2),
          ("Värdera först skadans [b]allvarlighet[/b]\\n" +
          "Vad blir konsekvensen om det värsta inträffar?¤").ToTranslatable()),
      new(
        grid1.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadlineBlue),
          1, 4, 3, 1),
        ("Värdera sedan [b]sannolikheten[/b] för att en skada " +
        "ska uppstå¤").ToTranslatable()),
      new(
        grid1.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadlineBlue),
          1, 5, 1, 1),
          ("Personers [b]exponering[/b] för riskkällan\n\n" +
          "-Behov av tillträde (drift, tekniskt fel, underhåll, reparation)\n" +
          "-Typ av tillträde (t ex. manuell matning av material)\n" +
          "-Exponeringstid\n" +
          "-Antal besök i området\n" +
          "-Frekvens för åtkomst¤").ToTranslatable()),
      new(
        grid1.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadlineBlue),
          2, 5, 1, 1),
          ("[b]Förekomst[/b] av riskfyllda händelser\n\n" +
          "- Tillförlitlighet, statistiska data\n" +
          "- Olyckshistorik\n" +
          "- Tillbudshistorik\n" +
          "- Riskjämförelse¤").ToTranslatable()),
      new(
        grid1.AddElement(
          new CeTextBlock(CeVisualElement.TextHeadlineBlue),
          3, 5, 1, 1),
          ("Möjligheter att [b]undvika[/b] eller [b]begränsa[/b] skada (hinna undan)\n\n" +
          "-Utbildade eller outbildade personer?\n" +
          "-Riskfylld situation uppstår, plötsligt, snabbt eller långsamt?\n" +
          "-Riskmedvetenhet (info, direkt observation, skyltning/signaler)?\n" +
          "-Är det möjligt att undvika/begränsa skada (reflexer)?\n" +
          "-Finns praktisk erfarenhet och kunskap (om maskinen, liknande maskiner)?¤").ToTranslatable())
    };

    // With no captions in this array, ShowHideHelp only toggles the help blocks.
    nonHelpCaptions = Array.Empty<TextBlock>();

    // The standards note is translated once here, not in UpdateLanguage.
    resultGrid.AddElement(new CeTextBlock(
        CeVisualElement.TextCaptionBlue,
          translator.Translate("I enlighet med standarden för riskbedömningar "+
          "EN ISO 12100:2010. " + "\n" + "Även " +
          "följande standarder har beaktats vid utformningen av riskuppskattningen: "+
          "ISO/TR 14121-2:2012, EN ISO 13849-1:2023, EN 954-1, EN 62061:2021.¤")), 1, 0, 1, 1);

    // Translation runs only at run time; in the designer the texts from the layout stay.
    if (!DesignerProperties.GetIsInDesignMode(this)) {
      UpdateLanguage();
    }

    // Applies the persisted help visibility before the first Update.
    ShowHideHelp(ShowHelp);

    // Fills the figures, styles and okToClose from the values copied above.
    Update();
  }

  /// <summary>
  /// Help blocks and the non-help captions always have opposite visibility.
  /// </summary>
  private void ShowHideHelp(bool show) {
    foreach (var helpElement in helpElements) {
      helpElement.Visible = show;
    }
    foreach (var caption in nonHelpCaptions) {
      caption.SetVisibility(!show);
    }
  }

  /// <summary>
  /// Runs Update for the new method, then shows a one-time style information message for PLr or
  /// Category after a short delay.
  /// </summary>
  private void TabMethod_SelectionChanged(object sender,
      SelectionChangedEventArgs e) {

    // Ignores selection changes raised before initialisation has finished.
    if (IsInitialized) {
      Update();

      if (chkPLr.IsSelected) {
        // The message is queued with a delay and then marshalled back through the dispatcher,
        // because it shows UI for this window.
        Async.DoWithDelay(1, () => {
          dispatcher.Invoke(()=>suspendableInformationService.ShowInformation(
              this,
              "PLrInfoShown",
              "Matrisens parametrar har uppdaterats för att harmonisera med  EN ISO 13849-1:2023.¤".
              ToTranslatable())); 
        }, System.Threading.ThreadPriority.Normal);
      } else if (chkCategory.IsSelected) {
        // Same obsolescence message that Window_Loaded shows with a longer delay.
        InformCategoryObsolete(1);
      }
    }
  }

  /// <summary>
  /// The delay is passed straight to Async.DoWithDelay; the message itself is shown for 10 seconds
  /// under its own information key.
  /// </summary>
  private void InformCategoryObsolete(int delay) {
    Async.DoWithDelay(delay, () => {
        dispatcher.Invoke(() => suspendableInformationService.ShowInformation(
            this,
            "assessmentCategoryIsObsoleteInfo",
            ("Riskuppskattning enligt standarden \"Kategori (EN 954-1)\" har "+
            "fasats ut. Stödet i SELDAVIO finns endast kvar för befintliga "+
            "riskuppskattningar.¤").ToTranslatable(),
            TimeSpan.FromSeconds(10)));
    }, System.Threading.ThreadPriority.Normal);
  }

  /// <summary>
  /// Sets every visible text from the translator. The list item texts are written by fixed index,
  /// so the layout must provide 4 severity, 5 exposure, 5 occurrence, 3 avoidance and 2 items in
  /// each PLr list.
  /// </summary>
  public void UpdateLanguage() {

    Title = translator.Translate("Riskuppskattning¤");

    lbSeveritySubCaption.SetTextBlockStyledText(
      "[b]" + translator.Translate("Allvarlighet (A)¤") + "[/b]");

    lbSeverity.SetTextBlockStyledText(
        translator.Translate("Allvarlighet (A)¤"));

    lbProbability.SetTextBlockStyledText(translator.Translate(
        "Sannolikhet (S) = e + f + u¤"));

    lbExposure.SetTextBlockStyledText(
      "[b]" + translator.Translate("Exponering (e)¤") + "[/b]");

    lbOccurance.SetTextBlockStyledText(translator.Translate(
      "[b]Förekomst (f)[/b]¤"));

    lbAvoidance.SetTextBlockStyledText(translator.Translate(
      "Möjlighet att [b]undvika skada (u)[/b]¤"));

    // Severity labels run from 4 at the top to 1 at the bottom, matching SEVERITY_OFFSET − index.
    togglebuttonHelp.Text = translator.Translate(
        "Visa riskuppskattningshjälp¤");

    (lstSeverity.Items[0] as ListBoxItem).Content = translator.Translate("4. Bestående men, död¤");

    (lstSeverity.Items[1] as ListBoxItem).Content = translator.Translate("3. Bestående men, invaliditet¤");

    (lstSeverity.Items[2] as ListBoxItem).Content = translator.Translate("2. Läkbar, medicinsk vård¤");

    (lstSeverity.Items[3] as ListBoxItem).Content = translator.Translate("1. Läkbar, skrapsår, blåmärken¤");

    (lstExposure.Items[0] as ListBoxItem).Content = translator.Translate("5. Mycket ofta (≥ 1h)¤");
    (lstExposure.Items[1] as ListBoxItem).Content = translator.Translate("4. Ofta (< 1h - ≥ 1d)¤");
    (lstExposure.Items[2] as ListBoxItem).Content = translator.Translate("3. Tillfälligtvis (< 1d - ≥ 2v)¤");
    (lstExposure.Items[3] as ListBoxItem).Content = translator.Translate("2. Sällan (< 2v - ≥ 1år)¤");
    (lstExposure.Items[4] as ListBoxItem).Content = translator.Translate("1. Aldrig, nästan aldrig (< 1år)¤");

    (lstOccurance.Items[0] as ListBoxItem).Content = translator.Translate("5. Mycket sannolik¤");
    (lstOccurance.Items[1] as ListBoxItem).Content = translator.Translate("4. Sannolik¤");
    (lstOccurance.Items[2] as ListBoxItem).Content = translator.Translate("3. Tänkbar¤");
    (lstOccurance.Items[3] as ListBoxItem).Content = translator.Translate("2. Sällan¤");
    (lstOccurance.Items[4] as ListBoxItem).Content = translator.Translate("1. Försumbart liten¤");

    (lstAvoidance.Items[0] as ListBoxItem).Content = translator.Translate("5. Inte möjlig¤");
    (lstAvoidance.Items[1] as ListBoxItem).Content = translator.Translate("3. Möjlig¤");
    (lstAvoidance.Items[2] as ListBoxItem).Content = translator.Translate("1. Trolig¤");

    (lstExposurePLr.Items[0] as ListBoxItem).Content =
        translator.Translate("Ofta till kontinuerlig och/eller lång exponeringstid¤");
    (lstExposurePLr.Items[1] as ListBoxItem).Content =
        translator.Translate("Sällan till mindre ofta och/eller kort exponeringstid¤");
    lstExposurePLr.SetToolTip(
        translator.Translate("Perioden för exponering för risker bör utvärderas på " +
        "grundval av ett genomsnittligt värde. Det kan finnas olika motiveringar. Om ingen " +
        "annan motivering finns, kan F1 väljas om den ackumulerade exponeringstiden " +
        "inte överstiger 1/20 av den totala drifttiden " +
        "och frekvensen inte är högre än en gång per 15 min.¤"));

    (lstAvoidancePLr.Items[0] as ListBoxItem).Content =
        translator.Translate("Inte möjlig¤");
    (lstAvoidancePLr.Items[1] as ListBoxItem).Content =
        translator.Translate("Möjlig¤");

    // The inner tab headers and the method tab headers are set in the lines below; the Category
    // header also gets a suffix and is drawn in red.
    tabExposureRiskTab.Header = translator.Translate("Risktal¤");
    tabExposurePLr.Header = translator.Translate("PLr");
    tabAvoidanceRiskTab.Header = translator.Translate("Risktal¤");
    tabAvoidancePLr.Header = translator.Translate("PLr");

    chkRiskFigure.Header = translator.Translate("Risktal¤");

    chkPLrLowProbability.Content = translator.Translate("Reducera PLr-nivå (motivera!)¤");
    chkPLrLowProbability.SetToolTip(translator.Translate(
        "Där sannolikheten för förekomst av en riskfylld " +
        "händelse kan motiveras som låg, kan PLr minskas med en nivå.¤"));

    tbCategory.Text = translator.Translate("Kategori¤");
    tbRiskFigure.Text = translator.Translate("Risktal¤");
    tbMatrixTitle.Text = translator.Translate("Risktal (R)¤");

    chkLessThan10Min.Content = translator.Translate(
        "Exponeringstid per ingrepp < 10 min¤");

    tbNumSeverity.Text = translator.Translate("Allvarlighet¤");

    tbNumProbability.Text = translator.Translate("Sannolikhet¤");

    tbNumRiskFigure.Text = translator.Translate("Risktal¤");

    tbNumCategory.Text = translator.Translate("Kategori¤");

    chkPLr.Header = translator.Translate("PLr (EN ISO 13849-1)¤");
    chkSIL.Header = translator.Translate("SIL (EN 62061)¤");
    chkCategory.Header = translator.Translate(
        "Kategori (EN 954-1)¤") + " " + translator.Translate(
            "(upphävd)¤");
    chkCategory.Foreground = System.Windows.Media.Colors.Red.ToBrush();

    btParPGuide.Content = translator.Translate("Guide¤");

    riskMatrix.SetToolTip(translator.Translate(
        "Vid bedömning av risktal (R) ska gråskalorna i matrisen " +
        "tolkas enligt följande: \n" +
        "8-5  Risken är hög (*)\n" +
        "4     Risken är medelhög (*)\n" +
        "3-1  Risken är låg (*)\n" +
        "*Trestegsmetoden = 1. Konstruktionsåtgärder, "+
        "2. Skyddsåtgärder, 3. Information och varning¤"));

    tbRiskFigure.SetToolTip(translator.Translate(
        "Vid bedömning av risktal (R) ska gråskalorna i matrisen " +
        "tolkas enligt följande: \n" +
        "8-5  Risken är hög (*)\n" +
        "4     Risken är medelhög (*)\n" +
        "3-1  Risken är låg (*)\n" +
        "*Trestegsmetoden = 1. Konstruktionsåtgärder, "+
        "2. Skyddsåtgärder, 3. Information och varning¤"));

    // Must follow the exposure item texts above, because it rewrites the leading digit of each
    // one.
    UpdateENumbers();

    // Refreshes the help blocks in the current language.
    foreach (var helpElement in helpElements) {
      helpElement.UpdateText(translator);
    }
  }

  private void Button_Click(object sender, RoutedEventArgs e) {
    this.Close();
  }

  /// <summary>
  /// Overwrites the first character of each exposure item with the number that fits the
  /// under-10-minute checkbox. Unchecked gives 5, 5, 4, 3, 2 and checked gives 5, 4, 3, 2, 1; for
  /// example, row 1 reads 5 when unchecked and 4 when checked.
  /// </summary>
  private void UpdateENumbers() {
    for (int i = 0; i < lstExposure.Items.Count; ++i) {
      int[] exposureArray = new int[] { 5, 5, 4, 3, 2 };
      int[] exposureArray2 = new int[] { 5, 4, 3, 2, 1 };

      ContentControl ii = lstExposure.Items[i] as ListBoxItem;
      // Assumes each item's Content is a string that starts with a one-digit number, as
      // UpdateLanguage writes it.
      StringBuilder sb = new StringBuilder((string)ii.Content);

      // A null IsChecked counts as checked here, because only an explicit false selects the first
      // array.
      if (chkLessThan10Min.IsChecked == false) {
        sb[0] = exposureArray[i].ToString()[0];
      } else {
        sb[0] = exposureArray2[i].ToString()[0];
      }

      ii.Content = sb.ToString();
    }
  }

  /// <summary>
  /// Builds a RiskAssessment from the current selections, or a failure naming the first missing
  /// value, checked in the order severity, exposure, occurrence, avoidance.
  /// </summary>
  private OperationResult<RiskAssessment> GetResult() {
    if (lstSeverity.SelectedIndex == -1) {
      return "Värde saknas - [ARG0]¤".ToTranslatable(
        "Allvarlighet (A)¤".ToTranslatable()).AsFail<RiskAssessment>();
    }

    if (lstExposure.SelectedIndex == -1) {
      return "Värde saknas - [ARG0]¤".ToTranslatable(
        "Exponering (e)¤".ToTranslatable()).AsFail<RiskAssessment>();
    }

    if (lstOccurance.SelectedIndex == -1) {
      return "Värde saknas - [ARG0]¤".ToTranslatable(
        "[b]Förekomst (f)[/b]¤".ToTranslatable()).AsFail<RiskAssessment>();
    }

    if (lstAvoidance.SelectedIndex == -1) {
      return "Värde saknas - [ARG0]¤".ToTranslatable(
        "Möjlighet att [b]undvika skada (u)[/b]¤".ToTranslatable()).AsFail<RiskAssessment>();
    }

    // Converts rows back to values: severity index 1 → 3, exposure index 0 → 5, occurrence index 4
    // → 1, avoidance row 2 → key 1. The PLr fields and the method start from the controller's
    // assessment and the default method.
    var value = new RiskAssessment {
      Severity = 4 - lstSeverity.SelectedIndex,
      Exposure = 5 - lstExposure.SelectedIndex,
      Avoidance = avodanceToListIndex.Where(x => x.Value == lstAvoidance.SelectedIndex).First().Key,
      LessThan10MinExposure = chkLessThan10Min.IsChecked ?? false,
      Occurance = 5 - lstOccurance.SelectedIndex,
      ExposurePLr = controller.RiskAssessment.ExposurePLr,
      AvoidancePLr = controller.RiskAssessment.AvoidancePLr,
      PLrReduce = controller.RiskAssessment.PLrReduce,
      Method = RiskAssessmentMethod.Default
    };

    // Checked in the order Category, PLr, SIL; with none of these tabs selected the method stays
    // Default.
    if (chkCategory.IsSelected) {
      value.Method = RiskAssessmentMethod.Category;
    } else if (chkPLr.IsSelected) {
      value.Method = RiskAssessmentMethod.PLr;

      // The PLr lists are required only when the PLr method is chosen.
      if (lstExposurePLr.SelectedIndex == -1) {
        return "Värde saknas - [ARG0]¤".ToTranslatable(
        "PLr-exponering¤".ToTranslatable()).AsFail<RiskAssessment>();
      }

      if (lstAvoidancePLr.SelectedIndex == -1) {
        return "Värde saknas - [ARG0]¤".ToTranslatable(
        "PLr-undvika skada¤".ToTranslatable()).AsFail<RiskAssessment>();
      }

      // Reduction applies only when the checkbox is ticked and occurrence is 1, which is the
      // bottom row (index 4).
      value.PLrReduce =
          (chkPLrLowProbability.IsChecked ?? false) &&
          value.Occurance == 1;

      // Row 0 stores 2 and row 1 stores 1, the reverse of the mapping in the constructor.
      value.ExposurePLr = lstExposurePLr.SelectedIndex == 0 ? 2 : 1;
      value.AvoidancePLr = lstAvoidancePLr.SelectedIndex == 0 ? 2 : 1;
    } else if (chkSIL.IsSelected) {
      value.Method = RiskAssessmentMethod.SIL;
    }

    return value.AsSuccess();
  }

  /// <summary>
  /// Recomputes everything the selections drive: list styles per method, PLr and category panel
  /// inputs, tab visibility and the result figures. It ends by setting okToClose.
  /// </summary>
  public void Update() {
    // Shows an empty text for a missing value.
    static string IntToString(int? value) {
      if (value is null) {
        return string.Empty;
      }

      return value.Value.ToString();
    }

    // Both flags are cleared first, so any exit before the end leaves the dialog unable to close
    // via OK.
    AllValuesValid = false;
    okToClose = false;

    // Styles looked up by resource key; FindResource throws if a key is missing.
    Style fivesAndAbove=(Style)FindResource("ListBoxItemStyle1");
    Style lessThanFive = (Style)FindResource("ListBoxItemStyle2");
    Style resetStyle = (Style)FindResource("ListBoxItemStyleGeneral");

    // The Category method colours the first two exposure rows and the first avoidance row with one
    // style and the rest with the other, and shows the F1/F2 marker panel.
    if (chkCategory.IsSelected) {
      // Freq.
      (lstExposure.Items[0] as ListBoxItem).Style = fivesAndAbove;
      (lstExposure.Items[1] as ListBoxItem).Style = fivesAndAbove;
      (lstExposure.Items[2] as ListBoxItem).Style = lessThanFive;
      (lstExposure.Items[3] as ListBoxItem).Style = lessThanFive;
      (lstExposure.Items[4] as ListBoxItem).Style = lessThanFive;
      OldF1F2MarkerPanel.Visibility = Visibility.Visible;
      // Avoidance
      (lstAvoidance.Items[0] as ListBoxItem).Style = fivesAndAbove;
      (lstAvoidance.Items[1] as ListBoxItem).Style = lessThanFive;
      (lstAvoidance.Items[2] as ListBoxItem).Style = lessThanFive;
    } else {
      // Freq.
      (lstExposure.Items[0] as ListBoxItem).Style = resetStyle;
      (lstExposure.Items[1] as ListBoxItem).Style = resetStyle;
      (lstExposure.Items[2] as ListBoxItem).Style = resetStyle;
      (lstExposure.Items[3] as ListBoxItem).Style = resetStyle;
      (lstExposure.Items[4] as ListBoxItem).Style = resetStyle;
      OldF1F2MarkerPanel.Visibility = Visibility.Collapsed;
      // Avoidance
      (lstAvoidance.Items[0] as ListBoxItem).Style = resetStyle;
      (lstAvoidance.Items[1] as ListBoxItem).Style = resetStyle;
      (lstAvoidance.Items[2] as ListBoxItem).Style = resetStyle;
    }

    // PLr uses the wrapped styles, with the top two severity rows and the top four occurrence rows
    // in one style and the rest in the other.
    bool isPLrMethod = chkPLr.IsSelected;
    
    if (isPLrMethod) {
      (lstSeverity.Items[0] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstSeverity.Items[1] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstSeverity.Items[2] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1Wrapped");
      (lstSeverity.Items[3] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1Wrapped");

      (lstOccurance.Items[0] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstOccurance.Items[1] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstOccurance.Items[2] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstOccurance.Items[3] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2Wrapped");
      (lstOccurance.Items[4] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1Wrapped");
    } else {
      (lstSeverity.Items[0] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1");
      (lstSeverity.Items[1] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1");
      (lstSeverity.Items[2] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2");
      (lstSeverity.Items[3] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2");

      (lstOccurance.Items[0] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1PLrOnly");
      (lstOccurance.Items[1] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1PLrOnly");
      (lstOccurance.Items[2] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1PLrOnly");
      (lstOccurance.Items[3] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle1PLrOnly");
      (lstOccurance.Items[4] as ListBoxItem).Style = (Style)FindResource("ListBoxItemStyle2PLrOnly");
    }

    // Only the panel for the chosen method is shown; the risk figure is computed for every method.
    performanceLevel.SetVisibility(isPLrMethod);
    category.SetVisibility(chkCategory.IsSelected);
    panelSIL.SetVisibility(chkSIL.IsSelected);

    // Both the checkbox and the PLr shift require the lowest occurrence row, index 4, matching the
    // occurrence == 1 rule in GetResult.
    chkPLrLowProbability.SetVisibility(isPLrMethod &&
        lstOccurance.SelectedIndex == 4);
    performanceLevel.PLrShift = (chkPLrLowProbability.IsChecked ?? false) &&
        lstOccurance.SelectedIndex == 4;

    // The PLr tab and the tab frame appear only for the PLr method; the padding and border follow
    // that visibility.
    tabExposurePLr.SetVisibility(isPLrMethod);
    exposureTabControl.Padding =
        new Thickness(tabExposurePLr.Visibility == Visibility.Visible ? 4 : 0);
    exposureTabControl.BorderThickness =
        new Thickness(tabExposurePLr.Visibility == Visibility.Visible ? 1 : 0);

    // Outside PLr, both tab controls are forced back to the risk-figure tab, so the PLr lists are
    // not the ones in view.
    if (!isPLrMethod) {
      tabExposureRiskTab.IsSelected = true;
      tabAvoidanceRiskTab.IsSelected = true;
    }

    // The avoidance tab control copies the exposure control's padding and border so both frames
    // look the same.
    tabAvoidancePLr.SetVisibility(isPLrMethod);
    avoidanceTabControl.Padding = exposureTabControl.Padding;
    avoidanceTabControl.BorderThickness = exposureTabControl.BorderThickness;

    // Severity rows 0–1 give S = 2 and rows 2–3 give S = 1; no selection gives −1.
    if (lstSeverity.SelectedIndex >= 0 &&
        lstSeverity.SelectedIndex <= 1) {
      performanceLevel.S = 2;
    } else if (lstSeverity.SelectedIndex >= 2 &&
        lstSeverity.SelectedIndex <= 3) {
      performanceLevel.S = 1;
    } else {
      performanceLevel.S = -1;
    }

    // PLr exposure row 0 gives F = 2, row 1 gives F = 1, and no selection gives −1.
    if (lstExposurePLr.SelectedIndex == -1) {
      performanceLevel.F = -1;
    } else {
      performanceLevel.F = lstExposurePLr.SelectedIndex == 0 ?
          2 : 1;
    }

    // Avoidance row 0 (value 5) gives 2 and rows 1–2 (values 3 and 1) give 1; this feeds the
    // category panel only.
    int avoqidanceTriple = -1;
    if (lstAvoidance.SelectedIndex == 0) {
      avoqidanceTriple = 2;
    } else if (lstAvoidance.SelectedIndex >= 1 &&
        lstAvoidance.SelectedIndex <= 2) {
      avoqidanceTriple = 1;
    } else {
      avoqidanceTriple = -1;
    }

    // PLr avoidance row 0 gives P = 2, row 1 gives P = 1, and no selection gives −1.
    if (lstAvoidancePLr.SelectedIndex == -1) {
      performanceLevel.P = -1;
    } else {
      performanceLevel.P = lstAvoidancePLr.SelectedIndex == 0 ?
          2 : 1;
    }

    // The category panel takes S from the PLr mapping, while F is recomputed below from the main
    // exposure list.
    category.S = performanceLevel.S;
    category.F = performanceLevel.F;
    category.P = avoqidanceTriple;

    // Exposure rows 0–1 give F = 2 and rows 2–4 give F = 1, matching the two-row F2 and three-row
    // F1 markers.
    if (lstExposure.SelectedIndex == -1) {
      category.F = -1;
    } else {
      category.F = lstExposure.SelectedIndex >= 0 &&
          lstExposure.SelectedIndex <= 1 ? 2 : 1;
    }

    // Realigns the S/F/P markers with the list rows after the styles above may have changed item
    // heights.
    UpdateSFPHeights();

    // GetResult fails whenever a required list has no selection, so the figures below are filled
    // only for a complete set.
    var result = GetResult();

    if (result) {
      tbSeverityFigure.Text =
          IntToString(result.Value.Severity);
      tbProbabilityFigure.Text =
          IntToString(result.Value.GetProbability());
      tbRiskFigure.Text =
          IntToString(result.Value.GetRiskFigure());
      tbPLr.Text = performanceLevel.PLr;
      tbCategory.Text = category.Category;

      // The matrix and SIL grid take severity and probability; GetResult has set Severity, and
      // probability comes from the assessment's own GetProbability.
      riskMatrix.K = result.Value.Severity.Value;
      riskMatrix.S = result.Value.GetProbability().Value;
      sILRiskGrid.SetSil(result.Value.Severity.Value,
          result.Value.GetProbability().Value, out string sil_);
      tbSIL.Text = sil_;

      AllValuesValid = true;
    } else {
      tbSeverityFigure.Text = string.Empty;
      tbProbabilityFigure.Text = string.Empty;
      tbRiskFigure.Text = string.Empty;
      tbPLr.Text = string.Empty;
      riskMatrix.K = -1;
      riskMatrix.S = -1;
      sILRiskGrid.SetSil(null, null, out string sil_);
      tbSIL.Text = sil_;
    }

    // Closing is allowed for a complete assessment or for no selection at all, which OK turns into
    // an empty assessment.
    okToClose = result || NoValuesSelected();
  }

  /// <summary>
  /// True only when none of the four main lists has a selection; the PLr lists count only while the
  /// PLr tab is selected.
  /// </summary>
  private bool NoValuesSelected() {
    return
        lstSeverity.SelectedIndex == -1 &&
        lstExposure.SelectedIndex == -1 &&
        lstOccurance.SelectedIndex == -1 &&
        lstAvoidance.SelectedIndex == -1 &&
        !(lstExposurePLr.SelectedIndex >= 0 && chkPLr.IsSelected) &&
        !(lstAvoidancePLr.SelectedIndex >= 0 && chkPLr.IsSelected);
  }

  /// <summary>
  /// Written only by Update and read by btOk_Click.
  /// </summary>
  private bool okToClose;

  /// <summary>
  /// Each list selection change recomputes all dependent displays.
  /// </summary>
  private void listBox1_SelectionChanged(object sender,
      SelectionChangedEventArgs e) {
    Update();
  }

  /// <summary>
  /// Three outcomes: nothing selected gives an empty assessment, a failing GetResult shows its
  /// message and keeps the dialog open, and otherwise the built assessment becomes result.
  /// </summary>
  private void btOk_Click() {
    if (okToClose && NoValuesSelected()) {
      result = TryResult<IRiskAssessment>.GetSuccess(
          new RiskAssessment());
    } else {
      // The result is rebuilt here, not taken from the last Update, so the value saved matches the
      // current selections.
      var value = GetResult();
      if (!value) {
        messageViewer.ShowMessage(value.Message);
        return;
      } else if (!okToClose) {
        messageViewer.ShowMessage(
            "Ett eller flera värden sakans för att kunna spara och stänga¤".ToTranslatable());
        return;
      }

      result = TryResult<IRiskAssessment>.GetSuccess(value.Value);
    }

    // Setting DialogResult throws when the window was not opened with ShowDialog, so the exception
    // is swallowed and Close below still runs.
    try {
      DialogResult = true;
    } catch (Exception) {
      /* Tror detta kastar exception i Vista och Window7.*/
    }

    // Calling Close eats exceptions if called within event handler.
    Close();
  }

  /// <summary>
  /// Sizes the S/F/P marker rows from the real height of the list items, so a marker spans exactly
  /// the rows it groups. Before layout, ActualHeight is 0, hence the calls from the layout and size
  /// handlers.
  /// </summary>
  public void UpdateSFPHeights() {
    double temp = ((ListBoxItem)lstSeverity.Items[0]).ActualHeight;
    // S2 covers severity rows 0–1 and S1 rows 2–3, matching the S mapping in Update; both use the
    // first item's height.
    S2.Height = ((ListBoxItem)lstSeverity.Items[0]).ActualHeight * 2;
    S1.Height = ((ListBoxItem)lstSeverity.Items[0]).ActualHeight * 2;

    // For example, with 20-unit rows F2 is 40 units high (rows 0–1) and F1 60 units (rows 2–4).
    F2.Height = ((ListBoxItem)lstExposure.Items[0]).ActualHeight * 2;
    F1.Height = ((ListBoxItem)lstExposure.Items[0]).ActualHeight * 3;

    // The PLr markers each match one row of their own list.
    F2New.Height = ((ListBoxItem)lstExposurePLr.Items[0]).ActualHeight;
    F1New.Height = ((ListBoxItem)lstExposurePLr.Items[1]).ActualHeight;

    // P2 spans avoidance row 0 and P1 rows 1–2. P2New and P1New also use the main avoidance rows.
    P2.Height = ((ListBoxItem)lstAvoidance.Items[0]).ActualHeight * 1;
    P1.Height = ((ListBoxItem)lstAvoidance.Items[0]).ActualHeight * 2;
    P2New.Height = ((ListBoxItem)lstAvoidance.Items[0]).ActualHeight;
    P1New.Height = ((ListBoxItem)lstAvoidance.Items[1]).ActualHeight;
  }

  /// <summary>
  /// Rows change height when the list is resized, so the markers are realigned.
  /// </summary>
  private void lstConsequence_SizeChanged(object sender,
      SizeChangedEventArgs e) {
    UpdateSFPHeights();
  }

  /// <summary>
  /// The exposure labels must be renumbered before Update reads the selections.
  /// </summary>
  private void chkLessThan10Min_Checked(object sender, RoutedEventArgs e) {
    UpdateENumbers();
    Update();
  }

  /// <summary>
  /// Returns the size of the screen hosting the main window in device-independent units. In the
  /// designer it returns 1200 × 1024.
  /// </summary>
  public static Size GetActiveScreenDeviceIndependentWidth() {
    if (DesignerProperties.GetIsInDesignMode(Application.Current.MainWindow)) {
      return new Size(1200, 1024);
    }

    // The main window's handle selects the screen and supplies the DPI transform.
    var interopHelper = new System.Windows.Interop.WindowInteropHelper(
        Application.Current.MainWindow);
    var wpfSource = System.Windows.Interop.HwndSource.FromHwnd(
        interopHelper.Handle);
    // Without an HwndSource the identity matrix is used, so pixels are taken as device-independent
    // units.
    var transformation = wpfSource?.CompositionTarget.TransformFromDevice ??
        new System.Windows.Media.Matrix(1, 0, 0, 1, 0, 0);
    // For example, a 1920 × 1080 screen at 150 % scaling gives 1280 × 720.
    var deviceIndependentScreenPoint = transformation.Transform(
        new System.Windows.Point(
            System.Windows.Forms.Screen.FromHandle(
                interopHelper.Handle).Bounds.Width,
            System.Windows.Forms.Screen.FromHandle(
                interopHelper.Handle).Bounds.Height));

    return new Size(deviceIndependentScreenPoint.X,
                      deviceIndependentScreenPoint.Y);
  }

  /// <summary>
  /// Shrinks the content to 80 % on screens narrower than 1200 device-independent units each time
  /// the window becomes visible.
  /// </summary>
  private void Window_IsVisibleChanged(object sender,
      DependencyPropertyChangedEventArgs e) {
    if (IsVisible) {
      try {
        if (GetActiveScreenDeviceIndependentWidth().Width < 1200d) {
          scaleTransform.ScaleX = 0.8;
          scaleTransform.ScaleY = 0.8;
        } else {
          scaleTransform.ScaleX = 1;
          scaleTransform.ScaleY = 1;
        }
      } catch (Exception) {
        scaleTransform.ScaleX = 1;
        scaleTransform.ScaleY = 1;
      }
    }
  }

  /// <summary>
  /// Shared handler that only recomputes the displays.
  /// </summary>
  private void OnUpdateNeeded(object sender, RoutedEventArgs e) {
    Update();
  }

  /// <summary>
  /// Runs Update and the marker sizing again once layout has run, because item heights are known
  /// only now.
  /// </summary>
  private void Window_Loaded(object sender, RoutedEventArgs e) {
    Update();

    UpdateSFPHeights();

    // An assessment opened on the Category tab gets the obsolescence message with a delay of 10
    // instead of 1.
    if (chkCategory.IsSelected) {
      InformCategoryObsolete(10);
    }
  }

  /// <summary>
  /// Runs on every layout pass, so the markers follow any change in row height.
  /// </summary>
  private void StackPanel_LayoutUpdated(object sender, EventArgs e) {
    UpdateSFPHeights();
  }

  /// <summary>
  /// When the PLr method tab is selected, both inner tab controls switch to their second tab.
  /// </summary>
  private void tabMethodTabControl_SelectionChanged(object sender,
      SelectionChangedEventArgs e) {
    var selectedTab = (sender as TabControl).SelectedItem as TabItem;

    // The tab is matched by its name from the layout, so renaming chkPLr changes this behaviour.
    if (selectedTab.Name == "chkPLr") {
      if (selectedTab.IsSelected) {
        exposureTabControl.SelectedIndex = 1;
        avoidanceTabControl.SelectedIndex = 1;
      }
    }
  }

  /// <summary>
  /// Keeps the exposure and avoidance tab controls on the same tab. Setting an unchanged index
  /// raises no new selection change, so the two handlers do not call each other endlessly.
  /// </summary>
  private void exposureTabControl_SelectionChanged(object sender,
      SelectionChangedEventArgs e) {
    avoidanceTabControl.SelectedIndex = exposureTabControl.SelectedIndex;
  }
  
  private void avoidanceTabControl_SelectionChanged(object sender,
      SelectionChangedEventArgs e) {
    exposureTabControl.SelectedIndex = avoidanceTabControl.SelectedIndex;
  }

  /// <summary>
  /// Opens the P-parameter guide as a modal window, with its own saved size and position.
  /// </summary>
  private void btParPGuide_Click(object sender, RoutedEventArgs e) {
    var par = new ParameterPWindow();
    par.Owner = this;
    WpfExtensions.InitWindowSizeAndLocation(par, userHostVariableService,
        "ParameterPWindow", WindowStartupLocation.CenterOwner,
        WindowState.Normal, null);
    par.ShowDialog();

    // The guide's P2 answer selects PLr avoidance row 0 (stored as 2) and P1 selects row 1 (stored
    // as 1). Any other answer leaves the selection as it was.
    if (par.SelectedP == "P2") {
      lstAvoidancePLr.SelectedIndex = 0;
      Update();
    } else if (par.SelectedP == "P1") {
      lstAvoidancePLr.SelectedIndex = 1;
      Update();
    }  
  }
}
}
