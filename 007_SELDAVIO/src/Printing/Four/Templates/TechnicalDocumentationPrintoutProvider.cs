/*
 * Builds a printable technical documentation summary for the document held in an editor, as a
 * flexible print model with a page header and footer, groups of tables and images. The provider
 * offers exactly one printout per editor content, built from the instances of its injected
 * dependencies. The printout first gets its settings under a fixed key, then GetDocumentData picks
 * a translator and calls static group builders in a fixed order. Each builder turns part of the
 * document into a level-1 group of tables or images. Image bytes from the layout images and from
 * the header and footer are gathered in one shared list that travels with the model.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Printing.DevExpressPdf.Templates;
using Seldavio.Printing.Four.Settings;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Meta.Attributes;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.ReadModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
using IPdfFactory = Seldavio.Services.Printing.IPdfFactory;

namespace Seldavio.Printing.Four.Templates;




[AutoRegister]
public sealed partial class TechnicalDocumentationPrintoutProvider : IPrintoutProvider
{

    /// <summary>
    /// Each dependency is held wrapped, and its Instance is read only when GetAvailablePrintouts
    /// builds a printout, not in the constructor.
    /// </summary>
    private readonly IC<IPdfFactory> pdfFactory;

    private readonly IC<IMessageViewer> messageViewer;

    private readonly IC<IUITranslator> translator;

    private readonly IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer;

    private readonly IC<IDispatcher> dispatcher;

    private readonly IC<IClientStatusService> clientStatusService;

    private readonly IC<IPropertyMetadataResolverManager> metaResolverManager;

    private readonly IC<IUserHostVariableService> userHostVariableService;

    private readonly IC<ITranslatorManager> translatorManager;

    private readonly IC<ILicenseService> licenseService;

    private const Int32 SORT_ORDER = 100;

    public TechnicalDocumentationPrintoutProvider(IC<IPdfFactory> pdfFactory, IC<IMessageViewer> messageViewer, IC<IUITranslator> translator, IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer, IC<IDispatcher> dispatcher, IC<IClientStatusService> clientStatusService, IC<IPropertyMetadataResolverManager> metaResolverManager, IC<IUserHostVariableService> userHostVariableService, IC<ITranslatorManager> translatorManager, IC<ILicenseService> licenseService)
    {
        this.pdfFactory = pdfFactory;

        this.messageViewer = messageViewer;

        this.translator = translator;

        this.wpfBinaryPrintDocumentViewer = wpfBinaryPrintDocumentViewer;

        this.dispatcher = dispatcher;

        this.clientStatusService = clientStatusService;

        this.metaResolverManager = metaResolverManager;

        this.userHostVariableService = userHostVariableService;

        this.translatorManager = translatorManager;

        this.licenseService = licenseService;
    }

    /// <summary>
    /// Every call creates a new printout bound to the given editor content and returns it as a
    /// one-element list, so this provider always offers exactly one printout.
    /// </summary>
    IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(SeldavioDocument.IEditorContent editorContent) => new TechnicalDocumentationPrintout(editorContent, this.translator.Instance, this.translatorManager.Instance, this.pdfFactory.Instance, this.messageViewer.Instance, this.wpfBinaryPrintDocumentViewer.Instance, this.dispatcher.Instance, this.clientStatusService.Instance, this.metaResolverManager.Instance, this.userHostVariableService.Instance, this.licenseService.Instance).ToSingleElementArray();

    private sealed partial class TechnicalDocumentationPrintout : PrintoutBase<FlexiblePrintDocumentModel, FlexiblePrintDocumentSettings>
    {
        /// <summary>
        /// Pairs a label, which is translated when printed, with content printed exactly as stored
        /// on the document.
        /// </summary>
        private sealed record OverviewPair(TString Label, String Content);

        /// <summary>
        /// The string decoded from these UTF-8 bytes is the mark placed in table cells whose
        /// boolean flag is true; cells whose flag is false get an empty string.
        /// </summary>
        private static readonly String CHECKMARK = Encoding.UTF8.GetString([0xE2, 0x9C, 0x94]);

        /// <summary>
        /// The editor content whose document, layout images and immutable data manager feed every
        /// part of the printout.
        /// </summary>
        private SeldavioDocument.IEditorContent editorContent;

        private IUITranslator uiTranslator;

        private ITranslatorManager translatorManager;

        private IPropertyMetadataResolverManager metaResolverManager;

        private IUserHostVariableService userHostVariableService;

        private ILicenseService licenseService;

        /// <summary>
        /// The key under which the printout's settings are read through
        /// PrintTemplateHelper.GetSettings.
        /// </summary>
        private const String SETTINGS_KEY = "technicalDocumentationPrintoutSettings";

        /// <summary>
        /// Lists the overview rows in print order: three machine fields, the combined life phases,
        /// then the document metadata fields. Rows are present even when their content is empty.
        /// </summary>
        private static IReadOnlyList<OverviewPair> GetOverviewTable(SeldavioDocument.ISeldavioDocument document, ITranslator translator)
        {
            List<OverviewPair> result = [
                new("Maskintyp¤".ToTranslatable(), document.MachineType),
                new("Maskinnr¤".ToTranslatable(), document.MachineNo),
                new("Maskinens begränsningar¤".ToTranslatable(), document.Delimitations),
            ];

            // Each phase flag that is true adds its untranslated key in a fixed order, so the
            // printed order never depends on the order the flags were set.
            List<String> phases = [];
            if (document.PhaseManufacturing) phases.Add("Tillverkning¤");
            if (document.PhaseTransportAssemblyInstallation) phases.Add("Transport/montering/installation¤");
            if (document.PhaseCommissioning) phases.Add("Idrifttagning¤");
            if (document.PhaseSettingProgrammingTesting) phases.Add("Inställning/programmering/provning¤");
            if (document.PhaseUseAndOperation) phases.Add("Användning/samtliga driftsätt¤");
            if (document.PhaseCleaning) phases.Add("Rengöring¤");
            if (document.PhaseFaultFinding) phases.Add("Felsökning¤");
            if (document.PhaseMaintenance) phases.Add("Underhåll¤");
            if (document.PhaseDecommissioning) phases.Add("Urdrifttagning/skrotning¤");

            // The phase keys are translated and joined with ", "; for example, manufacturing and
            // cleaning set gives two translated names separated by one comma, and no flags set
            // gives an empty string.
            result.Add(new OverviewPair("Livsfaser att beakta vid riskbedömning¤".ToTranslatable(), String.Join(", ", phases.Select(x => translator.Translate(x)))));

            result.Add(new OverviewPair("Dok. id.¤".ToTranslatable(), document.DocumentId));
            result.Add(new OverviewPair("Utfärdare¤".ToTranslatable(), document.Issuer));
            result.Add(new OverviewPair("Deltagare¤".ToTranslatable(), document.Participants));
            result.Add(new OverviewPair("Datum¤".ToTranslatable(), document.Date));
            result.Add(new OverviewPair("Revisionsnr¤".ToTranslatable(), document.Revision));
            result.Add(new OverviewPair("Historik¤".ToTranslatable(), document.History));
            result.Add(new OverviewPair("Övriga upplysningar¤".ToTranslatable(), document.OtherInformation));

            return result;
        }

        /// <summary>
        /// Turns the overview rows into a two-column borderless-cell table inside one untitled
        /// level-2 group, under a translated heading.
        /// </summary>
        private static PrintGroupLevel1 GetOverviewGroup(ITranslator translator, SeldavioDocument.ISeldavioDocument doc)
        {
            var cells = new List<PrintTableCell>();

            // WithIndex supplies the row number, so label and content of the same pair land in row
            // Index, columns 0 and 1.
            foreach (var item in GetOverviewTable(doc, translator).WithIndex())
            {
                cells.Add(new PrintTableCell(0, item.Index, new PrintParagraph(item.Item.Label.Translate(translator)), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
                cells.Add(new PrintTableCell(1, item.Index, new PrintParagraph(item.Item.Content), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
            }   

            // Column widths 10 and 30 give the content column three times the label column's
            // width.
            var table = new PrintTable([new PrintColumn(10), new PrintColumn(30)], cells, PrintBorderSide.All);

            // The page break after the table makes the following group start on a new page.
            return new PrintGroupLevel1(new PrintHeader(translator.Translate("Översikt¤")), [PrintGroupLevel2.GetGroup(PrintHeader.Empty,
                [
                    new PrintBlockContent(PrintContentType.Table, null, table, null, null),
                    new PrintBlockContent(PrintContentType.PageBreak, null, null, null, null)
                ])]);
        }


        /// <summary>
        /// Asks for all setting flags, so the settings window can offer every option, including the
        /// language used below.
        /// </summary>
        protected override IDeferred<ITryResult<FlexiblePrintDocumentSettings>> GetSettings()
            => PrintTemplateHelper.GetSettings(SETTINGS_KEY, userHostVariableService, uiTranslator, DefaultPrintSettingsWindow.SettingFlag.All);

        /// <summary>
        /// When the settings carry a language, texts come from that language's translator;
        /// otherwise the current UI translator is used, so the printout can differ from the screen
        /// language.
        /// </summary>
        protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(FlexiblePrintDocumentSettings settings)
        {
            // Texts
            ITranslator translator = settings.Language.HasValue ? translatorManager.GetTranslator(settings.Language.Value) : uiTranslator;
            SeldavioDocument.ISeldavioDocument doc = editorContent.Document;
            String title = translator.Translate("Sammanställning av teknisk dokumentation¤");

            // Images
            List<PrintImageData> images = [];

            // Groups are printed in list order: overview, optional layout images, documentation,
            // optional part requirements, optional signatures, verification and manufacturer.
            List<PrintGroupLevel1> printGroupLevel1 =
            [
                GetOverviewGroup(translator, doc),
            ];

            // The layout group is only added when the document has layout images, so an empty list
            // produces no heading and no extra page break.
            if (!doc.LayoutImages.IsNullOrEmpty())
            {
                // This call fills the shared images list as a side effect; the keys it writes
                // there must match the image references inside the returned group.
                printGroupLevel1.Add(GetLayoutImagesGroup(editorContent, translator, settings, images));
            }

            printGroupLevel1.Add(GetDocumentAndConstructionGroup(translator, metaResolverManager, doc));
            // Part requirements and signatures follow the same rule: a section with no rows is
            // omitted instead of printed as an empty table.
            if (!doc.PartRequirements.IsNullOrEmpty())
            {
                printGroupLevel1.Add(GetPartRequirementsGroup(translator, metaResolverManager, doc));
            }

            if (!doc.Signatures.IsNullOrEmpty())
            {
                printGroupLevel1.Add(GetSignatureGroup(translator, metaResolverManager, doc));
            }

            printGroupLevel1.Add(GetVerificationGroup(translator, doc));
            printGroupLevel1.Add(GetManufactureGroup(translator, doc));

            // Header and footer are built after all groups, and their images are appended to the
            // same list so the model carries every image the layout refers to.
            PrintTemplateHelper.HeaderAndFooter pr = PrintTemplateHelper.GetHeaderAndFooter(editorContent, translator, title, licenseService, settings);
            images.AddRange(pr.Images);

            return new FlexiblePrintDocumentModel(settings, pr.PageHeader, pr.PageFooter, new PrintHeader(title), printGroupLevel1, images).AsSuccess();
        }
       
        /// <summary>
        /// Builds a single-column table where each caption row is followed by its value row, giving
        /// eight rows for the four fields.
        /// </summary>
        private static PrintGroupLevel1 GetVerificationGroup(ITranslator translator, SeldavioDocument.ISeldavioDocument document)
        {
            var cols = new PrintColumn[] { new(100) };
            var cells = new List<PrintTableCell>();

            void appendHeader(String text)
            {
                // With one cell per row, cells.Count equals the next free row, so captions and
                // values stack as rows 0, 1, 2 and onward.
                cells.Add(new PrintTableCell(0, cells.Count, new PrintParagraph(translator.Translate(text)), PrintTableCellType.ColumnCaption, 1, 1, null, null, PrintBorderSide.None));
            }

            void appendValue(String text)
            {
                // Null, empty or whitespace-only values print as "-" so a blank field still shows
                // a visible row.
                cells.Add(new PrintTableCell(0, cells.Count, new PrintParagraph(String.IsNullOrWhiteSpace(text) ? "-" : text), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
            }

            appendHeader("Verifierade direktiv¤");
            appendValue(document.VerifiedDirectives);
            appendHeader("I förekommande fall, anmält organ (EG-typkontroll eller fullständig kvalitetssäkring)¤");
            appendValue(document.Declaration2ACertifyingBody);
            appendHeader("Verifierade harmoniserade standarder¤");
            appendValue(document.VerifiedHarmonizedStandards);
            appendHeader("Verifierade icke-harmoniserade standarder och specifikationer¤");
            appendValue(document.VerifiedNonharmonizedStandardsAndSpecifications);

            return GetTableSectionLevel1(new PrintHeader(translator.Translate("Verifiering¤")), new PrintTable(cols, cells, PrintBorderSide.None));
        }

        /// <summary>
        /// Builds a two-column table of manufacturer, representative and technical documentation
        /// contact; section captions take their own rows and each field is a caption and value
        /// pair.
        /// </summary>
        private static PrintGroupLevel1 GetManufactureGroup(ITranslator translator, SeldavioDocument.ISeldavioDocument document)
        {
            var cols = new PrintColumn[] { new(4), new(10) };
            var cells = new List<PrintTableCell>();

            // rowIndex is shared by both local functions; tracing the calls gives header row 0,
            // values 1 and 2, header 3, values 4 to 7, header 8 and values 9 and 10.
            Int32 rowIndex = 0;

            void appendHeader(String text)
            {
                // A section caption is built with 2 in the argument where value cells pass 1, and
                // it advances rowIndex by one.
                cells.Add(new PrintTableCell(0, rowIndex++, new PrintParagraph(translator.Translate(text)), PrintTableCellType.ColumnCaption, 2, 1, null, null, PrintBorderSide.None));
            }

            void appendValueRow(String caption, String text)
            {
                // The row is captured before incrementing so the caption and the value share the
                // same row number.
                var currentRow = rowIndex++;
                cells.Add(new PrintTableCell(0, currentRow, new PrintParagraph(translator.Translate(caption)), PrintTableCellType.RowCaption, 1, 1, null, null, PrintBorderSide.None));
                // Null text becomes an empty paragraph instead of being passed on as null.
                cells.Add(new PrintTableCell(1, currentRow, new PrintParagraph(text ?? String.Empty), PrintTableCellType.Text, 1, 1, null, null, PrintBorderSide.None));
            }

            appendHeader("Tillverkare¤");
            appendValueRow("Företag¤", document.ManufacturerCompany);
            appendValueRow("Adress¤", document.ManufacturerAddress);
            appendHeader("Representant¤");
            appendValueRow("Företag¤", document.RepresentativeCompany);
            appendValueRow("Adress¤", document.RepresentativeAddress);
            appendValueRow("Namn¤", document.ManufacturerName);
            appendValueRow("Befattning¤", document.ManufacturerTitle);
            appendHeader("Behörig att sammanställa teknisk dokumentation¤" + "vid teknisk dokumentation");
            appendValueRow("Namn¤", document.TechdocResponsibleName);
            appendValueRow("Adress¤", document.TechdocResponsibleAddress);

            return GetTableSectionLevel1(new PrintHeader(translator.Translate("Tillverkare (och i förekommande fall dennes befullmäktigade representant). Ansvarig för försäkran.¤")), new PrintTable(cols, cells, PrintBorderSide.None));
        }

        /// <summary>
        /// Turns any property value into its string form, with null printed as an empty string.
        /// </summary>
        private static String ObjectToString(Object? val) => val?.ToString() ?? String.Empty;

        private static PrintGroupLevel1 GetSignatureGroup(ITranslator translator, IPropertyMetadataResolverManager metaResolverManager, SeldavioDocument.ISeldavioDocument doc)
        {

            // Uses the signature list's BlockLetter and Signature properties as two bordered
            // columns of relative widths 2 and 10; the header texts come through the metadata
            // resolver and translator.
            var res = PrintTableHelper.GetTable(doc.Signatures, [
                   new PrintTableHelper.PropertyColumn(2, nameof(SeldavioDocument.ISignatureInfo.BlockLetter), ObjectToString),
                   new PrintTableHelper.PropertyColumn(10, nameof(SeldavioDocument.ISignatureInfo.Signature), ObjectToString),
                ], PrintBorderSide.All, metaResolverManager, translator);

            return GetTableSectionLevel1(new PrintHeader(translator.Translate("Signaturförtydligande¤")), res);
        }

        /// <summary>
        /// Wraps a single table under a heading as a level-1 group, without a page break after it.
        /// </summary>
        private static PrintGroupLevel1 GetTableSectionLevel1(PrintHeader header, PrintTable table) => PrintGroupLevel1.GetGroup(header, [new PrintBlockContent(PrintContentType.Table, null, table, null, null)]);

        private static PrintGroupLevel1 GetPartRequirementsGroup(ITranslator translator, IPropertyMetadataResolverManager metaResolverManager, SeldavioDocument.ISeldavioDocument doc)
        {
            static String toString(Object? val) => val?.ToString() ?? String.Empty;

            var reqs = doc.PartRequirements;

            // Widths are relative; the two subsupplier columns are the widest at 10, and Part gets
            // 8.
            PrintTableHelper.PropertyColumn[] cols =
            [
                new(8, nameof(SeldavioDocument.IPartRequirement.Part), toString),
                new(4, nameof(SeldavioDocument.IPartRequirement.YearOfManufacture), toString),
                new(4, nameof(SeldavioDocument.IPartRequirement.Id), toString),
                new(10, nameof(SeldavioDocument.IPartRequirement.Subsupplier), toString),
                new(10, nameof(SeldavioDocument.IPartRequirement.SubsupplierRequirements), toString),
                new(4, nameof(SeldavioDocument.IPartRequirement.Approved), static x => x is true ? CHECKMARK : String.Empty),
            ];

            var res = PrintTableHelper.GetTable(reqs, cols, PrintBorderSide.All, metaResolverManager, translator);

            return GetTableSectionLevel1(new PrintHeader(translator.Translate("Krav på ingående delmaskiner/apparater¤")), res);
        }

        /// <summary>
        /// Makes one level-2 table per metadata group of the document reference's printable
        /// properties, each row showing one referenced document's enclosure, designation,
        /// responsible person and customer flag.
        /// </summary>
        private static PrintGroupLevel1 GetDocumentAndConstructionGroup(ITranslator translator, IPropertyMetadataResolverManager metaResolverManager, SeldavioDocument.ISeldavioDocument doc)
        {
            var subs = new List<PrintGroupLevel2>();

            var docreftype = typeof(SeldavioDocument.IDocumentReference);
            // Properties are keyed by name so metadata found later can be mapped back to its
            // property; duplicate names would make ToDictionary throw.
            var docRefProperties = PrintPropertyAttributeHelper.GetPrintProperties(docreftype).ToDictionary(x => x.Property.Name, x => x);
            // Properties without metadata or without group metadata are dropped, the rest are
            // grouped with PropertyGroupMetaComparer and the groups printed in ascending
            // SortOrder.
            var metaPropGroups = docRefProperties.Values.Select(x => metaResolverManager.ResolveMeta(docreftype, x.Property.Name).GetValueOrDefault()).Where(x => x is not null && !x.GroupMeta.IsNullOrEmpty()).GroupBy(x => x.GroupMeta, PropertyGroupMetaComparer.Instance).OrderBy(x => x.Key.SortOrder);

            // The same five column widths are used for every group's table so all tables line up.
            PrintColumn[] cols = [
                new(10),
                new(17),
                new(17),
                new(7),
                new(6),
            ];

            foreach (var group in metaPropGroups)
            {
                // Row 0 holds the column captions; column 0 stays empty above the row captions.
                List<PrintTableCell> cells =
                [
                    new(0, 0, PrintParagraph.Empty, PrintTableCellType.ColumnCaption),
                    new(1, 0, new(translator.Translate("Bilaga/arkivplats/kommentar¤")), PrintTableCellType.ColumnCaption),
                    new(2, 0, new(translator.Translate("Beteckning/nr¤")), PrintTableCellType.ColumnCaption),
                    new(3, 0, new(translator.Translate("Ansvarig¤") + " /" + Environment.NewLine + translator.Translate("Signatur¤")), PrintTableCellType.ColumnCaption),
                    new(4, 0, new(translator.Translate("Till kund¤")), PrintTableCellType.ColumnCaption),
                ];

                // Data rows start at 1, just below the caption row.
                var cellIndex = 1;
                foreach (var info in group)
                {
                    cells.Add(new(0, cellIndex, new(info.Name.Translate(translator)), PrintTableCellType.RowCaption));

                    // The dictionary indexer throws if a metadata entry names a property that was
                    // not among the printable properties.
                    var property = docRefProperties[info.PropertyName];
                    // The property value is read by reflection from the document reference; a
                    // value that is null or not an IDocumentInfo leaves the row with its caption
                    // only.
                    var propVal = property.Property.GetValue(doc.DocumentReference) as SeldavioDocument.IDocumentInfo;
                    if (propVal != null)
                    {
                        String[] rows = [propVal.PersonInCharge, propVal.Signature];
                        // Blank parts are trimmed away before joining; for example, person "A"
                        // with no signature gives "A", and both filled gives "A /" and "B" on two
                        // lines.
                        var combined = String.Join(" /" + Environment.NewLine, rows.Select(x => x?.Trim()).Where(x => !String.IsNullOrEmpty(x)));
                        cells.Add(new(1, cellIndex, new(propVal.EnclosureOrFilingPlace ?? String.Empty)));
                        cells.Add(new(2, cellIndex, new(propVal.Designation ?? String.Empty)));
                        cells.Add(new(3, cellIndex, new(combined)));
                        // The customer column gets a cell only when the flag is set, so unflagged
                        // rows leave that cell out.
                        if (propVal.ToCustomer) cells.Add(new(4, cellIndex, new(CHECKMARK)));
                    }

                    // The index advances for every property, even those without a value, so each
                    // property keeps its own row.
                    cellIndex++;
                }

                var table = new PrintTable(cols, cells, PrintBorderSide.All);

                subs.Add(PrintGroupLevel2.GetGroup(new PrintHeader(group.Key.GroupName.Translate(translator)), new PrintBlockContent(PrintContentType.Table, null, table, null, null)));
            }

            return new PrintGroupLevel1(new PrintHeader(translator.Translate("Dokumentation/konstruktionsunderlag¤")), subs);
        }

        /// <summary>
        /// Adds every layout image that has data as a same-width image under one heading and
        /// registers its bytes in the shared images list.
        /// </summary>
        private static PrintGroupLevel1 GetLayoutImagesGroup(SeldavioDocument.IEditorContent editorContent, ITranslator translator, FlexiblePrintDocumentSettings settings, List<PrintImageData> images)
        {
            List<PrintImage> imageRefs = [];

            // The width is computed once from the chosen image size and the page's printable
            // width, so every layout image prints at the same width.
            var width = settings.ImageSize.GetImageWidth((float)settings.PageSetup.GetPrintWidth());
            foreach (var item in editorContent.Document.LayoutImages)
            {
                // Images whose data cannot be fetched are skipped without leaving a placeholder.
                var imgdata = item.GetImageDataOrNull(editorContent.ImmutableDataManager);
                if (imgdata != null)
                {
                    // A fresh GUID in "n" format, 32 hex digits without hyphens, is the key that
                    // links the image reference in the group to its bytes in the shared list.
                    var key = Guid.NewGuid().ToString("n");
                    imageRefs.Add(new PrintImage(key, width));
                    images.Add(new PrintImageData(key, imgdata));
                }
            }

            // The layout images are followed by a page break, so the documentation group starts on
            // a new page.
            return PrintGroupLevel1.GetGroup(new PrintHeader(translator.Translate("Layout-bilder¤")), [
                new PrintBlockContent(PrintContentType.ImageContainer, null, null, new PrintImageBlock(imageRefs), null),
                new PrintBlockContent(PrintContentType.PageBreak, null, null, null, null),
            ]);
        }
    }
}
