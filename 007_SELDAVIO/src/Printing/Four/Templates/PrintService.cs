/*
 * Prints several printouts as one merged PDF. Print opens a modal two-step settings window. The
 * window is seeded from, and on success saved back to, one stored value in the user host variable
 * service. A background task then calls each chosen printout's GeneratePrintDocument through
 * reflection, passing a settings object built for that printout's options type, and merges the
 * resulting documents. Meanwhile a separate loop advances the progress bar on a timer. The outcome
 * is shown back on the dispatcher, either in the document viewer or as a message.
 */
namespace Seldavio.Printing.Four.Templates;

using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

[AutoRegister]
public sealed class PrintService : IPrintService
{
    private static readonly ILogger logger = Logger.GetLogger<PrintService>();
    /// <summary>
    /// These dependencies are stored as given and reached through .Instance only where they are
    /// used.
    /// </summary>
    private IC<IPdfFactory> pdfFactory;
    private IC<IMessageViewer> messageViewer;
    private IC<IUITranslator> translator;
    private IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer;
    private IC<IDispatcher> dispatcher;
    private IC<Seldavio.UI.Wpf.ClientStatus.IClientStatusService> clientStatusService;
    private IC<IUserHostVariableService> userHostVariableService;

    public PrintService(
        IC<IPdfFactory> pdfFactory, 
        IC<IMessageViewer> messageViewer, 
        IC<IUITranslator> translator, 
        IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer, 
        IC<IDispatcher> dispatcher, 
        IC<Seldavio.UI.Wpf.ClientStatus.IClientStatusService> clientStatusService, 
        IC<IUserHostVariableService> userHostVariableService)
    {
        this.pdfFactory = pdfFactory;
        this.messageViewer = messageViewer;
        this.translator = translator;
        this.wpfBinaryPrintDocumentViewer = wpfBinaryPrintDocumentViewer;
        this.dispatcher = dispatcher;
        this.clientStatusService = clientStatusService;
        this.userHostVariableService = userHostVariableService;
    }
    /// <summary>
    /// The single key under which the last accepted AllPrintSettings is read and written in
    /// GetSettings, so every run starts from the previous accepted choices.
    /// </summary>
    private const string SETTINGS_KEY = "allPrintoutSettings";
    private const int SORT_ORDER = 300;
    /// <summary>
    /// Extends the flexible settings with the extra flags used by risk assessment and measure
    /// printouts, plus the list of printouts the user chose. Print splits it back into a
    /// per-printout settings type.
    /// </summary>
    private record AllPrintSettings(
        PrintPageSetup PageSetup, 
        float FontScale, 
        bool PrintImages, 
        PrintImageColorType ImageColorType, 
        PrintImageSizeType ImageSize, 
        LanguageEnum? Language, 
        bool IncludeRiskMatrix,
        bool IncludeAlertFlags, 
        bool HideHeader, 
        bool HideFooter, 
        IReadOnlyList<IPrintout> PrintoutsToPrint, 
        bool IncludeOriginalMeasure
        ) : FlexiblePrintDocumentSettings(PageSetup, FontScale, PrintImages,
                ImageColorType, ImageSize, Language, HideHeader, HideFooter)
    {
        public bool PrintComments { get; }

        /// <summary>
        /// Copies the shared fields from FlexiblePrintDocumentSettings.Default, sets all four extra
        /// flags false and uses an empty printout list. It is used when nothing is stored under
        /// SETTINGS_KEY.
        /// </summary>
        public readonly static AllPrintSettings Default = 
            new(FlexiblePrintDocumentSettings.Default.PageSetup, FlexiblePrintDocumentSettings.Default.FontScale, 
                FlexiblePrintDocumentSettings.Default.PrintImages, FlexiblePrintDocumentSettings.Default.ImageColorType, 
                FlexiblePrintDocumentSettings.Default.ImageSize, FlexiblePrintDocumentSettings.Default.Language, 
                false, false, false, false, Array.Empty<IPrintout>(), false);
    }
    /// <summary>
    /// ShowDialog blocks until the window closes, and the Closed handler completes the deferred
    /// with the window's Result. Only a successful result is written back to storage, so cancelling
    /// keeps the previously stored settings.
    /// </summary>
    private IDeferred<ITryResult<AllPrintSettings>> GetSettings(IReadOnlyList<IPrintout> printoutsToPrint)
    {
        var r = new Deferred<ITryResult<AllPrintSettings>>();
        var settings = userHostVariableService.Instance.GetObjectOrDefault(SETTINGS_KEY, () => AllPrintSettings.Default);
        var win = new AllPrintSettingsWindow(translator.Instance, userHostVariableService.Instance, settings, printoutsToPrint);

        // Closed fires however the window is closed. Result stays Fail unless OnOk ran, so closing
        // by any other means completes with a failure.
        win.Closed += (s, e) => r.Complete(win.Result);
        win.ShowDialog();

        r.AddCallback(res => { if (res.Success) userHostVariableService.Instance.SetObject(SETTINGS_KEY, res.Value); });

        return r;
    }

