/*
 * Offers a single control-report printout for a document and builds it as a flexible print
 * document. The provider returns nothing unless the document asks for a control report and has
 * one. Otherwise it converts the report to a generic form using the machine type and number, and
 * wraps it in a nested printout together with resolved service instances. When printing,
 * GetDocumentData picks a translator from the chosen language and adds content in a fixed order:
 * header elements, one table per section, one block per comment, and the signature elements last.
 * It then attaches the shared page header and footer, while GetSettings loads print settings under
 * a fixed key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Printing.Four.Settings;
using Seldavio.Printing.Four.Templates;
using Seldavio.Services;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.Globalization.Tools;
using Seldavio.Globalization;
using Seldavio.Licenses;

namespace Seldavio.Printing.Four.Templates
{
    /// <summary>
    /// A printout provider for control reports.
    /// </summary>
    [AutoRegister]
    public sealed partial class ControlReportPrintoutProvider : IPrintoutProvider
    {
        /// <summary>
        /// Each service is kept in its IC wrapper, and its Instance is read only when a printout is
        /// created in GetAvailablePrintouts.
        /// </summary>
        private IC<IPdfFactory> pdfFactory;
        private IC<IMessageViewer> messageViewer;
        private IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer;
        private IC<IDispatcher> dispatcher;
        private IC<IClientStatusService> clientStatusService;
        private IC<IUITranslator> translator;
        private IC<IUserHostVariableService> userHostVariableService;
        private IC<ITranslatorManager> translatorManager;
        private IC<ILicenseService> licenseService;
        /// <summary>
        /// Base sort position for this provider's printouts; each printout adds its index in the
        /// list, so the single printout gets 500.
        /// </summary>
        private const int SORT_ORDER = 500;

        public ControlReportPrintoutProvider(
            IC<IPdfFactory> pdfFactory,
            IC<IMessageViewer> messageViewer,
            IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer,
            IC<IDispatcher> dispatcher,
            IC<IClientStatusService> clientStatusService,
            IC<IUITranslator> translator, 
            IC<IUserHostVariableService> userHostVariableService,
            IC<ITranslatorManager> translatorManager,
            IC<ILicenseService> licenseService)
        {
            this.pdfFactory = pdfFactory;
            this.messageViewer = messageViewer;
            this.printDocumentViewer = printDocumentViewer;
            this.dispatcher = dispatcher;
            this.clientStatusService = clientStatusService;
            this.translator = translator;
            this.userHostVariableService = userHostVariableService;
            this.translatorManager = translatorManager;
            this.licenseService = licenseService;
        }

        /// <summary>
        /// Returns an empty list when GenerateControlReport is off or ControlReport is null;
        /// otherwise it returns exactly one printout.
        /// </summary>
        IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(IEditorContent editorContent)
        {
            if (!editorContent.Document.GenerateControlReport || editorContent.Document.ControlReport == null)
                return EmptyList<IPrintout>.Value;

            // The stored report is converted with the document's machine type and number, and the
            // result also supplies the printout's title.
            var controlReport = editorContent.Document.ControlReport.ToGenericControlReport(editorContent.Document.MachineType, editorContent.Document.MachineNo);
            var printouts = new List<IPrintout>();

            // The sort order is SORT_ORDER plus the count already added, which is 500 + 0 = 500
            // here.
            printouts.Add(new ControlReportPrintout(controlReport, editorContent, controlReport.Title, SORT_ORDER + printouts.Count, pdfFactory.Instance, messageViewer.Instance, printDocumentViewer.Instance, translator.Instance, translatorManager.Instance, dispatcher.Instance, clientStatusService.Instance, userHostVariableService.Instance, licenseService.Instance));

            return printouts;
        }

        private sealed partial class ControlReportPrintout : PrintoutBase<FlexiblePrintDocumentModel, FlexiblePrintDocumentSettings>
        {
            /// <summary>
            /// Per-printout state: the converted report drives the content, and editorContent feeds
            /// the page header and footer.
            /// </summary>
            private readonly IGenericControlReport controlReport;
            private readonly IEditorContent editorContent;
            private readonly IUITranslator translator;
            private readonly ITranslatorManager translatorManager;
            private readonly IUserHostVariableService userHostVariableService;
            private readonly ILicenseService licenseService;
            /// <summary>
            /// Key under which GetSettings loads these print settings, kept apart from the
            /// declaration printout's key.
            /// </summary>
            private const string SETTINGS_KEY = "controlReportPrintSettings";

            protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(FlexiblePrintDocumentSettings settings)
            {
                // A null Language falls back to the UI translator; otherwise the manager supplies
                // a translator for that language, and every caption below uses it.
                ITranslator translator = settings.Language == null ? this.translator : this.translatorManager.GetTranslator(settings.Language.Value);
                var images = new List<PrintImageData>();
                var title = controlReport.Title.Translate(translator);
                var builder = new FlexiblePrintDocumentBuilder();

                // Header elements come first, in a table with an empty heading and no subtitle
                // row, and are skipped when null or empty.
                if (!controlReport.HeaderElements.IsNullOrEmpty())
                    PrintTextElements(string.Empty, string.Empty, controlReport.HeaderElements);

                // Control report matrix
                var answerStates = new[] { AnswerState.Yes, AnswerState.No, AnswerState.NA }.ToDictionary(x => x, x => x.GetName().Translate(translator));

                // Each section becomes its own level-2 root section, headed by its translated
                // title and holding one three-column table.
                foreach (var section in controlReport.Sections)
                {
                    // Row 0 is the caption row, so body rows start at 1; rowIndex and cells
                    // restart for every section.
                    var rowIndex = 0;
                    var cells = new List<PrintTableCell>();
                    var sectionPart = builder.GetRootSection(new PrintHeader(section.Title.Translate(translator), PrintTextHorizontalAlignment.Left, 2));

                    // Table header
                    cells.Add(new PrintTableCell(0, 0, PrintParagraph.Empty, PrintTableCellType.ColumnCaption, 1, 1, null, null, PrintBorderSide.None));
                    // Column 0 has an empty caption, while columns 1 and 2 carry the translated
                    // answer and comment captions.
                    cells.Add(new PrintTableCell(1, 0, new PrintParagraph(translator.Translate("Punkten är kontrollerad och godkänd¤")), PrintTableCellType.ColumnCaption, 1, 1, null, null, PrintBorderSide.None));
                    cells.Add(new PrintTableCell(2, 0, new PrintParagraph(translator.Translate("Kommentar¤")), PrintTableCellType.ColumnCaption, 1, 1, null, null, PrintBorderSide.None));
                    rowIndex++;

                    // Table body
                    foreach (var answer in section.Elements)
                    {
                        // Cells are addressed as column, then row; the question is translated, but
                        // the comment is printed as entered.
                        cells.Add(new PrintTableCell(0, rowIndex, new PrintParagraph(answer.Question.Translate(translator)), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                        // Only Yes, No and NA have a translated label, so any other answer state
                        // prints an empty answer cell.
                        cells.Add(new PrintTableCell(1, rowIndex, new PrintParagraph(answerStates.TryGetValue(answer.AnswerState, out var answerStateText) ? answerStateText : string.Empty), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                        cells.Add(new PrintTableCell(2, rowIndex, new PrintParagraph(answer.Comment), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                        rowIndex++;
                    }

                    // The question column gets width 20, against 4 and 5 for the answer and
                    // comment columns, and the table has a border on all four sides.
                    sectionPart.Append(new PrintTable(new[] { new PrintColumn(20f), new PrintColumn(4f), new PrintColumn(5f) }, cells, PrintBorderSide.Top | PrintBorderSide.Right | PrintBorderSide.Bottom | PrintBorderSide.Left));
                }

                // Control report comments
                foreach (var comment in controlReport.Comments)
                {
                    // Each comment becomes a level-2 section with its translated title and its
                    // untranslated text as one paragraph.
                    var commentDocumentSection = builder.GetRootSection(new PrintHeader(comment.Title.Translate(translator), PrintTextHorizontalAlignment.Left, 2));
                    commentDocumentSection.Append(new PrintParagraph(comment.Comment));
                }

                // Header and footer are built from the editor content, the chosen translator, the
                // translated title, the licence service and the settings; their images are
                // collected for the model.
                var headerAndFooter = PrintTemplateHelper.GetHeaderAndFooter(editorContent, translator, title, this.licenseService, settings);

                images.AddRange(headerAndFooter.Images);

                // Signature must be last element
                PrintTextElements(translator.Translate("Underskrift¤"), translator.Translate("Härmed intygas att ovan angivna punkter är kontrollerade¤"), controlReport.SignatureElements);

                // The model keeps the default settings except for the page setup, which comes from
                // the user's settings.
                var model = new FlexiblePrintDocumentModel(
                    FlexiblePrintDocumentSettings.Default with { PageSetup = settings.PageSetup },
                    headerAndFooter.PageHeader,
                    headerAndFooter.PageFooter,
                    new PrintHeader(title, PrintTextHorizontalAlignment.Left, null),
                    builder.Build(),
                    images);

                return model.AsSuccess();

                // Local helper that appends a bordered two-column table (widths 4 and 20) of title
                // and text rows under a level-2 header. It uses builder and translator from the
                // enclosing method, so it has to run before builder.Build().
                void PrintTextElements(string title, string subTitle, IReadOnlyList<IControlReportTextElement> elements)
                {
                    var cells = new List<PrintTableCell>();
                    var rowIndex = 0;

                    // A non-empty subtitle adds a caption row spanning both columns, which moves
                    // element rows down by one; for the header elements the subtitle is empty, so
                    // rows start at 0.
                    if (!string.IsNullOrEmpty(subTitle))
                    {
                        cells.Add(new PrintTableCell(0, rowIndex, new PrintParagraph(translator.Translate("Härmed intygas att ovan angivna punkter är kontrollerade¤")), PrintTableCellType.ColumnCaption, 2, 1, null, null, PrintBorderSide.None));
                        rowIndex++;
                    }
                    foreach (var element in elements)
                    {
                        // Element titles are translated, while element text is printed as stored.
                        cells.Add(new PrintTableCell(0, rowIndex, new PrintParagraph(element.Title.Translate(translator)), PrintTableCellType.RowCaption, 1, 1, null, null, PrintBorderSide.None));
                        cells.Add(new PrintTableCell(1, rowIndex, new PrintParagraph(element.Text), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                        rowIndex++;
                    }

                    builder.GetRootSection(new PrintHeader(title, PrintTextHorizontalAlignment.Left, 2)).Append(new PrintTable(new[] { new PrintColumn(4f), new PrintColumn(20f) }, cells, PrintBorderSide.Top | PrintBorderSide.Right | PrintBorderSide.Bottom | PrintBorderSide.Left));
                }
            }

            /// <summary>
            /// Delegates to the shared helper with SETTINGS_KEY and enables all options in the
            /// settings window.
            /// </summary>
            protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
            {
                return PrintTemplateHelper.GetSettings(SETTINGS_KEY, userHostVariableService, translator, DefaultPrintSettingsWindow.SettingFlag.All);
            }
        }
    }
}
