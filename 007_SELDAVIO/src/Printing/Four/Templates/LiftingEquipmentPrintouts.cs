/*
 * Offers a lifting-equipment test report printout for an open document and builds its flexible
 * print model. GetAvailablePrintouts checks the document's report, its generate flag and its
 * visibility, and only when all three pass creates one nested printout with the injected services.
 * When printing, GetSettings loads the settings under a fixed key. GetDocumentData then reads
 * document and report fields into three two-column tables, appended in order to one root section.
 * Along the way it collects table images and header/footer images into one list that is returned
 * with the model.
 */
#nullable enable
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Printing.Four.Settings;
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
using Seldavio.UI.Wpf.ReadModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Printing.Four.Templates
{
    [AutoRegister]
    public sealed partial class LiftingEquipmentPrintoutProvider : IPrintoutProvider
    {
        /// <summary>
        /// Each injected dependency is kept as given here; its Instance is read only in
        /// GetAvailablePrintouts, when a printout is actually created.
        /// </summary>
        private readonly IC<IPdfFactory> pdfFactory;
        private readonly IC<IMessageViewer> messageViewer;
        private readonly IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer;
        private readonly IC<IDispatcher> dispatcher;
        private readonly IC<IClientStatusService> clientStatusService;
        private readonly IC<IUITranslator> translator;
        private readonly IC<IUserHostVariableService> userHostVariableService;
        private readonly IC<Globalization.ITranslatorManager> translatorManager;
        private readonly IC<ILicenseService> licenseService;

        public LiftingEquipmentPrintoutProvider(
            IC<IPdfFactory> pdfFactory,
            IC<IMessageViewer> messageViewer,
            IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer,
            IC<IDispatcher> dispatcher,
            IC<IClientStatusService> clientStatusService,
            IC<IUITranslator> translator,
            IC<IUserHostVariableService> userHostVariableService,
            IC<Globalization.ITranslatorManager> translatorManager,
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
        /// Passed unchanged to every printout this provider creates.
        /// </summary>
        private const int SORT_ORDER = 700;

        private sealed partial class LiftingEquipmentReportPrintout
            : PrintoutBase<FlexiblePrintDocumentModel, FlexiblePrintDocumentSettings>
        {
            /// <summary>
            /// Supplies the document being printed and the ImmutableDataManager used to load image
            /// data.
            /// </summary>
            private readonly IEditorContent editorContent;
            private readonly TString title;
            /// <summary>
            /// Used for translation when the settings name no language, and for the settings dialog
            /// in GetSettings.
            /// </summary>
            private readonly IUITranslator translator;
            private readonly Globalization.ITranslatorManager translatorManager;
            private readonly IUserHostVariableService userHostVariableService;
            private readonly ILicenseService licenseService;

            /// <summary>
            /// Key passed to PrintTemplateHelper.GetSettings together with the user host variable
            /// service.
            /// </summary>
            private const string SETTINGS_KEY = "liftingEquipmentPrintSettings";

            protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(FlexiblePrintDocumentSettings settings)
            {
                // A language chosen in the settings overrides the default UI translator; every
                // caption, the title and the yes/no text below go through t.
                var t = settings.Language is null
                    ? translator
                    : translatorManager.GetTranslator(settings.Language.Value);

                var document = editorContent.Document;
                // Computed once and fed to ImageSize.GetImageWidth for each image, so all images
                // in one print get the same width.
                var printWidth = (float)settings.PageSetup.GetPrintWidth();

                var report = document.LiftingEquipmentTestReport;

                // Holds the data for every image the tables reference, plus the header and footer
                // images; each image id in a table must have an entry here.
                var imageList = new List<PrintImageData>();

                var flexibleBuilder = new FlexiblePrintDocumentBuilder();
                var singleSection = flexibleBuilder.GetRootSection(PrintHeader.Empty);

                // Shared by all three tables: column 0 holds captions, column 1 holds values, and
                // header and image cells span both columns.
                var colWidths = new[] { new PrintColumn(10), new PrintColumn(30) };

                var firstTable = new List<PrintTableCell>();
                {
                    // Row 0 is reserved for the header cell that AppendHeaderCell adds last, so
                    // data rows start at 1.
                    int rowIndex = 1;
                    AppendRow(firstTable, ref rowIndex, "Maskintyp", document.MachineType);
                    AppendRow(firstTable, ref rowIndex, "Maskinnr", document.MachineNo);
                    // AppendHeaderCell also appends the finished table to the section, so the
                    // tables appear in the order of these calls: firstTable, table2, then
                    // lastTable.
                    AppendHeaderCell(firstTable, "Maskin");
                }

                var table2 = new List<PrintTableCell>();
                {
                    int rowIndex = 1;

                    // Rows with image lists may take an extra row. For example, with PrintImages
                    // on and two loadable test equipment images, this caption is row 1, the image
                    // row is row 2 and the next caption is row 3.
                    AppendRow(table2, ref rowIndex, "Testutrustning", report.TestEquipment, report.TestEquipmentImages);
                    AppendRow(table2, ref rowIndex, "Testobjekt: (Typ, nr., material, användnings- område)", report.TestObject, report.TestObjectImages);
                    AppendRow(table2, ref rowIndex, "Maxlast", report.MaximumLoad);
                    AppendRow(table2, ref rowIndex, "Testfaktor", report.TestFactor);
                    AppendRow(table2, ref rowIndex, "Använd provningsvikt", report.TestWeight);

                    // Translated once and reused as the question prefix for both inspection rows,
                    // because AppendRow translates only the caption and not this composed value.
                    var defectsDetectable = t.Translate("Kan sprickor, deformeringar eller andra defekter upptäckas?");
                    AppendRow(table2, ref rowIndex, "Okulärbesiktning före test", $"{defectsDetectable}: {ConvertToText(report.DefectsDetectableBeforeTest)}");
                    AppendRow(table2, ref rowIndex, "Okulärbesiktning efter test", $"{defectsDetectable}: {ConvertToText(report.DefectsDetectableAfterTest)}");
                    AppendRow(table2, ref rowIndex, "Övriga noteringar", report.OtherNotes, report.OtherNotesImages);
                    AppendRow(table2, ref rowIndex, "Testföretag¤företag som utför testet", report.ResponsibleTestCompany);

                    AppendHeaderCell(table2, "Testprotokoll");
                }

                // Called between table2 and lastTable, but header and footer are not part of the
                // section, so this position does not change the table order.
                var headerAndFooter = PrintTemplateHelper.GetHeaderAndFooter(
                    editorContent, t, this.title.Translate(t), licenseService, settings);
                imageList.AddRange(headerAndFooter.Images);

                var lastTable = new List<PrintTableCell>();
                {
                    int rowIndex = 1;

                    AppendRow(lastTable, ref rowIndex, "Ort/Datum", report.PlaceDate);
                    // Passing string.Empty leaves the value cell of this row blank.
                    AppendRow(lastTable, ref rowIndex, "Underskrift", string.Empty);
                    AppendRow(lastTable, ref rowIndex, "Namnförtydligande", report.PersonResponsible);

                    AppendHeaderCell(lastTable, "Ansvarig för test");
                }

                // Adds a caption cell and a value cell at rowIndex, then advances it. When images
                // are printed and any given view yields data, it adds one more row holding a
                // two-column image cell and advances again. Captions are translated; values are
                // printed as given.
                void AppendRow(List<PrintTableCell> target, ref int rowIndex, string left, string right, IEnumerable<IImageView>? imageViews = null)
                {
                    target.Add(new PrintTableCell(0, rowIndex, new PrintParagraph(t.Translate(left)), PrintTableCellType.ColumnCaption));
                    target.Add(new PrintTableCell(1, rowIndex, new PrintParagraph(right)));

                    rowIndex++;

                    if (settings.PrintImages && !imageViews.IsNullOrEmpty())
                    {
                        var imageContent = new List<PrintImage>();
                        // Views whose data cannot be loaded give null and are dropped, so they
                        // produce neither an image nor an imageList entry.
                        foreach (var data in imageViews
                            .Select(x => x.GetImageDataOrNull(this.editorContent.ImmutableDataManager))
                            .Where(x => x != null))
                        {
                            // A fresh GUID in N format (32 hex digits, no hyphens) links the
                            // PrintImage in the table to its PrintImageData in imageList.
                            var image = new PrintImage(Guid.NewGuid().ToString("N"), settings.ImageSize.GetImageWidth(printWidth));
                            imageContent.Add(image);
                            imageList.Add(new PrintImageData(image.ImageId, data!));
                        }

                        // If no view yielded data, no empty image row is added and rowIndex stays
                        // where it is.
                        if (imageContent.Count > 0)
                        {
                            var block = new PrintImageBlock(imageContent);
                            target.Add(new PrintTableCell(0, rowIndex, null, PrintTableCellType.Image, 2, 1, block));
                            rowIndex++;
                        }
                    }
                }

                // Must run after all rows of a table are added: it places the spanning header at
                // row 0, wraps the cell list in a new PrintTable and follows it with a small gap.
                void AppendHeaderCell(List<PrintTableCell> cells, string title)
                {
                    cells.Add(new PrintTableCell(0, 0, new PrintParagraph(t.Translate(title)), PrintTableCellType.Text, 2));

                    singleSection.Append(new PrintTable(colWidths, cells));
                    singleSection.Append(PrintEmptySpace.SmallSpace);
                }

                // True and false become translated yes/no words and null becomes a dash, so an
                // unanswered inspection prints as the prefix, a colon and "-".
                string ConvertToText(bool? value)
                {
                    if (value != null)
                    {
                        return value.Value
                        ? t.Translate("Ja")
                        : t.Translate("Nej");
                    }

                    return "-";
                }

                // Only page setup, image size, image color type and print images are copied from
                // the chosen settings; every other setting comes from
                // FlexiblePrintDocumentSettings.Default. The translated title serves as the
                // document header here and is also given to the header/footer helper.
                return new FlexiblePrintDocumentModel(FlexiblePrintDocumentSettings.Default with
                {
                    PageSetup = settings.PageSetup,
                    ImageSize = settings.ImageSize,
                    ImageColorType = settings.ImageColorType,
                    PrintImages = settings.PrintImages,
                }, headerAndFooter.PageHeader, headerAndFooter.PageFooter,
                    new PrintHeader(this.title.Translate(t)),
                    flexibleBuilder.Build(),
                    imageList).AsSuccess();
            }

            protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
            {
                // Uses the provider's translator, not a settings language, because that language
                // is only known once these settings are returned.
                return PrintTemplateHelper.GetSettings(SETTINGS_KEY, this.userHostVariableService, translator, DefaultPrintSettingsWindow.SettingFlag.All);
            }
        }

        IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(IEditorContent editorContent)
        {
            // The null check comes first, so the flag and visibility checks never run without a
            // report; all three must hold for the printout to be offered.
            if (editorContent.Document.LiftingEquipmentTestReport != null 
                && editorContent.Document.GenerateLiftingEquipmentTestReport
                && LiftingEquipmentTestReportControl.ShowedLiftingEquipmentTestReport(
                    editorContent.Document, SelectedRiskItemTypeHandler.Get(editorContent.Document)))
            {
                // Each call builds a new printout and reads every dependency's Instance at this
                // point.
                return new LiftingEquipmentReportPrintout(editorContent, "Provningsprotokoll för lyftutrustning".ToTranslatable(),
                        SORT_ORDER, pdfFactory.Instance, messageViewer.Instance, printDocumentViewer.Instance, translator.Instance, translatorManager.Instance, dispatcher.Instance, clientStatusService.Instance, userHostVariableService.Instance, licenseService.Instance).ToSingleElementArray();
            }

            // Otherwise no printout is offered for this document.
            return EmptyList<IPrintout>.Value;
        }
    }
}