    /// <summary>
    /// The returned deferred completes at once when there is nothing to print or the dialog is
    /// cancelled. Otherwise it follows the viewer's deferred on success, or the message viewer's
    /// deferred on failure.
    /// </summary>
    public IDeferred<ZenonEmpty> Print(IEditorContent editorContent, IReadOnlyList<IPrintout> availablePrintouts)
    {
        var r = new Deferred<ZenonEmpty>();

        // With an empty list no dialog is shown and no work is started.
        if (availablePrintouts.Count <= 0)
        {
            r.Complete(ZenonEmpty.Empty);
            return r;
        }

        GetSettings(availablePrintouts).AddCallback(s =>
        {
            if (s.Success)
            {
                // The progress entry starts at 5 percent and is registered before any work begins,
                // so the user sees activity while documents are generated.
                var progress = new Seldavio.UI.Wpf.ClientStatus.ClientProgress(
                    TString.Join(string.Empty, ["Skapar utskrift¤".ToTranslatable(),
                    "...".DontTranslate()]), editorContent.Handle)
                {
                    PercentProgress = 5
                };

                clientStatusService.Instance.SetProgress(progress);

                // This loop only estimates progress and is not tied to the real work. Every
                // 200–700 ms it adds between 1 and 8 percent while the value is below 80, and it
                // stops once the value passes 80 or the progress is disposed. For example, 78 plus
                // 4.5 gives 82.5 and the next pass breaks; a value of exactly 80 is neither raised
                // nor breaks, so the loop keeps sleeping until disposal.
                Async.FireAndForget(() =>
                {
                    Random random = new();
                    while (!progress.IsDisposed)
                    {
                        Thread.Sleep(random.Next(200, 700));

                        if (progress.IsDisposed || progress.PercentProgress > 80)
                            break;

                        if (progress.PercentProgress < 80)
                        {
                            progress.PercentProgress += 1 + random.NextDouble() * 7;
                        }
                    }
                }, System.Threading.ThreadPriority.Normal);

                // The first lambda runs off the UI thread and builds the merged PDF. Its result is
                // passed to the second lambda, which switches to the dispatcher because it touches
                // progress and viewers.
                Async.Do(() =>
                {
                    var cs = s.Value;
                    List<BinaryPrintDocument> documents = [];
                    // Resolved once before the loop; this local shadows the field for the rest of
                    // the lambda.
                    var pdfFactory = this.pdfFactory.Instance;

                    // Only the printouts checked in the dialog are visited, and successful
                    // documents are collected in visiting order for the merge.
                    foreach (var printout in cs.PrintoutsToPrint)
                    {
                        // Each printout's direct base type must be generic with its settings type
                        // as the second type argument. Otherwise BaseType is null or
                        // GetGenericArguments()[1] throws.
                        var baseType = printout.GetType().BaseType!;
                        var optionsType = baseType.GetGenericArguments()[1];
                        // The method is looked up by name across public, non-public, instance and
                        // static members. If none is found, Invoke is skipped through ?. and the
                        // null result below raises MissingMethodException.
                        var generatePrintDocumentMethod = baseType.GetMethod("GeneratePrintDocument", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

                        // Matching uses exact type equality, so a settings type derived from one
                        // of these falls to default and that printout is skipped.
                        switch (optionsType)
                        {
                            case Type t when t == typeof(Seldavio.Services.Printing.Templates.FlexibleDocument.FlexiblePrintDocumentSettings):
                                {
                                    var settings = new FlexiblePrintDocumentSettings(
                                        cs.PageSetup,
                                        cs.FontScale,
                                        cs.PrintImages,
                                        cs.ImageColorType,
                                        cs.ImageSize,
                                        cs.Language,
                                        cs.HideHeader,
                                        cs.HideFooter);

                                    // The boxed return value is cast to OperationResult, and its
                                    // bool conversion decides success. On the first failure the
                                    // lambda returns that failed result: later printouts are not
                                    // generated, documents already built are dropped, and the
                                    // failure's message is shown.
                                    var result = (OperationResult<BinaryPrintDocument>?)generatePrintDocumentMethod?.Invoke(
                                        printout,
                                        [settings]);

                                    if (result is null)
                                        throw new MissingMethodException(baseType.FullName, "GeneratePrintDocument");
                                    if (result)
                                        documents.Add(result.Value);
                                    else
                                        return result;
                                    break;
                                }
                            // Risk assessment printouts get the shared fields plus the risk
                            // matrix, alert flag and original measure options.
                            case Type t when t == typeof(RiskAssessmentPrintoutProvider.RiskAssessmentPrintSettings):
                                {
                                    var settings = new RiskAssessmentPrintoutProvider.RiskAssessmentPrintSettings(
                                        cs.PageSetup,
                                        cs.FontScale,
                                        cs.PrintImages,
                                        cs.ImageColorType,
                                        cs.ImageSize,
                                        cs.Language,
                                        cs.HideHeader,
                                        cs.HideFooter,
                                        cs.IncludeRiskMatrix,
                                        cs.IncludeAlertFlags,
                                        cs.IncludeOriginalMeasure);

                                    var result = (OperationResult<BinaryPrintDocument>?)generatePrintDocumentMethod?.Invoke(
                                        printout,
                                        [settings]);
                                    if (result is null)
                                        throw new MissingMethodException(baseType.FullName, "GeneratePrintDocument");
                                    if (result)
                                        documents.Add(result.Value);
                                    else
                                        return result;
                                    break;
                                }
                            // Measure printouts get the alert flag and original measure options
                            // but not the risk matrix option.
                            case Type t when t == typeof(MeasuresPrintoutProvider.MeasurePrintSettings):
                                {
                                    var settings = new MeasuresPrintoutProvider.MeasurePrintSettings(
                                        cs.PageSetup,
                                        cs.FontScale,
                                        cs.PrintImages,
                                        cs.ImageColorType,
                                        cs.ImageSize,
                                        cs.Language,
                                        cs.HideHeader,
                                        cs.HideFooter,
                                        cs.IncludeAlertFlags,
                                        cs.IncludeOriginalMeasure);

                                    var result = (OperationResult<BinaryPrintDocument>?)generatePrintDocumentMethod?.Invoke(
                                        printout,
                                        [settings]);

                                    if (result is null)
                                        throw new MissingMethodException(baseType.FullName, "GeneratePrintDocument");
                                    if (result)
                                        documents.Add(result.Value);
                                    else
                                        return result;
                                    break;
                                }
                            // A printout with any other settings type adds nothing to the merged
                            // document and raises no error.
                            default:
                                break;
                        }
                    }

                    // Reached only when no printout failed; the merge result becomes the input of
                    // the dispatcher callback below.
                    return pdfFactory.MergePdfs(documents.ToArray());
                },
                res => dispatcher.Instance.Invoke(
                    () =>
                    {
                        if (res)
                        {
                            // Jumping to 99 stops the estimating loop from raising the value
                            // further. The delayed dispose lets the near-complete bar stay briefly
                            // visible, and disposal also ends that loop.
                            progress.PercentProgress = 99;
                            progress.DisposeWithDelay(600);

                            r.Follow(
                                wpfBinaryPrintDocumentViewer.Instance.ViewDocument(
                                res.Value, "Alla dokument¤".ToTranslatable()));
                        }
                        else
                        {
                            // On failure the bar is removed at once, which also ends the
                            // estimating loop, before the message is shown.
                            progress.DisposeNow();
                            r.Follow(messageViewer.Instance.ShowMessage(res.Message));
                        }
                    }),
                null, ThreadPriority.Normal);
            }
            else
            {
                // A cancelled or closed dialog ends the print silently with no message.
                r.Complete(ZenonEmpty.Empty);
            }
        });

        return r;
    }

    /// <summary>
    /// Settings window with two pages sharing one settingsGrid. Rows below printoutSelection.Count
    /// hold the printout checkboxes, and rows at or above it hold the settings editors. Next and
    /// Back switch between the two by toggling visibility, and the inherited Done button appears
    /// only on the second page.
    /// </summary>
    private sealed class AllPrintSettingsWindow : PrintSettingsWindowBase<AllPrintSettings>
    {
        /// <summary>
        /// Starts as Fail in the constructor and is set to success only in OnOk, which GetSettings
        /// reads when the window closes.
        /// </summary>
        public ITryResult<AllPrintSettings> Result { get; private set; }

        private sealed class Default<T>(T initial) : PrintSettingsWindowBase<AllPrintSettings>.IEditSettings<T>
        {
            private T current = initial;

            public T GetCurrent() => current;
        }

        private readonly IEditSettings<IPrintSettingsFont> fontSettings;
        private readonly IEditSettings<IPrintSettingsImages> imageSettings;
        private readonly IEditSettings<IPrintSettingsPage> pageSettings;
        private readonly IEditSettings<IPrintSettingsLanguage> languageSettings;
        private readonly CeToggleButton chkRiskMatrix;
        private readonly CeToggleButton chkAlertFlags;
        private readonly CeToggleButton chkIncludeOriginalMeasure;
        private readonly CeButton btNext;
        private readonly CeButton btBack;
        /// <summary>
        /// Maps each printout to its checkbox. Its Count is the row index that separates the
        /// selection page from the settings page.
        /// </summary>
        private readonly Dictionary<IPrintout, CheckBox> printoutSelection;

        public AllPrintSettingsWindow(IUITranslator translator, IUserHostVariableService userHostVariableService, AllPrintSettings initialSettings, IReadOnlyList<IPrintout> printoutsToPrint) 
            : base(translator)
        {
            printoutSelection = [];
            // Done is hidden so the user must pass through the selection page first.
            btDone.Visibility = Visibility.Collapsed;

            // Every printout starts checked. Only the first row gets the label, and the following
            // rows use an empty label so the checkboxes line up under it.
            foreach (var printout in printoutsToPrint)
            {
                var checkBox = new CheckBox()
                {
                    Content = printout.Title.Translate(translator),
                    IsChecked = true
                };
                checkBox.SetFontAndForegroundToControl(labelStyle);

                printoutSelection.Add(printout, checkBox);
                AddControl(printoutSelection.Count == 1 ? $"{translator.Translate("Inkludera¤")}:" : string.Empty,
                    checkBox, 8);
            }

            // The editors are added after the checkboxes so their rows fall at or above the page
            // boundary. Their order also matters for the position-based hiding in the Next
            // handler.
            pageSettings = AddEditorPageSettings(initialSettings);
            fontSettings = AddEditorFontSettings(initialSettings);
            imageSettings = AddEditorImageSettings(initialSettings);
            languageSettings = AddEdiorLanguageSettings(initialSettings);

            // The controller callback does nothing; the toggle state is read only through
            // IsChecked in OnOk.
            chkRiskMatrix = new CeToggleButton(new CeToggleButtonController(TString.Empty,
                        translator, _ => {}), WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton),
                    initialSettings.IncludeRiskMatrix)
            {
                HorizontalAlignment = HorizontalAlignment.Left
            };

            chkAlertFlags = new CeToggleButton(new CeToggleButtonController(TString.Empty,
                        translator, _ => {}), WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton),
                    initialSettings.IncludeAlertFlags)
            {
                HorizontalAlignment = HorizontalAlignment.Left
            };

            chkIncludeOriginalMeasure = new CeToggleButton(new CeToggleButtonController(TString.Empty,
                        translator, _ => {}), WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton),
                     initialSettings.IncludeOriginalMeasure)
            {
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // These three rows must stay last and in this order. The Next handler hides children
            // by position from the end of settingsGrid.Children: the last two for original
            // measures, the two before for colour codes, and the two before those for risk
            // matrices.
            AddControl("Inkludera riskmatriser¤", chkRiskMatrix, 8);
            AddControl("Inkludera färgkoder¤", chkAlertFlags, 8);
            AddControl("Inkludera ursprungliga förslag¤", chkIncludeOriginalMeasure, 8);

            // Opens on the selection page by collapsing every settings row.
            foreach (var c in settingsGrid.Children)
            {
                if ((c is FrameworkElement fe) && Grid.GetRow(fe) >= printoutSelection.Count)
                {
                    fe.Visibility = Visibility.Collapsed;
                }
            }
            #region Next Button
            // Does nothing while no printout is checked, so the settings page cannot be reached
            // with an empty selection.
            btNext = new CeButton("Nästa¤".ToTranslatable(), translator, (b, a) =>
            {
                if (printoutSelection.All(x => x.Value.IsChecked != true))
                    return;

                foreach (var c in settingsGrid.Children)
                {
                    if ((c is FrameworkElement fe) && Grid.GetRow(fe) < printoutSelection.Count)
                    {
                        fe.Visibility = Visibility.Collapsed;
                    }
                }

                // All settings rows are first made visible and then selectively hidden below.
                // Going Back and changing the selection therefore re-evaluates which options are
                // shown.
                foreach (var c in settingsGrid.Children)
                {
                    if ((c is FrameworkElement fe) && Grid.GetRow(fe) >= printoutSelection.Count)
                    {
                        fe.Visibility = Visibility.Visible;
                    }
                }

                // Uses the same base-type reflection as Print to find whether any checked printout
                // uses the risk assessment settings type; the next query does the same for the
                // measure settings type.
                var includeRiskAssessmentSettings = printoutSelection
                    .Where(x => x.Value.IsChecked == true)
                    .Select(x => x.Key)
                    .Select(x => x.GetType().BaseType!.GetGenericArguments()[1])
                    .Where(x => x == typeof(RiskAssessmentPrintoutProvider.RiskAssessmentPrintSettings))
                    .Any();

                var includeMeasureSettings = printoutSelection
                    .Where(x => x.Value.IsChecked == true)
                    .Select(x => x.Key)
                    .Select(x => x.GetType().BaseType!.GetGenericArguments()[1])
                    .Where(x => x == typeof(MeasuresPrintoutProvider.MeasurePrintSettings))
                    .Any();

                // The colour code option is used by both risk assessment and measure settings, so
                // it is hidden only when neither kind of printout is checked.
                if (!includeRiskAssessmentSettings && !includeMeasureSettings)
                {
                    settingsGrid.Children[settingsGrid.Children.Count - 3].Visibility = Visibility.Collapsed;
                    settingsGrid.Children[settingsGrid.Children.Count - 4].Visibility = Visibility.Collapsed;
                }

                if (!includeRiskAssessmentSettings)
                {
                    settingsGrid.Children[settingsGrid.Children.Count - 5].Visibility = Visibility.Collapsed;
                    settingsGrid.Children[settingsGrid.Children.Count - 6].Visibility = Visibility.Collapsed;
                }

                if (!includeMeasureSettings)
                {
                    settingsGrid.Children[settingsGrid.Children.Count - 1].Visibility = Visibility.Collapsed;
                    settingsGrid.Children[settingsGrid.Children.Count - 2].Visibility = Visibility.Collapsed;
                }

                // Done becomes available only on the settings page; Back lets the user return to
                // the selection.
                btDone.Visibility = Visibility.Visible;
                btNext.Visibility = Visibility.Collapsed;
                btBack.Visibility = Visibility.Visible;
            }, false);
            btNext.Margin = new Thickness(18, 30, 10, 12);
            btNext.MinWidth = 100;
            btNext.VerticalAlignment = VerticalAlignment.Bottom;
            #endregion
            #region Back Button
            // Restores the selection page and hides Done, so OnOk cannot run from the selection
            // page.
            btBack = new CeButton("Tillbaka¤".ToTranslatable(), translator, (b, a) =>
            {
                foreach (var c in settingsGrid.Children)
                {
                    if ((c is FrameworkElement fe) && Grid.GetRow(fe) < printoutSelection.Count)
                    {
                        fe.Visibility = Visibility.Visible;
                    }
                }

                foreach (var c in settingsGrid.Children)
                {
                    if ((c is FrameworkElement fe) && Grid.GetRow(fe) >= printoutSelection.Count)
                    {
                        fe.Visibility = Visibility.Collapsed;
                    }
                }

                btDone.Visibility = Visibility.Collapsed;
                btNext.Visibility = Visibility.Visible;
            }, false);

            btBack.Visibility = Visibility.Collapsed;
            btBack.Margin = new Thickness(18, 30, 10, 12);
            btBack.MinWidth = 100;
            btBack.VerticalAlignment = VerticalAlignment.Bottom;
            #endregion
            // Each insert goes to index 0, so Back ends up first and Next second, ahead of the
            // inherited buttons.
            buttonsPanel.Children.Insert(0, btNext);
            buttonsPanel.Children.Insert(0, btBack);

            // The default failure makes any close that bypasses OnOk count as a cancellation.
            Result = TryResult<AllPrintSettings>.Fail;
            // Restores and saves this window's size and position under its own key in the user
            // host variable service.
            this.InitWindowSizeAndLocation(userHostVariableService, "DefaultPrintSettingsWindow");

            Title = translator.Translate("Skriv ut¤åtgärd för att skriva ut på papper");
        }
        private void PrinoutConditionalSettings()
        {
        }

