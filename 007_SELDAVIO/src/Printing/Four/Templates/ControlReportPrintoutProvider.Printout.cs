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

public sealed partial class ControlReportPrintoutProvider
{
    private sealed partial class ControlReportPrintout
    {
        /// <summary>
        /// Title and sort order come from the caller, so this one class can serve several control
        /// reports. The report, translators, licence and host-variable services are kept for
        /// building the document and its settings.
        /// </summary>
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
