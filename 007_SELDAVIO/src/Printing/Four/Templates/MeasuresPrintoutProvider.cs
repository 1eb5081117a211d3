/*
 * Turns the measures recorded in an editor document into a printable plan. The provider offers one
 * printout when the document service reports at least one measure-plan risk source. That printout
 * reads saved settings, shows a modal dialog and stores the accepted settings again. It then walks
 * the risk sources that pass the measures filter service and calls AppendRiskSource for each one.
 * AppendRiskSource lays a risk source and its measures out as one six-column table. Image binaries
 * from every table, plus header and footer images, are gathered in one shared list that goes into
 * the final document model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using Seldavio.Measures.Editor;
using Seldavio.Licenses;
using Seldavio.Printing.Four.Settings;
using ILogger = Seldavio.Toolbox.Logging.ILogger;
using Logger = Seldavio.Toolbox.Logging.Logger;

namespace Seldavio.Printing.Four.Templates;

[AutoRegister]
public sealed partial class MeasuresPrintoutProvider : IPrintoutProvider
{
    /// <summary>
    /// Used only by GetDocumentData, which logs any exception raised while building the document.
    /// </summary>
    private static readonly ILogger logger = Logger.GetLogger<MeasuresPrintoutProvider>();
    /// <summary>
    /// Each dependency is unwrapped through Instance only in GetAvailablePrintouts, where the
    /// values are handed to a new MeasurePrintout.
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
    private readonly IC<Seldavio.Document.Model.SeldavioDocument.IDocumentService> documentService;
    private readonly IC<ILicenseService> licenseService;
    private readonly IC<IMeasuresFilterService> measureFilterService;

    private const int SORT_ORDER = 300;

    public MeasuresPrintoutProvider(
        IC<IPdfFactory> pdfFactory,
        IC<IMessageViewer> messageViewer,
        IC<IUITranslator> translator,
        IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer,
        IC<IDispatcher> dispatcher,
        IC<IClientStatusService> clientStatusService,
        IC<IPropertyMetadataResolverManager> metaResolverManager,
        IC<IUserHostVariableService> userHostVariableService,
        IC<ITranslatorManager> translatorManager,
        IC<Seldavio.Document.Model.SeldavioDocument.IDocumentService> documentService,
        IC<ILicenseService> licenseService,
        IC<IMeasuresFilterService> measureFilterService
        )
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
        this.documentService = documentService;
        this.licenseService = licenseService;
        this.measureFilterService = measureFilterService;
    }

    /// <summary>
    /// Expression-bodied, so every read fetches the colour from the visual theme active at that
    /// moment. Column-caption cells use this colour.
    /// </summary>
    private static PrintColor TABLE_COL_HEADER => WpfStylist.VisualTheme.ColorPalette
        .GetColor(ColorPaletteEnum.GRAY_SCALE_217)
        .ToPrintColor();

    /// <summary>
    /// Background for row-caption cells. Like TABLE_COL_HEADER, it is read from the current theme
    /// on each access.
    /// </summary>
    private static PrintColor TABLE_ROW_HEADER => WpfStylist.VisualTheme.ColorPalette
        .GetColor(ColorPaletteEnum.GRAY_SCALE_242)
        .ToPrintColor();

    /// <summary>
    /// Returns either one printout or an empty list. The check only asks whether any measure-plan
    /// risk source exists. The hazard and measure filters are applied later in GetDocumentData, so
    /// the printout can still produce no tables.
    /// </summary>
    IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(IEditorContent editorContent)
        => documentService.Instance.GetMeasurePlanRiskSources(editorContent).Any()
            ? new MeasurePrintout(editorContent, translator.Instance, translatorManager.Instance, pdfFactory.Instance, messageViewer.Instance, wpfBinaryPrintDocumentViewer.Instance, dispatcher.Instance, clientStatusService.Instance, metaResolverManager.Instance, userHostVariableService.Instance, documentService.Instance, licenseService.Instance, measureFilterService.Instance).ToSingleElementArray()
            : EmptyList<IPrintout>.Value;

    /// <summary>
    /// Renders every risk source of the item at Overview detail, each in its own subsection under a
    /// translated caption at level 5. Overview leaves out the decided status, responsible and date
    /// rows, notes and measure images.
    /// </summary>
    public static void AppendRiskSources(
        ITranslator translator,
        Seldavio.Document.Model.SeldavioDocument.IRiskItem riskItem,
        IPrintDocumentBuilderSection sectionTarget,
        IImmutableDataManager immutableDataManager,
        List<PrintImageData> images,
        FlexiblePrintDocumentSettings settings,
        IPropertyMetadataResolverManager propertyMetadataResolver,
        bool useOriginalMeasureText,
        IMeasuresFilterService measuresFilterService,
        bool includeOriginalMeasure)
    {
        // Contains every MeasureType value, so the type check inside AppendRiskSource lets
        // everything through and only the measures filter service removes measures.
        var includedTypes = EnumUtil
            .GetValues<MeasureType>()
            .ToHashSet();

        foreach (var riskSource in riskItem.RiskSources)
        {
            AppendRiskSource(
                sectionTarget.GetSection(new PrintHeader(translator.Translate("Riskkälla¤"), PrintTextHorizontalAlignment.Left, 5)),
                translator,
                riskSource,
                immutableDataManager,
                images,
                settings,
                propertyMetadataResolver,
                DetailLevel.Overview,
                includedTypes,
                useOriginalMeasureText,
                measuresFilterService,
                includeOriginalMeasure);
        }
    }

    /// <summary>
    /// Collects positioned cells (column, row, spans) in riskTableCells while rowIndex moves down
    /// one row at a time, then appends one PrintTable. Column 5 holds the before-assessment at the
    /// top and the after-assessment below the first measure caption. The captions and cells of
    /// every measure after the first must therefore stay within columns 0 to 4.
    /// </summary>
    public static void AppendRiskSource(
        IPrintDocumentBuilderSection riskTarget,
        ITranslator translator,
        IRiskSource riskSource,
        IImmutableDataManager immutableDataManager,
        List<PrintImageData> images,
        FlexiblePrintDocumentSettings settings,
        IPropertyMetadataResolverManager propertyMetadataResolver,
        DetailLevel detailLevel,
        ISet<MeasureType> includedTypes,
        bool useOriginalMeasureText,
        IMeasuresFilterService measuresFilterService,
        bool includeOriginalMeasure
        )
    {
        // Six relative widths that sum to 96. Columns 0 to 2 are wider, and the last three take 12
        // each.
        var fiveColumnWidths = new PrintColumn[]
        {
            new(20),
            new(20),
            new(20),
            new(12),
            new(12),
            new(12),
        };

        // Returns the same array that the table uses, so image widths computed in GetPrintImages
        // match the columns the images are placed in.
        PrintColumn[] GetColumnWidths() => fiveColumnWidths;

        var riskTableCells = new List<PrintTableCell>();

        // Bold maps to ParagraphOptions.Bold, otherwise no options are set. By default a cell
        // spans one column and one row and is a plain text cell.
        void addCell(string text, int col, int row, bool bold = false, int colspan = 1, PrintColor? backcolor = null, int rowspan = 1, PrintTableCellType cellType = PrintTableCellType.Text)
        {
            riskTableCells.Add(
                new PrintTableCell(
                    col,
                    row,
                    paragraph: new PrintParagraph(text, options: bold ? ParagraphOptions.Bold : 0),
                    cellType: cellType,
                    columnSpan: colspan,
                    rowSpan: rowspan,
                    color: backcolor
                    )
                );
        }

        // The caption comes from the property metadata of type T and is translated with the
        // translator passed in, which may be a document-language translator rather than the UI
        // one.
        void addPropertyNameCell<T>(string propertyName, int col, int row, bool bold, PrintTableCellType cellType, int colspan = 1, PrintColor? backcolor = null, int rowspan = 1)
            => addCell(propertyMetadataResolver.GetNameOrDefault<T>(propertyName).Translate(translator), col, row, bold, colspan, backcolor, rowspan, cellType);

        void addTranslatedCell(string untranslated, int col, int row, bool bold, PrintTableCellType cellType, int colspan = 1, PrintColor? backcolor = null, int rowspan = 1)
            => addCell(translator.Translate(untranslated), col, row, bold, colspan, backcolor, rowspan, cellType);




        // Risk Source section
        int rowIndex = 0;
        // The first row is one caption across all six columns.
        addTranslatedCell("Risk¤", 0, rowIndex, false, PrintTableCellType.ColumnCaption, 6, TABLE_COL_HEADER);
        rowIndex++;
        // Header row for the risk source. Consequence spans columns 3 and 4 so that
        // BeforeAssessment lands in column 5.
        addPropertyNameCell<IRiskSource>("Zone", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
        addPropertyNameCell<IRiskSource>("Source", 1, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
        addPropertyNameCell<IRiskSource>("Cause", 2, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
        addPropertyNameCell<IRiskSource>("Consequence", 3, rowIndex, true, PrintTableCellType.RowCaption, 2, TABLE_ROW_HEADER);
        addPropertyNameCell<IRiskSource>("BeforeAssessment", 5, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);

        rowIndex++;
        // The value row mirrors the header layout, cell for cell.
        addCell(riskSource.Zone, 0, rowIndex, false);
        addCell(riskSource.Source, 1, rowIndex, false);
        addCell(riskSource.Cause, 2, rowIndex, false);
        addCell(riskSource.Consequence, 3, rowIndex, false, 2);
        addCell(getAssessmentText(riskSource.BeforeAssessment, translator), 5, rowIndex, false);


        // Risk Source images
        var imagesForRiskSource = GetPrintImages(immutableDataManager, images, settings, GetColumnWidths(), riskSource.Images, column: 1, colspan: 5);
        // The image row is added only when images are enabled and at least one image has data.
        if (settings.PrintImages && imagesForRiskSource.Count > 0)
        {
            rowIndex++;
            addTranslatedCell("Bilder¤", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);

            if (imagesForRiskSource.Count > 0)
                riskTableCells.Add(new(1, rowIndex, cellType: PrintTableCellType.Image, columnSpan: 5, contentBlock: new PrintImageBlock(imagesForRiskSource)));
            else
                addCell(string.Empty, 1, rowIndex, false, 5);
        }

        // Records the last row before the measures. The after-assessment cells are positioned
        // relative to this row.
        int firstMeasureRow = rowIndex;
        // Measures
        var measures = riskSource.Measures.Where(x => includedTypes.Contains(x.Type) && measuresFilterService.MatchesMeasure(x)).ToList();

        // When any non-comment filter is active, comment measures are appended after the matching
        // measures, but only if showing comments is effectively on.
        if (!measuresFilterService.AreAllNonCommentFiltersInActive())
        {
            // Comments count as shown either through the show-comments filter or when the
            // measure-type filter selects Comment.
            bool showCommentsEffectivelyActive = measuresFilterService.ShowCommentsFilter.IsActive ||
                                                 (measuresFilterService.MeasureType.IsActive && measuresFilterService.MeasureType.Type == MeasureType.Comment);

            var comments = riskSource.Measures
                .Where(m => showCommentsEffectivelyActive && m.Type == MeasureType.Comment);
            measures.AddRange(comments);
        }

        // Only the first measure caption spans all six columns. From firstMeasureRow+2 downward,
        // column 5 is occupied by the after-assessment cells, so later captions span five.
        bool isFirst = true;
        foreach (var measure in measures)
        {
            rowIndex++;
            // Each measure starts with its own caption row.
            addTranslatedCell("Åtgärdsförslag¤", 0, rowIndex, false, PrintTableCellType.ColumnCaption, colspan: isFirst ? 6 : 5, backcolor: TABLE_COL_HEADER);
            isFirst = false;

            rowIndex++;
            addPropertyNameCell<IMeasure>("Type", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);

            // At MeasureDetails the type spans columns 1 and 2 and the decided status spans
            // columns 3 and 4. The not-decided text is bold. At Overview the type spans columns 1
            // to 4.
            if (detailLevel == DetailLevel.MeasureDetails)
            {
                addCell(measure.Type.GetName().Translate(translator), 1, rowIndex, false, 2);

                if (measure.IsDecided)
                    addCell(translator.Translate("Beslutad¤"), 3, rowIndex, false, 2);
                else
                    addCell(translator.Translate("Ej beslutad¤"), 3, rowIndex, bold: true, 2);
            }
            else
            {
                addCell(measure.Type.GetName().Translate(translator), 1, rowIndex, false, 4);
            }

            // When there is no edited text, or it equals the original, only one measure row is
            // printed, and it shows OriginalMeasure. Otherwise the original row is optional and is
            // followed by the edited text.
            if (string.IsNullOrEmpty(measure.MeasureText) || string.Equals(measure.MeasureText, measure.OriginalMeasure)) // hide original measure if not needed
            {
                rowIndex++;
                addTranslatedCell("Åtgärd¤rubrik för föreslagen eller beslutad åtgärd", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
                addCell(measure.OriginalMeasure, 1, rowIndex, false, 4);
            }
            else
            {
                if (includeOriginalMeasure)
                {
                    rowIndex++;
                    addTranslatedCell("Ursprunglig formulering¤", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
                    addCell(measure.OriginalMeasure, 1, rowIndex, false, 4);
                }

                rowIndex++;
                addTranslatedCell("Åtgärd¤rubrik för föreslagen eller beslutad åtgärd", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
                addCell(measure.MeasureText, 1, rowIndex, false, 4);
            }

            // The rows below appear only at MeasureDetails.
            if (detailLevel == DetailLevel.MeasureDetails)
            {
                // When the measure is not decided, this row is used directly for Notes. When it is
                // decided, this row holds the field captions, the next row holds their values, and
                // Notes moves down one more row.
                rowIndex++;

                if (measure.IsDecided)
                {
                    // Spans two rows so that this caption sits beside both the caption row and the
                    // value row of the responsible fields.
                    addTranslatedCell("Ansvarig¤", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER, rowspan: 2);

                    addPropertyNameCell<IMeasure>("Responsible", 1, rowIndex, true, PrintTableCellType.RowCaption);
                    addPropertyNameCell<IMeasure>("DecidedDate", 2, rowIndex, true, PrintTableCellType.RowCaption);
                    addPropertyNameCell<IMeasure>("Signature", 3, rowIndex, true, PrintTableCellType.RowCaption);
                    addPropertyNameCell<IMeasure>("InspectionDate", 4, rowIndex, true, PrintTableCellType.RowCaption);

                    rowIndex++;
                    // Null or whitespace values are replaced by a single space before being placed
                    // in the cell.
                    addCell(string.IsNullOrWhiteSpace(measure.Responsible) ? " " : measure.Responsible, 1, rowIndex, false);
                    addCell(string.IsNullOrWhiteSpace(measure.DecidedDate) ? " " : measure.DecidedDate, 2, rowIndex, false);
                    addCell(string.IsNullOrWhiteSpace(measure.Signature) ? " " : measure.Signature, 3, rowIndex, false);
                    addCell(string.IsNullOrWhiteSpace(measure.InspectionDate) ? " " : measure.InspectionDate, 4, rowIndex, false);

                    rowIndex++;
                }

                addPropertyNameCell<IMeasure>("Notes", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
                addCell(measure.Notes, 1, rowIndex, false, 4);

                // Measure images span columns 1 to 4. Example width: (20+20+12+12)/96 = 2/3 of the
                // print width.
                var imagesForMeasure = GetPrintImages(immutableDataManager, images, settings, GetColumnWidths(), measure.Images, column: 1, colspan: 4);
                if (settings.PrintImages && imagesForMeasure.Count > 0)
                {
                    rowIndex++;
                    addPropertyNameCell<IMeasure>("Images", 0, rowIndex, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
                    riskTableCells.Add(new(1, rowIndex, cellType: PrintTableCellType.Image, columnSpan: 4, contentBlock: new PrintImageBlock(imagesForMeasure)));
                }
            }
        }

        // Without measures there is nothing in column 5 below the risk rows, so no
        // after-assessment is printed.
        if (measures.Count > 0)
        {
            // The caption goes on the type row of the first measure. The type cells there end at
            // column 4, so column 5 is free.
            addPropertyNameCell<IRiskSource>("AfterAssessment", 5, firstMeasureRow + 2, true, PrintTableCellType.RowCaption, 1, TABLE_ROW_HEADER);
            // The row span covers every row from firstMeasureRow+3 to rowIndex. Example:
            // firstMeasureRow 2, one Overview measure with a single text row: caption at row 3,
            // type at row 4, text at row 5, rowIndex 5. The caption goes to row 4 and the text to
            // row 5, with span 5-2-2 = 1.
            addCell(getAssessmentText(riskSource.AfterAssessment, translator, isAfter: true), 5, firstMeasureRow + 3, false, 1, null, rowIndex - firstMeasureRow - 2/*2 rader för AfterAssessment: rubrik och text*/);
        }

        // All cells of the risk source, including every measure, go into a single table under
        // riskTarget.
        riskTarget.Append(
            new PrintTable(fiveColumnWidths, riskTableCells));
    }

    /// <summary>
    /// Computes one target width for the spanned columns and resolves every image that has
    /// non-empty data. Each binary is appended to the shared images list, and the PrintImage
    /// objects for this block are returned. When the collection fails the IsNullOrEmpty check, the
    /// result is an empty list.
    /// </summary>
    private static IReadOnlyList<PrintImage> GetPrintImages(IImmutableDataManager immutableDataManager, List<PrintImageData> images, FlexiblePrintDocumentSettings settings, PrintColumn[] fiveColumnWidths, IObservableCollection<IImageView>? imageCollection, int column, int colspan)
    {
        var printImages = new List<PrintImage>();

        if (!imageCollection.IsNullOrEmpty())
        {
            // Scales the page print width by the share of relative width covered by the spanned
            // columns. Example: column 1 with colspan 4 gives 64/96 of the width.
            double per5 = settings.PageSetup.GetPrintWidth() * fiveColumnWidths.Skip(column).Take(colspan).Sum(x => x.RelativeWidth) / fiveColumnWidths.Sum(x => x.RelativeWidth);
            // The chosen ImageSize turns the available column width into the width actually used
            // for the images.
            float width = settings.ImageSize.GetImageWidth((float)per5);

            foreach (var imageView in imageCollection)
            {
                var imageData = imageView.GetImageDataOrNull(immutableDataManager);

                if (imageData is not null && imageData.Length > 0)
                {
                    PrintImageData.ResolveImageFromBinary(imageData, width, out PrintImage printImage, out PrintImageData printImageData);
                    images.Add(printImageData);
                    printImages.Add(printImage);
                }
            }
        }

        return printImages;
    }

    /// <summary>
    /// AppendRiskSources uses Overview. The measure printout uses MeasureDetails.
    /// </summary>
    public enum DetailLevel { Overview, MeasureDetails }

    /// <summary>
    /// Builds a caption line of three abbreviations and a line of severity, probability and risk
    /// figure. Each part is padded to four characters so the values sit under their captions. A
    /// method-specific line may follow after a blank line. Each line is trimmed before the lines
    /// are joined. Example: 2, 3, 6 gives "2   3   6". A null value adds four spaces, which keeps
    /// the following values aligned. A null assessment yields an empty string.
    /// </summary>
    private static string getAssessmentText(IRiskAssessment assessment, ITranslator translator, bool isAfter = false)
    {
        static string getCell(string text) => text.PadRight(4);

        static string intToString(int? value) => getCell(value.HasValue ? value.Value.ToString() : string.Empty);

        if (assessment is not null)
        {
            var resultList = new List<string>
            {
                getCell(translator.Translate("A¤förkortning riskbedömning")) + getCell(translator.Translate("S¤förkortning riskbedömning")) + getCell(translator.Translate("R¤förkortning riskbedömning")),
                intToString(assessment.Severity) + intToString(assessment.GetProbability()) + intToString(assessment.GetRiskFigure())
            };

            // With isAfter, the PLr and SIL lines are left out, but the category line is still
            // printed.
            switch (assessment.Method)
            {
                case RiskAssessmentMethod.PLr:
                    if (assessment.GetPLrValues() is PLrValues pLr && !isAfter)
                    {
                        resultList.Add(string.Empty);
                        resultList.Add($"PLr {pLr.GetPLrName()}");
                    }
                    break;

                case RiskAssessmentMethod.Category:
                    if (assessment.GetCategoryValues() is CategoryValues category)
                    {
                        resultList.Add(string.Empty);
                        resultList.Add($"{translator.Translate("Kat.¤förkortning av kategori")} {category.GetCategoryText()}");
                    }
                    break;

                case RiskAssessmentMethod.SIL:
                    if (assessment.GetSILValues() is SILValues sil && !isAfter)
                    {
                        resultList.Add(string.Empty);
                        resultList.Add($"SIL {sil.GetSILName().Translate(translator)}");
                    }
                    break;

                case RiskAssessmentMethod.Default:
                default:
                    break;
            }

            return string.Join(Environment.NewLine, resultList.Select(x => x.Trim()));
        }

        return string.Empty;
    }

    /// <summary>
    /// Adds the alert-flag and original-measure switches to the shared flexible document settings.
    /// </summary>
    public sealed record MeasurePrintSettings(
        PrintPageSetup PageSetup,
        float FontScale,
        bool PrintImages,
        PrintImageColorType ImageColorType,
        PrintImageSizeType ImageSize,
        LanguageEnum? Language,
        bool HideHeader,
        bool HideFooter,
        bool IncludeAlertFlags,
        bool IncludeOriginalMeasure
    ) : FlexiblePrintDocumentSettings(PageSetup, FontScale, PrintImages, ImageColorType, ImageSize, Language, HideHeader, HideFooter)
    {
        /// <summary>
        /// Takes the page, font, image and language values from the base defaults. Header and
        /// footer are shown, and both extra switches are off.
        /// </summary>
        public static readonly MeasurePrintSettings Default = new(
            FlexiblePrintDocumentSettings.Default.PageSetup,
            FlexiblePrintDocumentSettings.Default.FontScale,
            FlexiblePrintDocumentSettings.Default.PrintImages,
            FlexiblePrintDocumentSettings.Default.ImageColorType,
            FlexiblePrintDocumentSettings.Default.ImageSize,
            FlexiblePrintDocumentSettings.Default.Language,
            HideHeader: false,
            HideFooter: false,
            IncludeAlertFlags: false,
            IncludeOriginalMeasure: false
        );
    }

    #region internal class MeasurePrintout
    private sealed partial class MeasurePrintout : PrintoutBase<FlexiblePrintDocumentModel, MeasurePrintSettings>
    {
        /// <summary>
        /// Rendering services used when the document data is built.
        /// </summary>
        private readonly IEditorContent editorContent;
        private readonly IUITranslator translator;
        private readonly ITranslatorManager translatorManager;
        private readonly IPropertyMetadataResolverManager propertyMetadataResolverManager;
        private readonly IUserHostVariableService userHostVariableService;
        private readonly Seldavio.Document.Model.SeldavioDocument.IDocumentService documentService;
        private readonly ILicenseService licenseService;
        private readonly IMeasuresFilterService measuresFilterService;

        /// <summary>
        /// Key under which accepted settings are stored. GetSettings reads it back as the dialog's
        /// initial values.
        /// </summary>
        private const string SETTINGS_KEY = "measurePrintoutSettings";

        /// <summary>
        /// Picks a translator, renders every risk source that passes the filters, then adds the
        /// header and footer. Any exception is logged and turned into a failed result with its
        /// message, so a document is returned either complete or not at all.
        /// </summary>
        protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(MeasurePrintSettings settings)
        {
            try
            {
                // When a print language is chosen, the document is translated into it. Otherwise
                // the UI translator is used.
                ITranslator documentTranslator = settings.Language is LanguageEnum language
                    ? translatorManager.GetTranslator(language)
                    : translator;

                var document = editorContent.Document;
                string untranslatedTitleText = "Åtgärdsplan¤";
                string titleText = documentTranslator.Translate(untranslatedTitleText);

                // Collects image binaries from every table and, later, from the header and footer.
                // The list is passed whole into the document model.
                var pagePdfBinaries = new List<PrintImageData>();

                var builder = new FlexiblePrintDocumentBuilder();

                // Contains every measure type, so typeFilter reduces to the measures filter
                // service's match.
                var measureTypes = EnumUtil.GetValues<MeasureType>().ToHashSet();
                bool typeFilter(Document.Model.SeldavioDocument.IMeasure x) => measureTypes.Contains(x.Type) && measuresFilterService.MatchesMeasure(x);


                // A risk source is printed only when its hazard matches and at least one of its
                // measures passes typeFilter. The sequence is materialized before the loop starts.
                foreach (var measurePlanItem in documentService.GetMeasurePlanRiskSources(editorContent)
                    .Where(x => measuresFilterService.MatchesHazard(x.RiskSource) && x.Measures.Any(typeFilter)).ToArray())
                {
                    // Stays None unless alert flags are enabled in the settings.
                    PrintAlertFlag alertFlags = PrintAlertFlag.None;

                    if (settings.IncludeAlertFlags)
                    {
                        // Each flag in the mask ORs in its colour, so several colours can combine.
                        // None and unknown values add nothing.
                        foreach (var af in measurePlanItem.RiskSource.AlertFlagMask.ToArray())
                        {
                            switch (af)
                            {
                                case AlertFlagEnum.HealthProtectiveWorker:
                                    alertFlags |= PrintAlertFlag.Red;
                                    break;
                                case AlertFlagEnum.SecurityProtectiveWorker:
                                    alertFlags |= PrintAlertFlag.Yellow;
                                    break;
                                case AlertFlagEnum.HotAssetOrIP:
                                    alertFlags |= PrintAlertFlag.Green;
                                    break;
                                case AlertFlagEnum.None:
                                default:
                                    break;
                            }
                        }
                    }

                    // When DisplayNumber is set, the header is the schema item's number, a space
                    // and its translated name. Otherwise it is the name alone.
                    string riskSourceHeaderText = measurePlanItem.SchemaItem.DisplayNumber /*Risknummer*/
                        ? measurePlanItem.SchemaItem.Number + " " + measurePlanItem.SchemaItem.Name.Translate(documentTranslator)
                        : measurePlanItem.SchemaItem.Name.Translate(documentTranslator);

                    // Each risk source becomes a root section carrying the alert colours, rendered
                    // at MeasureDetails with the shared image list.
                    MeasuresPrintoutProvider.AppendRiskSource(
                        builder.GetRootSection(new PrintHeader(riskSourceHeaderText, alertFlags: alertFlags)),
                        documentTranslator,
                        measurePlanItem.RiskSource,
                        editorContent.ImmutableDataManager,
                        pagePdfBinaries,
                        settings,
                        propertyMetadataResolverManager,
                        DetailLevel.MeasureDetails,
                        measureTypes,
                        false,
                        measuresFilterService,
                        settings.IncludeOriginalMeasure
                        );
                }

                // Built after the body. Its images join the same binary list as the table images.
                var header = PrintTemplateHelper.GetHeaderAndFooter(editorContent, documentTranslator, titleText, licenseService, settings);
                pagePdfBinaries.AddRange(header.Images);

                return new FlexiblePrintDocumentModel(
                    settings,
                    header.PageHeader,
                    header.PageFooter,
                    new PrintHeader(titleText),
                    builder.Build(),
                    pagePdfBinaries
                ).AsSuccess();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return ex.Message.AsFail<FlexiblePrintDocumentModel>();
            }


        }

        /// <summary>
        /// Starts from the stored settings, or from MeasurePrintSettings.Default when none are
        /// stored, and shows the dialog modally. Closing the window completes the deferred with the
        /// window's Result. Only a successful result is written back under SETTINGS_KEY, so
        /// cancelling keeps the previous settings.
        /// </summary>
        protected override IDeferred<ITryResult<MeasurePrintSettings>> GetSettings()
        {
            var r = new Deferred<ITryResult<MeasurePrintSettings>>();

            var initIalSettings = userHostVariableService.GetObjectOrDefault(SETTINGS_KEY, () => MeasurePrintSettings.Default);

            var win = new MeasurePrintSettingsWindow(translator, userHostVariableService, initIalSettings);
            // The handler reads Result when the window closes, so Result must already be final by
            // then.
            win.Closed += (_, e) => r.Complete(win.Result);
            win.ShowDialog();

            r.AddCallback(res =>
            {
                if (res.Success)
                    userHostVariableService.SetObject(SETTINGS_KEY, res.Value);
            });

            return r;
        }

        /// <summary>
        /// A dialog that combines the shared page, font, image and language editors with a toggle
        /// for alert colours.
        /// </summary>
        private sealed class MeasurePrintSettingsWindow : PrintSettingsWindowBase<MeasurePrintSettings>
        {
            private readonly IEditSettings<IPrintSettingsFont> fontSettings;
            private readonly IEditSettings<IPrintSettingsImages> imageSettings;
            private readonly IEditSettings<IPrintSettingsPage> pageSettings;
            private readonly IEditSettings<IPrintSettingsLanguage> languageSettings;
            private readonly IEditSettings<IPrintSettingsLanguage> includeComments;
            private readonly CeToggleButton chkAlertFlags;


            /// <summary>
            /// Starts as a failure and becomes a success only in OnOk.
            /// </summary>
            public ITryResult<MeasurePrintSettings> Result { get; private set; }

            /// <summary>
            /// The editors are added in a fixed order: page, font, image and language. Then the
            /// alert-flag toggle is added, initialised from the stored settings.
            /// </summary>
            public MeasurePrintSettingsWindow(IUITranslator translator, IUserHostVariableService userHostVariableService, MeasurePrintSettings initialSettings)
                : base(translator)
            {
                pageSettings = AddEditorPageSettings(initialSettings);
                fontSettings = AddEditorFontSettings(initialSettings);
                imageSettings = AddEditorImageSettings(initialSettings);
                languageSettings = AddEdiorLanguageSettings(initialSettings);

                // The toggle's callback does nothing. Its state is read from IsChecked when OK is
                // pressed.
                chkAlertFlags = new CeToggleButton(
                        new CeToggleButtonController(TString.Empty, translator, _ => { }),
                        WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton),
                        initialSettings.IncludeAlertFlags
                    )
                {
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                AddControl("Inkludera färgkoder¤", chkAlertFlags, 8);

                // Closing the window any way other than OK leaves this failure in place, and
                // GetSettings completes with it.
                this.Result = TryResult<MeasurePrintSettings>.Fail;
                // Window size and position are stored under a key shared with other print settings
                // windows.
                this.InitWindowSizeAndLocation(userHostVariableService, "DefaultPrintSettingsWindow");
                this.Title = translator.Translate("Skriv ut¤åtgärd för att skriva ut på papper");
            }

            /// <summary>
            /// Builds the settings from the current editor values and the toggle state.
            /// </summary>
            protected override void OnOk()
            {
                var imageSettings = this.imageSettings.GetCurrent();
                var pageSettings = this.pageSettings.GetCurrent();
                var settings = new MeasurePrintSettings(
                    pageSettings.PageSetup,
                    this.fontSettings.GetCurrent().FontScale,
                    imageSettings.PrintImages,
                    imageSettings.ImageColorType,
                    imageSettings.ImageSize,
                    this.languageSettings.GetCurrent().Language,
                    HideHeader: pageSettings.HideHeader,
                    HideFooter: pageSettings.HideFooter,
                    IncludeAlertFlags: chkAlertFlags.IsChecked,
                    IncludeOriginalMeasure: false
                    );

                // Result must be set before Close. The Closed handler in GetSettings completes the
                // deferred with Result, so closing first would report a failure.
                this.Result = TryResult<MeasurePrintSettings>.GetSuccess(settings);
                this.Close();
            }

            private sealed class Default<T> : IEditSettings<T>
            {
                private T initial;

                public Default(T initial)
                {
                    this.initial = initial;
                }

                public T GetCurrent() => initial;
            }
        }
    }
    #endregion internal class MeasurePrintout
}