        /// <summary>
        /// Collects the current editor values and toggle states into one AllPrintSettings. Only
        /// checked printouts are included, wrapped read-only over a new list so later checkbox
        /// changes do not alter it.
        /// </summary>
        protected override void OnOk()
        {
            var imageSettings = this.imageSettings.GetCurrent();
            var pageSettings = this.pageSettings.GetCurrent();
            var PageSetup = pageSettings.PageSetup;
            var FontScale = fontSettings.GetCurrent().FontScale;
            var PrintImages = imageSettings.PrintImages;
            var ImageColorType = imageSettings.ImageColorType;
            var ImageSize = imageSettings.ImageSize;
            var Language = this.languageSettings.GetCurrent().Language;
            var IncludeRiskMatrix = chkRiskMatrix.IsChecked;
            var IncludeAlertFlags = chkAlertFlags.IsChecked;
            var HideHeader = pageSettings.HideHeader;
            var HideFooter = pageSettings.HideFooter;
            var PrintoutsToPrint = new List<IPrintout>();
            PrintoutsToPrint.AddRange(printoutSelection.Where(x => x.Value.IsChecked == true).Select(x => x.Key));

            var s = new AllPrintSettings(PageSetup, FontScale, PrintImages, ImageColorType, 
                ImageSize, Language, IncludeRiskMatrix, IncludeAlertFlags, 
                HideHeader, HideFooter, new ReadOnlyCollection<IPrintout>(PrintoutsToPrint), 
                chkIncludeOriginalMeasure.IsChecked);

            // Result must be set before Close, because Close raises Closed, and GetSettings
            // completes its deferred with Result at that moment.
            Result = TryResult<AllPrintSettings>.GetSuccess(s);
            Close();
        }
    }
}
