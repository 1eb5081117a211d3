/*
 * Builds the action plan printout from the editor content and the services it needs. The base
 * class receives the fixed translatable title and SORT_ORDER, and the remaining services are kept
 * in fields. Unlike the risk assessment and technical documentation printouts, it also holds the
 * measures filter service and the document service.
 */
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

// The constructor that the provider calls: the printout keeps what it reads when it makes its document,
// and hands its title, sort order and the shared printing services to PrintoutBase.

public sealed partial class MeasuresPrintoutProvider
{
    private sealed partial class MeasurePrintout
    {
        /// <summary>
        /// editorContent.Handle is read in the base call, so a null editorContent throws before any
        /// field is set.
        /// </summary>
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
            // The service itself is stored, not a copy of its filter settings, so whatever filters
            // it holds when it is read are the ones that apply.
            this.measuresFilterService = measuresFilterService;
        }
    }
}
