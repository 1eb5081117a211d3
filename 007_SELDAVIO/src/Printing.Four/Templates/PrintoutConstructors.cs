using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Measures.Editor;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;

namespace Seldavio.Printing.Four.Templates;

// The constructors that the printout providers call: each printout keeps what it reads when it makes its document,
// and hands its title, sort order and the shared printing services to PrintoutBase.

public sealed partial class TechnicalDocumentationPrintoutProvider
{
    private sealed partial class TechnicalDocumentationPrintout
    {
        public TechnicalDocumentationPrintout(IEditorContent editorContent, IUITranslator uiTranslator, ITranslatorManager translatorManager, IPdfFactory pdfFactory,
            IMessageViewer messageViewer, IWpfBinaryPrintDocumentViewerManager viewer, IDispatcher dispatcher, IClientStatusService clientStatusService,
            IPropertyMetadataResolverManager metaResolverManager, IUserHostVariableService userHostVariableService, ILicenseService licenseService)
            : base("Sammanställning av teknisk dokumentation¤".ToTranslatable(), SORT_ORDER, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.editorContent = editorContent;
            this.uiTranslator = uiTranslator;
            this.translatorManager = translatorManager;
            this.metaResolverManager = metaResolverManager;
            this.userHostVariableService = userHostVariableService;
            this.licenseService = licenseService;
        }
    }
}

public sealed partial class RiskAssessmentPrintoutProvider
{
    private sealed partial class RiskAssessmentPrintout
    {
        public RiskAssessmentPrintout(IEditorContent editorContent, IUITranslator uiTranslator, ITranslatorManager translatorManager, IPdfFactory pdfFactory,
            IMessageViewer messageViewer, IWpfBinaryPrintDocumentViewerManager viewer, IDispatcher dispatcher, IClientStatusService clientStatusService,
            IPropertyMetadataResolverManager metaResolverManager, Document.Model.Schema.IRiskItemsSchemaManager schemaManager, IUserHostVariableService userHostVariableService, ILicenseService licenseService)
            : base("Riskbedömning¤".ToTranslatable(), SORT_ORDER, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.editorContent = editorContent;
            this.uiTranslator = uiTranslator;
            this.translatorManager = translatorManager;
            this.metaResolverManager = metaResolverManager;
            this.schemaManager = schemaManager;
            this.userHostVariableService = userHostVariableService;
            this.licenseService = licenseService;
        }
    }
}

public sealed partial class MeasuresPrintoutProvider
{
    private sealed partial class MeasurePrintout
    {
        public MeasurePrintout(IEditorContent editorContent, IUITranslator translator, ITranslatorManager translatorManager, IPdfFactory pdfFactory,
            IMessageViewer messageViewer, IWpfBinaryPrintDocumentViewerManager viewer, IDispatcher dispatcher, IClientStatusService clientStatusService,
            IPropertyMetadataResolverManager propertyMetadataResolverManager, IUserHostVariableService userHostVariableService, IDocumentService documentService,
            ILicenseService licenseService, IMeasuresFilterService measuresFilterService)
            : base("Åtgärdsplan¤".ToTranslatable(), SORT_ORDER, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.editorContent = editorContent;
            this.translator = translator;
            this.translatorManager = translatorManager;
            this.propertyMetadataResolverManager = propertyMetadataResolverManager;
            this.userHostVariableService = userHostVariableService;
            this.documentService = documentService;
            this.licenseService = licenseService;
            this.measuresFilterService = measuresFilterService;
        }
    }
}

public sealed partial class ControlReportPrintoutProvider
{
    private sealed partial class ControlReportPrintout
    {
        public ControlReportPrintout(IGenericControlReport controlReport, IEditorContent editorContent, TString title, int sortOrder, IPdfFactory pdfFactory,
            IMessageViewer messageViewer, IWpfBinaryPrintDocumentViewerManager viewer, IUITranslator translator, ITranslatorManager translatorManager,
            IDispatcher dispatcher, IClientStatusService clientStatusService, IUserHostVariableService userHostVariableService, ILicenseService licenseService)
            : base(title, sortOrder, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.controlReport = controlReport;
            this.editorContent = editorContent;
            this.translator = translator;
            this.translatorManager = translatorManager;
            this.userHostVariableService = userHostVariableService;
            this.licenseService = licenseService;
        }
    }
}

public sealed partial class CESignPrintoutProvider
{
    private sealed partial class CESignPrintout
    {
        public CESignPrintout(IUITranslator translator, IUserHostVariableService userHostVariableService, IPdfFactory pdfFactory, IMessageViewer messageViewer,
            IWpfBinaryPrintDocumentViewerManager viewer, IDispatcher dispatcher, IClientStatusService clientStatusService, IEditorContent editorContent, ITranslatorManager translatorManager)
            : base("CE-skylt/maskinskylt, layoutförslag¤".ToTranslatable(), SORT_ORDER, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.translator = translator;
            this.userHostVariableService = userHostVariableService;
            this.editorContent = editorContent;
            this.translatorManager = translatorManager;
        }
    }
}

public sealed partial class LiftingEquipmentPrintoutProvider
{
    private sealed partial class LiftingEquipmentReportPrintout
    {
        public LiftingEquipmentReportPrintout(IEditorContent editorContent, TString title, int sortOrder, IPdfFactory pdfFactory, IMessageViewer messageViewer,
            IWpfBinaryPrintDocumentViewerManager viewer, IUITranslator translator, ITranslatorManager translatorManager, IDispatcher dispatcher,
            IClientStatusService clientStatusService, IUserHostVariableService userHostVariableService, ILicenseService licenseService)
            : base(title, sortOrder, pdfFactory, messageViewer, viewer, dispatcher, clientStatusService, editorContent.Handle)
        {
            this.editorContent = editorContent;
            this.title = title;
            this.translator = translator;
            this.translatorManager = translatorManager;
            this.userHostVariableService = userHostVariableService;
            this.licenseService = licenseService;
        }
    }
}
