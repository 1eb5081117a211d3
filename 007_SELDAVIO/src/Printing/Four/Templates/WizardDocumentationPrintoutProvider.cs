/*
 * Supplies wizard printouts on request: ten services arrive through the constructor, each wrapped
 * in IC, and are stored unchanged. The only path is GetPrintout, which reads each wrapper's
 * Instance and passes the results into a new WizardDocumentationPrintout. None of the wrapped
 * services is unwrapped in the constructor, so nothing is read from them until a printout is
 * requested.
 */
using Seldavio.Document.Model.Wizard;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Services;
using Seldavio.Services.Meta;
using Seldavio.Services.Printing;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;

namespace Seldavio.Printing.Four.Templates
{
    [AutoRegister]
    public sealed class WizardDocumentationPrintoutProvider : IWizardPrintoutProvider
    {
        /// <summary>
        /// The wrappers are kept rather than their Instance values; Instance is read again on every
        /// GetPrintout call, not once at construction.
        /// </summary>
        private readonly IC<IPdfFactory> _pdfFactory;
        private readonly IC<IMessageViewer> _messageViewer;
        private readonly IC<IUITranslator> _translator;
        private readonly IC<IWpfBinaryPrintDocumentViewerManager> _wpfBinaryPrintDocumentViewer;
        private readonly IC<IDispatcher> _dispatcher;
        private readonly IC<IClientStatusService> _clientStatusService;
        private readonly IC<IPropertyMetadataResolverManager> _metaResolverManager;
        private readonly IC<IUserHostVariableService> _userHostVariableService;
        private readonly IC<ITranslatorManager> _translatorManager;
        private readonly IC<ILicenseService> _licenseService;

        /// <summary>
        /// Assignment only, with no null checks, so a null wrapper goes unnoticed here and fails
        /// with a NullReferenceException on the first GetPrintout call.
        /// </summary>
        public WizardDocumentationPrintoutProvider(
            IC<IPdfFactory> pdfFactory,
            IC<IMessageViewer> messageViewer,
            IC<IUITranslator> translator,
            IC<IWpfBinaryPrintDocumentViewerManager> wpfBinaryPrintDocumentViewer,
            IC<IDispatcher> dispatcher,
            IC<IClientStatusService> clientStatusService,
            IC<IPropertyMetadataResolverManager> metaResolverManager,
            IC<IUserHostVariableService> userHostVariableService,
            IC<ITranslatorManager> translatorManager,
            IC<ILicenseService> licenseService)
        {
            _pdfFactory = pdfFactory;
            _messageViewer = messageViewer;
            _translator = translator;
            _wpfBinaryPrintDocumentViewer = wpfBinaryPrintDocumentViewer;
            _dispatcher = dispatcher;
            _clientStatusService = clientStatusService;
            _metaResolverManager = metaResolverManager;
            _userHostVariableService = userHostVariableService;
            _translatorManager = translatorManager;
            _licenseService = licenseService;
        }


        /// <summary>
        /// Each call builds a separate printout object; none is cached, so two calls give two
        /// printouts. The argument order is not the field order: translator and translatorManager
        /// come first. It must follow the WizardDocumentationPrintout constructor, so check that
        /// parameter list before reordering.
        /// </summary>
        public IWizardPrintout GetPrintout()
        {
            return new WizardDocumentationPrintout(
                _translator.Instance,
                _translatorManager.Instance,
                _pdfFactory.Instance,
                _messageViewer.Instance,
                _wpfBinaryPrintDocumentViewer.Instance,
                _dispatcher.Instance,
                _clientStatusService.Instance,
                _metaResolverManager.Instance,
                _userHostVariableService.Instance,
                _licenseService.Instance);
        }
    }
}
