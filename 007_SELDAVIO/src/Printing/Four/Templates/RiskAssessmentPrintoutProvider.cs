/*
 * Builds the risk assessment printout for a document. The provider offers a printout only when the
 * document uses the machinery directive with a defined option, or when some use-of-work-equipment
 * types are visible. In the nested printout, GetSettings collects settings through a modal window
 * and stores them per user, and GetDocumentData uses such settings to turn the document into a
 * flexible print model. That model has one section per selected risk item type and a
 * question/answer table per risk item. The assessment methods met along the way decide which
 * reference material closes the document, and any exception is logged and returned as a failed
 * result.
 */
using Seldavio.Document.Model;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.Schema;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Printing.Four.Settings;
using Seldavio.Risks;
using Seldavio.Schema;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Services.Printing.Common;
using Seldavio.Services.Printing.Templates.FlexibleDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Seldavio.Printing.Four.Templates
{
    using IPrintDocumentWindow = IWpfBinaryPrintDocumentViewerManager;
    using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

    [AutoRegister]
    public sealed partial class RiskAssessmentPrintoutProvider : IPrintoutProvider
    {
        /// <summary>
        /// Each dependency is held as a wrapper, and its Instance is read only when
        /// GetAvailablePrintouts creates a printout, so every printout gets the instances current
        /// at that moment.
        /// </summary>
        private readonly IC<IPdfFactory> pdfFactory;
        private readonly IC<IMessageViewer> messageViewer;
        private readonly IC<IUITranslator> translator;
        private readonly IC<IPrintDocumentWindow> wpfBinaryPrintDocumentViewer;
        private readonly IC<IDispatcher> dispatcher;
        private readonly IC<Seldavio.UI.Wpf.ClientStatus.IClientStatusService> clientStatusService;
        private readonly IC<IPropertyMetadataResolverManager> metaResolverManager;
        private readonly IC<IRiskItemsSchemaManager> schemaManager;
        private readonly IC<IUserHostVariableService> userHostVariableService;
        private readonly IC<ITranslatorManager> translatorManager;
        private readonly IC<Seldavio.Licenses.ILicenseService> licenseService;

        private const int SORT_ORDER = 200;

        public RiskAssessmentPrintoutProvider(
            IC<IPdfFactory> pdfFactory,
            IC<IMessageViewer> messageViewer,
            IC<IUITranslator> translator,
            IC<IPrintDocumentWindow> wpfBinaryPrintDocumentViewer,
            IC<IDispatcher> dispatcher,
            IC<Seldavio.UI.Wpf.ClientStatus.IClientStatusService> clientStatusService,
            IC<IPropertyMetadataResolverManager> metaResolverManager,
            IC<IRiskItemsSchemaManager> schemaManager,
            IC<IUserHostVariableService> userHostVariableService,
            IC<ITranslatorManager> translatorManager,
            IC<Seldavio.Licenses.ILicenseService> licenseService)
        {
            this.pdfFactory = pdfFactory;
            this.messageViewer = messageViewer;
            this.translator = translator;
            this.wpfBinaryPrintDocumentViewer = wpfBinaryPrintDocumentViewer;
            this.dispatcher = dispatcher;
            this.clientStatusService = clientStatusService;
            this.metaResolverManager = metaResolverManager;
            this.schemaManager = schemaManager;
            this.userHostVariableService = userHostVariableService;
            this.translatorManager = translatorManager;
            this.licenseService = licenseService;
        }

        /// <summary>
        /// Returns at most one printout, as a single-element array. The machinery-directive test
        /// comes first, and the visible use-of-work-equipment test is reached only when it fails;
        /// both branches build the same printout. When neither holds, the shared empty list is
        /// returned, so the printout is not offered for that document.
        /// </summary>
        IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(SeldavioDocument.IEditorContent editorContent)
        {
            // The directive flag alone is not enough: a document that has the flag set but whose
            // option is still Undefined falls through to the use-of-work-equipment check.
            if (editorContent.Document.MachineryDirective && editorContent.Document.MachineryDirectiveOption != SeldavioDocument.MachineryDirectiveType.Undefined)
            {
                return new RiskAssessmentPrintout(editorContent, translator.Instance, translatorManager.Instance, pdfFactory.Instance, messageViewer.Instance, wpfBinaryPrintDocumentViewer.Instance, dispatcher.Instance, clientStatusService.Instance, metaResolverManager.Instance, schemaManager.Instance, userHostVariableService.Instance, licenseService.Instance).ToSingleElementArray();
            }
            // Uses the same visibility helper that GetDocumentData uses to seed its set of risk
            // item types. A document with visible types therefore always has at least those types
            // as candidates for printing.
            if (UseOfWorkEquipmentVisibleHelper.GetVisibleUseOfWorkEquipmentTypes(editorContent).Count > 0)
            {
                return new RiskAssessmentPrintout(editorContent, translator.Instance, translatorManager.Instance, pdfFactory.Instance, messageViewer.Instance, wpfBinaryPrintDocumentViewer.Instance, dispatcher.Instance, clientStatusService.Instance, metaResolverManager.Instance, schemaManager.Instance, userHostVariableService.Instance, licenseService.Instance).ToSingleElementArray();
            }
            return EmptyList<IPrintout>.Value;
        }

        /// <summary>
        /// One static logger for the provider and its nested printout; GetDocumentData writes any
        /// caught exception to it before turning the exception into a failed result.
        /// </summary>
        private static readonly ILogger logger = Logger.GetLogger<RiskAssessmentPrintoutProvider>();

        /// <summary>
        /// Extends the flexible document settings with three risk-assessment switches. The risk
        /// matrix and alert flag switches are read by GetDocumentData, and the original-measure
        /// switch is passed straight through when risk sources are appended.
        /// </summary>
        public sealed record RiskAssessmentPrintSettings : Services.Printing.Templates.FlexibleDocument.FlexiblePrintDocumentSettings
        {
            public RiskAssessmentPrintSettings(
                PrintPageSetup PageSetup,
                float FontScale,
                bool PrintImages,
                PrintImageColorType ImageColorType,
                PrintImageSizeType ImageSize,
                LanguageEnum? Language,
                bool HideHeader,
                bool HideFooter,
                bool IncludeRiskMatrix,
                bool IncludeAlertFlags,
                bool IncludeOriginalMeasure) : base(PageSetup, FontScale, PrintImages, ImageColorType, ImageSize, Language, HideHeader, HideFooter)
            {
                this.IncludeRiskMatrix = IncludeRiskMatrix;
                this.IncludeAlertFlags = IncludeAlertFlags;
                this.IncludeOriginalMeasure = IncludeOriginalMeasure;
            }

            /// <summary>
            /// Shadows the base Default so that the settings lookup in GetSettings falls back to a
            /// risk-assessment-typed value. Page, font, image and language values come from the
            /// base defaults. The risk matrix is on, while alert flags and original measures are
            /// off.
            /// </summary>
            public new static readonly RiskAssessmentPrintSettings Default = new RiskAssessmentPrintSettings(
                FlexiblePrintDocumentSettings.Default.PageSetup,
                FlexiblePrintDocumentSettings.Default.FontScale,
                FlexiblePrintDocumentSettings.Default.PrintImages,
                FlexiblePrintDocumentSettings.Default.ImageColorType,
                FlexiblePrintDocumentSettings.Default.ImageSize,
                FlexiblePrintDocumentSettings.Default.Language,
                FlexiblePrintDocumentSettings.Default.HideFooter,
                FlexiblePrintDocumentSettings.Default.HideFooter,
                true,
                false,
                false);

            public bool IncludeRiskMatrix { get; init; }
            public bool IncludeAlertFlags { get; init; }
            /// <summary>
            /// Only this flag has a public setter; the other two can be set only by the constructor
            /// or an initializer. The settings window always passes false for it.
            /// </summary>
            public bool IncludeOriginalMeasure { get; set; }
        }

        private sealed partial class RiskAssessmentPrintout : PrintoutBase<FlexiblePrintDocumentModel, RiskAssessmentPrintSettings>
        {
            /// <summary>
            /// Key under which the user's last confirmed settings are stored and read back in
            /// GetSettings, so a new dialog opens with the previous choices.
            /// </summary>
            private const string SETTINGS_KEY = "riskAssessmentPrintoutSettings";

            /// <summary>
            /// These are the dependencies that GetDocumentData and GetSettings rely on.
            /// uiTranslator is also the fallback translator when the chosen settings name no
            /// language, and it always labels the settings window itself.
            /// </summary>
            private SeldavioDocument.IEditorContent editorContent;
            private IUITranslator uiTranslator;
            private ITranslatorManager translatorManager;
            private IPropertyMetadataResolverManager metaResolverManager;
            private IRiskItemsSchemaManager schemaManager;
            private IUserHostVariableService userHostVariableService;
            private Seldavio.Licenses.ILicenseService licenseService;

            /// <summary>
            /// Builds the whole print model in a single pass. First it selects the risk item types,
            /// then it writes type sections and risk item sections into the builder. After that it
            /// adds reference material for the assessment methods met, and it finally attaches
            /// header, footer and the collected images. Everything runs inside one try block, so
            /// any failure yields a failed result carrying the exception message.
            /// </summary>
            protected override OperationResult<FlexiblePrintDocumentModel> GetDocumentData(RiskAssessmentPrintSettings settings)
            {
                try
                {
                    // The filter is created with comments switched on. It is handed to
                    // AppendRiskSources for every risk item that has risk sources, so comments are
                    // shown in the printed measures.
                    var risksFilterService = new Seldavio.Measures.Editor.MeasuresFilterService
                    {
                        ShowCommentsFilter = new Seldavio.Measures.Editor.OnOffFilter(true),
                    };
                    // When the settings name a language, the printout is translated into that
                    // language; otherwise it uses the current UI language. Every label, header and
                    // answer text below goes through this translator.
                    var translator = settings.Language is { } ? translatorManager.GetTranslator(settings.Language.Value) : uiTranslator;
                    var document = editorContent.Document;
                    // The translated label is used twice: as the document title, and again in the
                    // call that builds the page header and footer.
                    var label = translator.Translate("Riskbedömning¤");
                    // Collects every image the model needs. The PLr chart is added here, along
                    // with whatever AppendRiskSources and the header/footer helper contribute, and
                    // the list is passed to the model at the end.
                    var images = new List<PrintImageData>();
                    var fileService = new FlexiblePrintDocumentBuilder();
                    // A failed schema lookup is returned as a failed print model right away,
                    // before any output is built.
                    var schemaResult = schemaManager.GetSchema(editorContent.Document.RiskItemsSchema);
                    if (!schemaResult)
                    {
                        return schemaResult.As<FlexiblePrintDocumentModel>();
                    }
                    // Starts from the visible use-of-work-equipment types and adds the types the
                    // user selected. The id comparer makes duplicates collapse to one entry.
                    var riskItemTypeids = new HashSet<RiskItemTypeId>(UseOfWorkEquipmentVisibleHelper.GetVisibleUseOfWorkEquipmentTypes(editorContent), IdComparer<RiskItemTypeId>.Instance);
                    riskItemTypeids.AddRange(SelectedRiskItemTypeHandler.Get(document).GetAll());
                    // With the machinery directive and a defined option, the first type in the
                    // schema is always included, whether or not the user selected it.
                    if (document.MachineryDirective && document.MachineryDirectiveOption != SeldavioDocument.MachineryDirectiveType.Undefined)
                    {
                        riskItemTypeids.Add(schemaResult.Value.RiskItemTypes.First().Id);
                    }
                    // Without the machinery directive, every machinery-directive type is dropped,
                    // even if it was selected or visible.
                    if (!document.MachineryDirective)
                    {
                        foreach (var type in schemaResult.Value.RiskItemTypes.Where(x => x.DirectiveReferenceType == DirectiveReferenceType.MachineryDirective))
                        {
                            riskItemTypeids.Remove(type.Id);
                        }
                    }
                    // Without use of work equipment, all three use-of-work-equipment framework
                    // variants are removed. Otherwise only the variant of the chosen legal
                    // framework survives. For example, with AFS the AFS2023 and Directive types
                    // are removed and the AFS types stay. A framework value matching none of the
                    // three branches removes nothing.
                    if (!document.UseOfWorkEquipment)
                    {
                        foreach (var type in schemaResult.Value.RiskItemTypes.Where(x => x.DirectiveReferenceType is DirectiveReferenceType.UseOfWorkEquipmentAFS or DirectiveReferenceType.UseOfWorkEquipmentAFS2023 or DirectiveReferenceType.UseOfWorkEquipmentDirective))
                        {
                            riskItemTypeids.Remove(type.Id);
                        }
                    }
                    else if (document.UseOfWorkEquipmentLegalFramework == SeldavioDocument.UseOfWorkEquipmentLegalFrameworkType.Directive)
                    {
                        foreach (var type in schemaResult.Value.RiskItemTypes.Where(x =>
                         {
                             return x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentAFS || x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentAFS2023;
                         }))
                        {
                            riskItemTypeids.Remove(type.Id);
                        }
                    }
                    else if (document.UseOfWorkEquipmentLegalFramework == SeldavioDocument.UseOfWorkEquipmentLegalFrameworkType.AFS)
                    {
                        foreach (var type in schemaResult.Value.RiskItemTypes.Where(x => x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentAFS2023 || x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentDirective))
                        {
                            riskItemTypeids.Remove(type.Id);
                        }
                    }
                    else if (document.UseOfWorkEquipmentLegalFramework == SeldavioDocument.UseOfWorkEquipmentLegalFrameworkType.AFS2023)
                    {
                        foreach (var type in schemaResult.Value.RiskItemTypes.Where(x => x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentAFS || x.DirectiveReferenceType == DirectiveReferenceType.UseOfWorkEquipmentDirective))
                        {
                            riskItemTypeids.Remove(type.Id);
                        }
                    }
                    // Maps each risk item collection by its type id. If two collections share a
                    // type, ToDictionary throws, and the outer catch turns that into a failed
                    // printout.
                    var allRiskItemsById = document.RiskItemCollections.ToDictionary(x => x.Type, x => x, IdComparer<RiskItemTypeId>.Instance);
                    // Counts the type sections written so far, so that a page break is placed
                    // before every section except the first.
                    var index = 0;
                    // Maps each answer state to the text printed in the answer column; no answer
                    // given prints an empty cell. A question whose state is missing from this map
                    // makes the lookup throw, and the whole printout fails.
                    var assessmentNotationDictionary = new Dictionary<AnswerState, string>
                    {
                        { AnswerState.NA, translator.Translate("Ej akt¤") },
                        { AnswerState.Yes, translator.Translate("Ja¤") },
                        { AnswerState.No, translator.Translate("Nej¤") },
                        { AnswerState.NoAnswerGiven, string.Empty },
                    };
                    // Gathers the assessment methods used before or after assessment by every
                    // printed risk source. After the loop it decides whether the reference
                    // material is added at all, and which parts of it are.
                    var usedRiskSourceReferences = new HashSet<RiskAssessmentMethod>();
                    // Walks the schema's type list filtered by the selected set, so the printed
                    // order follows the schema and not the order the set was filled in. A selected
                    // type with no collection in the document is skipped without output.
                    foreach (var schemaType in schemaResult.Value.RiskItemTypes.Where(x => riskItemTypeids.Contains(x.Id)))
                    {
                        if (!allRiskItemsById.TryGetValue(schemaType.Id, out var items))
                        {
                            continue;
                        }
                        var typeName = schemaType.EditorHeader.Translate(translator);
                        var legalFrameworkName = schemaType.LegalFrameworkName.Translate(translator);
                        if (index > 0)
                        {
                            // The break is appended to an unnamed root section before the next
                            // named root section is created, so each type after the first starts
                            // on a new page.
                            fileService.GetRootSection(PrintHeader.Empty).AppendPageBreak();
                        }
                        index++;
                        var initialSection = fileService.GetRootSection(new PrintHeader(typeName));
                        // The legal framework name is printed under the type header only when it
                        // is non-empty and differs from the header text, so the same words are not
                        // repeated.
                        if (!string.IsNullOrEmpty(legalFrameworkName) && legalFrameworkName != typeName)
                        {
                            initialSection.Append(new PrintParagraph(legalFrameworkName));
                        }
                        var schemaDetails = schemaResult.Value.GetRiskSchemaOfType(schemaType.Id);
                        var headerHelper = new SeldavioDocument.RiskItemHeaderHelper(items.Headers);
                        // These are per-type lookup tables. sections caches the print section
                        // built for each header id, so items under the same header share one
                        // section. knownNotApplicable holds the header ids whose subtrees were
                        // found not applicable. addedItems holds the names of risk items already
                        // printed.
                        var sections = new Dictionary<SchemaHeaderId, IPrintDocumentBuilderSection>(IdComparer<SchemaHeaderId>.Instance);
                        var knownNotApplicable = new HashSet<SchemaHeaderId>(IdComparer<SchemaHeaderId>.Instance);
                        var addedItems = new List<string>();
                        foreach (var item in items.Items)
                        {
                            // A risk item whose header id cannot be found aborts the whole
                            // printout with this message through the outer catch.
                            if (!headerHelper.TryGetHeader(item.SchemaItem.HeaderId, out var header))
                            {
                                throw new Exception($"Unknown header in risk item {item.SchemaItem.Id}, {item.SchemaItem.HeaderId}");
                            }
                            var target = initialSection;
                            // The path runs from the item's header up to the root. Reversing it
                            // and skipping one entry leaves the headers from just below the root
                            // down to the item's own header, in nesting order.
                            var path = headerHelper.GetPathToRoot(header);
                            if (path.Any(x => knownNotApplicable.Contains(x)))
                            {
                                // Risk items within an entire subtree known to be non-applicable or with an inactive parent should never be shown
                                continue;
                            }
                            var applicable = true;
                            var headersToAdd = path.Reverse().Skip(1).EnsureList();
                            foreach (var headerIndex in headersToAdd.WithIndex())
                            {
                                if (headerHelper.TryGetHeader(headerIndex.Item, out var sectionHeader))
                                {
                                    var name = sectionHeader.SchemaHeader.Name.Translate(translator);
                                    // A header whose translated name equals an already printed
                                    // risk item name gets no section of its own. The item is then
                                    // placed in the section reached so far.
                                    if (addedItems.Contains(name))
                                    {
                                        continue;
                                    }
                                    // The factory captures target, so a newly created section
                                    // nests under the section reached one level up. A header seen
                                    // again for a later item reuses the cached section instead of
                                    // being created twice.
                                    target = sections.GetOrAdd(headerIndex.Item, () => target.GetSection(new PrintHeader(name)));
                                    // Descends further only while the header is applicable and its
                                    // parent is applicable too, or has no parent the helper knows.
                                    // Otherwise the explanatory italic paragraph is written once
                                    // in that header's section. The header and every deeper header
                                    // on this path are then recorded as not applicable, and the
                                    // item is not printed.
                                    if (sectionHeader.Applicable && (!headerHelper.TryGetHeader(sectionHeader.SchemaHeader.ParentId, out var parentHeader) || parentHeader.Applicable))
                                    {
                                        continue;
                                    }
                                    applicable = false;
                                    target.Append(new PrintParagraph(translator.Translate("Ämnesområdet bedömt som ej tillämpbart för denna riskbedömning¤"), options: ParagraphOptions.Italic | ParagraphOptions.Fit));
                                    knownNotApplicable.AddRange(headersToAdd.Skip(headerIndex.Index));
                                    break;
                                }
                                else
                                {
                                    // A path entry the helper cannot resolve aborts the whole
                                    // printout with this message through the outer catch.
                                    throw new Exception($"Cannot resolve header path {item.SchemaItem.Id}, {headerIndex}");
                                }
                            }
                            if (applicable)
                            {
                                // Alert flags stay None unless the settings ask for them. Each
                                // flag in the item's mask sets one print color: Work sets Red,
                                // Motor sets Yellow, and Hand sets Green. Any other flag adds
                                // nothing, and several flags combine into one mask.
                                var alertFlags = PrintAlertFlag.None;
                                if (settings.IncludeAlertFlags)
                                {
                                    foreach (var flag in item.AlertFlagMask.ToArray())
                                    {
                                        switch (flag)
                                        {
                                            case SeldavioDocument.AlertFlagEnum.Work:
                                                alertFlags |= PrintAlertFlag.Red;
                                                break;
                                            case SeldavioDocument.AlertFlagEnum.Motor:
                                                alertFlags |= PrintAlertFlag.Yellow;
                                                break;
                                            case SeldavioDocument.AlertFlagEnum.Hand:
                                                alertFlags |= PrintAlertFlag.Green;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                }
                                // The schema number is prefixed only when the item asks for it.
                                // For example, number 1.2 with title Guards prints as "1.2
                                // Guards". The resulting name is also what later header names are
                                // checked against.
                                var riskItemName = item.DisplayNumber ? $"{item.SchemaItem.Number} {item.Title.Translate(translator)}" : item.Title.Translate(translator);
                                addedItems.Add(riskItemName);
                                // Each risk item gets a left-aligned level-4 header that carries
                                // its alert flag colors, and its table and risk sources are
                                // written under it.
                                var riskItemSection = target.GetSection(new PrintHeader(riskItemName, PrintTextHorizontalAlignment.Left, 4, alertFlags));
                                // Row 0 holds the two column captions. Question i goes to row i +
                                // 1, with its text in column 0 and its answer in column 1. For
                                // example, three questions fill rows 1 to 3.
                                var table = new List<PrintTableCell>
                                {
                                    new PrintTableCell(0, 0, new PrintParagraph(translator.Translate("Frågeställning¤")), cellType: PrintTableCellType.ColumnCaption),
                                    new PrintTableCell(1, 0, new PrintParagraph(translator.Translate("Ställningstagande¤"), PrintTextHorizontalAlignment.Center), cellType: PrintTableCellType.ColumnCaption)
                                };
                                foreach (var question in item.Questions.WithIndex())
                                {
                                    table.Add(new PrintTableCell(0, question.Index + 1, new PrintParagraph(question.Item.Text.Translate(translator))));
                                    table.Add(new PrintTableCell(1, question.Index + 1, new PrintParagraph(assessmentNotationDictionary[question.Item.AnswerState], PrintTextHorizontalAlignment.Center)));
                                }
                                // Notes that are not blank go in the row after the last question,
                                // spanning both columns; with three questions that is row 4.
                                if (!string.IsNullOrWhiteSpace(item.Notes))
                                {
                                    table.Add(new PrintTableCell(0, item.Questions.Count + 1, new PrintParagraph(item.Notes), columnSpan: 2));
                                }
                                // The two columns have relative widths of 11 and 2, so the
                                // question text gets most of the width. The table has a border on
                                // all four sides.
                                riskItemSection.Append(new PrintTable(new[] { new PrintColumn(11), new PrintColumn(2), }, table, PrintBorderSide.Bottom | PrintBorderSide.Top | PrintBorderSide.Left | PrintBorderSide.Right));
                                if (!item.RiskSources.IsNullOrEmpty())
                                {
                                    // Risk sources are printed by the shared measures printout
                                    // helper. It receives this item's section, the image list, the
                                    // comment filter and the original-measure flag from the
                                    // settings.
                                    MeasuresPrintoutProvider.AppendRiskSources(
                                        translator,
                                        item,
                                        riskItemSection,
                                        editorContent.ImmutableDataManager,
                                        images,
                                        settings,
                                        metaResolverManager,
                                        true,
                                        risksFilterService,
                                        settings.IncludeOriginalMeasure);

                                    // Only assessments that are not empty contribute their method.
                                    // These methods later decide which reference sections appear.
                                    usedRiskSourceReferences.AddRange(
                                        item.RiskSources.Where(x => !x.BeforeAssessment.IsNullOrEmpty()).Select(x => x.BeforeAssessment.Method));
                                    usedRiskSourceReferences.AddRange(
                                        item.RiskSources.Where(x => !x.AfterAssessment.IsNullOrEmpty()).Select(x => x.AfterAssessment.Method));
                                }
                                // Adds spacing after each printed risk item so that consecutive
                                // items stay visually apart.
                                riskItemSection.Append(PrintEmptySpace.Default);
                            }
                        }
                    }
                    // Reference material is added only when the user asked for risk matrices and
                    // at least one printed risk source used an assessment method. It always starts
                    // on a new page, under its own root section.
                    if (settings.IncludeRiskMatrix && usedRiskSourceReferences.Count > 0)
                    {
                        fileService.GetRootSection(PrintHeader.Empty).AppendPageBreak();
                        var riskMatrixSection = fileService.GetRootSection(new PrintHeader(translator.Translate("Referensmaterial¤")));
                        riskMatrixSection.Append(new PrintParagraph(translator.Translate("I enlighet med standarden för riskbedömningar EN ISO 12100:2010. \nÄven följande standarder har beaktats vid utformningen av riskuppskattningen: ISO/TR 14121-2:2012, EN ISO 13849-1:2023, EN 954-1, EN 62061:2021.¤")));
                        // Builds the default method's matrix as a 7-column table. Column 0 and row
                        // 0 hold spanning captions: the top caption starts at column 2 and spans 5
                        // columns, and the side caption starts at row 2 and spans 4 rows. The bold
                        // range headers fill row 1 at columns 2 to 6, and the next four rows each
                        // hold a bold row value in column 1 followed by five risk numbers.
                        if (usedRiskSourceReferences.Contains(RiskAssessmentMethod.Default))
                        {
                            var darkBackground = Seldavio.Services.Printing.PrintColor.VeryLightGray;
                            var lightBackground = Seldavio.Services.Printing.PrintColor.LightGray;
                            Seldavio.Services.Printing.PrintColor? defaultBackground = null;
                            var cells = new List<PrintTableCell>
                            {
                                new PrintTableCell(2, 0, new PrintParagraph(translator.Translate("Sannolikhet (S)¤"), PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Middle), columnSpan: 5, color: defaultBackground),
                                new PrintTableCell(0, 2, new PrintParagraph(translator.Translate("Allvarlighet (A)¤"), PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Middle), rowSpan: 4, color: defaultBackground)
                            };
                            int col = 1;
                            int row = 1;

                            // Adds one bordered, centered cell at the current position and moves
                            // one column right. Calls are made in reading order, so the cells must
                            // be listed left to right.
                            void cell(string text, Seldavio.Services.Printing.PrintColor? color, bool bold = false)
                            {
                                cells.Add(new PrintTableCell(col, row, new PrintParagraph(text, PrintTextHorizontalAlignment.Center, PrintTextVerticalAlignment.Middle, bold ? ParagraphOptions.Bold : ParagraphOptions.None), color: color, border: PrintBorderSide.Bottom | PrintBorderSide.Top | PrintBorderSide.Left | PrintBorderSide.Right));
                                col++;
                            }

                            // Moves to the start of the next row. Column 1 is used because column
                            // 0 is covered by the side caption, which spans rows 2 to 5.
                            void row_increment()
                            {
                                col = 1;
                                row++;
                            }

                            // Skips column 1 on the first row, so the range headers line up over
                            // the five number columns, from column 2 to column 6.
                            col++;

                            cell("3-4", darkBackground, true);
                            cell("5-7", darkBackground, true);
                            cell("8-10", darkBackground, true);
                            cell("11-13", darkBackground, true);
                            cell("14-15", darkBackground, true);
                            row_increment();

                            cell("4", darkBackground, true);
                            cell("4", darkBackground);
                            cell("5", lightBackground);
                            cell("6", lightBackground);
                            cell("7", lightBackground);
                            cell("8", lightBackground);
                            row_increment();

                            cell("3", darkBackground, true);
                            cell("3", defaultBackground);
                            cell("4", darkBackground);
                            cell("5", lightBackground);
                            cell("6", lightBackground);
                            cell("7", lightBackground);
                            row_increment();

                            cell("2", darkBackground, true);
                            cell("2", defaultBackground);
                            cell("3", defaultBackground);
                            cell("4", darkBackground);
                            cell("5", lightBackground);
                            cell("6", lightBackground);
                            row_increment();

                            cell("1", darkBackground, true);
                            cell("1", defaultBackground);
                            cell("2", defaultBackground);
                            cell("3", defaultBackground);
                            cell("4", darkBackground);
                            cell("5", lightBackground);

                            var riskNumberSection = riskMatrixSection.GetSection(new PrintHeader(translator.Translate("Risktal (R)¤")));
                            riskNumberSection.Append(new PrintParagraph(translator.Translate("Vid bedömning av risktal (R) ska gråskalorna i matrisen tolkas enligt följande: \n8-5  Risken är hög (*)\n4     Risken är medelhög (*)\n3-1  Risken är låg (*)\n*Trestegsmetoden = 1. Konstruktionsåtgärder, 2. Skyddsåtgärder, 3. Information och varning¤")));
                            // The first column is wider (8) than the six others (5 each), matching
                            // the seven columns that the cells above use.
                            riskNumberSection.Append(new PrintTable(new[] { new PrintColumn(8), new PrintColumn(5), new PrintColumn(5), new PrintColumn(5), new PrintColumn(5), new PrintColumn(5), new PrintColumn(5) }, cells));
                        }
                        if (usedRiskSourceReferences.Contains(RiskAssessmentMethod.PLr))
                        {
                            var plrSection = riskMatrixSection.GetSection(new PrintHeader("PLr"));
                            // A fresh id links the image data stored in the list to the image
                            // block that displays it. The chart bytes are read from an embedded
                            // resource of this assembly.
                            var imageId = Guid.NewGuid().ToString();
                            images.Add(new PrintImageData(imageId, typeof(RiskAssessmentPrintoutProvider).Assembly.GetManifestResourceStream("Seldavio.Printing.Four.Templates.Resources.PLrChart.png").ReadAllBytes()));
                            plrSection.Append(new PrintImageBlock(new PrintImage(imageId, 100).ToSingleElementArray()));
                        }
                        if (usedRiskSourceReferences.Contains(RiskAssessmentMethod.SIL))
                        {
                            var silSection = riskMatrixSection.GetSection(new PrintHeader("SIL"));
                            // Turns each SIL grid cell into a table cell, keeping its position,
                            // spans, background, alignment, bold flag and border. When the
                            // foreground color counts as darker than 70, the text is printed
                            // black; otherwise it keeps the grid's foreground color.
                            var items = SILRiskGrid.GetSILGridCells(translator, out var text).Select(x =>
                            {
                                var paragraph = new PrintParagraph(x.Text,
                                    WpfExtensions.ToPrintAlignment(x.TextAlignment),
                                    options: x.Bold ? ParagraphOptions.Bold : ParagraphOptions.None,
                                    textColor: PrintTemplateHelper.ToPrintColor(x.Colors.Foreground).IsDarkerThan(70) ? Seldavio.Services.Printing.PrintColor.Black : PrintTemplateHelper.ToPrintColor(x.Colors.Foreground));
                                return new PrintTableCell(x.Coordinate.Col, x.Coordinate.Row, paragraph, columnSpan: x.Coordinate.ColSpan, rowSpan: x.Coordinate.RowSpan, color: PrintTemplateHelper.ToPrintColor(x.Colors.Background), border: x.Border ? PrintBorderSide.Bottom | PrintBorderSide.Top | PrintBorderSide.Left | PrintBorderSide.Right : PrintBorderSide.None);
                            }).ToArray();
                            // The column count is the largest column index plus one; for example,
                            // a highest index of 4 gives 5 columns.
                            var columns = items.Max(x => x.Column) + 1;
                            var width = new float[columns];
                            for (var i = 0; i < columns; i++)
                            {
                                // Each column's width is the longest text-length-per-span among
                                // the cells the filter matches, clamped to the range 5 to 15. For
                                // example, a single-span cell of 20 characters gives 15, and a
                                // column with no match gives 0, raised to 5.
                                var col = items.Where(x => x.Column - (x.ColumnSpan - 1) >= i && x.Column + x.ColumnSpan - 1 <= i).Select(x => x.Paragraph.Text.Length / x.ColumnSpan).OrderByDescending(x => x).FirstOrDefault();
                                width[i] = Math.Min(15, Math.Max(5, col));
                            }
                            silSection.Append(new PrintTable(width.Select(x => new PrintColumn(x)).ToArray(), items));
                        }
                    }
                    // Header and footer are built last from the same translator, label and
                    // settings. Their images join the shared list, so the model gets every image
                    // in one list.
                    var headerAndFooter = PrintTemplateHelper.GetHeaderAndFooter(editorContent, translator, label, licenseService, settings);
                    images.AddRange(headerAndFooter.Images);
                    return new FlexiblePrintDocumentModel(settings, headerAndFooter.PageHeader, headerAndFooter.PageFooter, new PrintHeader(label), fileService.Build(), images).AsSuccess();
                }
                catch (Exception e)
                {
                    logger.Error(e);
                    return e.Message.AsFail<FlexiblePrintDocumentModel>();
                }
            }

            /// <summary>
            /// Returns a deferred result instead of a plain value. The window starts from the
            /// stored settings, or from the defaults when none are stored. When it closes, the
            /// deferred completes with the window's result, and only a successful result is saved
            /// back under the settings key.
            /// </summary>
            protected override Seldavio.Toolbox.Threads.IDeferred<ITryResult<RiskAssessmentPrintSettings>> GetSettings()
            {
                var r = new Deferred<ITryResult<RiskAssessmentPrintSettings>>();
                var setting = userHostVariableService.GetObjectOrDefault(SETTINGS_KEY, () => RiskAssessmentPrintSettings.Default);
                var win = new RiskAssessmentPrintSettingsWindow(uiTranslator, userHostVariableService, setting);
                win.Closed += (s, e) =>
                {
                    r.Complete(win.Result);
                };
                // ShowDialog is modal, so it returns only after the window has closed, by which
                // time the Closed handler has completed the deferred.
                win.ShowDialog();
                r.AddCallback(res =>
                {
                    if (res.Success)
                    {
                        userHostVariableService.SetObject(SETTINGS_KEY, res.Value);
                    }
                });
                return r;
            }

            /// <summary>
            /// Settings dialog that combines the shared page, font, image and language editors with
            /// two toggles, one for risk matrices and one for alert flags.
            /// </summary>
            private sealed class RiskAssessmentPrintSettingsWindow : PrintSettingsWindowBase<RiskAssessmentPrintSettings>
            {
                private readonly IEditSettings<IPrintSettingsFont> fontSettings;
                private readonly IEditSettings<IPrintSettingsImages> imageSettings;
                private readonly IEditSettings<IPrintSettingsPage> pageSettings;
                private readonly IEditSettings<IPrintSettingsLanguage> languageSettings;
                private readonly IEditSettings<IPrintSettingsLanguage> includeComments;
                private readonly CeToggleButton chkMatrix;
                private readonly CeToggleButton chkAlertFlags;

                /// <summary>
                /// Minimal settings holder: it keeps the value it was created with and returns it
                /// from GetCurrent.
                /// </summary>
                private sealed class Default<T> : IEditSettings<T>
                {
                    private T current;

                    public Default(T initial)
                    {
                        this.current = initial;
                    }

                    public T GetCurrent() => current;
                }

                public ITryResult<RiskAssessmentPrintSettings> Result
                {
                    get;
                    private set;
                }

                /// <summary>
                /// The editors are created from the initial settings, so the dialog opens showing
                /// the user's last confirmed choices. Window size and position are restored through
                /// a key shared with the default print settings window.
                /// </summary>
                public RiskAssessmentPrintSettingsWindow(IUITranslator translator, IUserHostVariableService userHostVariableService, RiskAssessmentPrintSettings initialSettings)
                    : base(translator)
                {
                    this.pageSettings = AddEditorPageSettings(initialSettings);
                    this.fontSettings = AddEditorFontSettings(initialSettings);
                    this.imageSettings = AddEditorImageSettings(initialSettings);
                    this.languageSettings = AddEdiorLanguageSettings(initialSettings);

                    // The toggle's own controller label is empty; its visible caption comes from
                    // the AddControl call below, and its initial state comes from the initial
                    // settings.
                    this.chkMatrix = new CeToggleButton(new CeToggleButtonController(TString.Empty, translator, notused => { }), WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton), initialSettings.IncludeRiskMatrix)
                    {
                        HorizontalAlignment = HorizontalAlignment.Left
                    };
                    this.chkAlertFlags = new CeToggleButton(new CeToggleButtonController(TString.Empty, translator, notused => { }), WpfStylist.VisualTheme.GetStyle(CeVisualElement.ToggleButton), initialSettings.IncludeAlertFlags)
                    {
                        HorizontalAlignment = HorizontalAlignment.Left
                    };

                    AddControl("Inkludera riskmatriser¤", chkMatrix, 8f);
                    AddControl("Inkludera färgkoder¤", chkAlertFlags, 8f);

                    // The result starts as failed, so closing the window any way other than OK
                    // leaves the caller with a failure and no settings are saved.
                    this.Result = TryResult<RiskAssessmentPrintSettings>.Fail;
                    this.InitWindowSizeAndLocation(userHostVariableService, "DefaultPrintSettingsWindow");
                    this.Title = translator.Translate("Skriv ut¤åtgärd för att skriva ut på papper");
                }

                /// <summary>
                /// Reads the current value from every editor and toggle, and always passes false
                /// for original measures. The new settings become the successful result, and
                /// closing the window then completes the caller's deferred through the Closed
                /// handler.
                /// </summary>
                protected override void OnOk()
                {
                    var images = imageSettings.GetCurrent();
                    var page = pageSettings.GetCurrent();
                    var settings = new RiskAssessmentPrintSettings(page.PageSetup, fontSettings.GetCurrent().FontScale, images.PrintImages, images.ImageColorType, images.ImageSize, languageSettings.GetCurrent().Language, page.HideHeader, page.HideFooter, chkMatrix.IsChecked, chkAlertFlags.IsChecked, false);
                    this.Result = TryResult<RiskAssessmentPrintSettings>.GetSuccess(settings);
                    this.Close();
                }
            }
        }
    }
}
