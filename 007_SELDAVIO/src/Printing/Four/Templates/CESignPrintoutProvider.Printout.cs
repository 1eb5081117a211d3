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

public sealed partial class CESignPrintoutProvider
{
    private sealed partial class CESignPrintout
    {
        /// <summary>
        /// editorContent is kept whole, not just its Document, so GetDocumentData reads the
        /// document at print time and reaches its ImmutableDataManager for the logo. The title and
        /// SORT_ORDER are fixed for this printout.
        /// </summary>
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
