/*
 * Offers the declaration-of-conformity printout for a document when the declaration form manager
 * returns a visible form for it. The provider holds the same kind of service set as the control
 * report provider, plus the form manager. It resolves every instance only when printouts are
 * requested, and hands them to a form printout together with the form, a translatable title and
 * its own settings key. When the lookup fails or the form is hidden, it returns an empty array
 * instead.
 */
using System.Collections.Generic;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization;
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
using Seldavio.UI.Wpf.GenericForms;
using Seldavio.UI.Wpf.ReadModel;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;

namespace Seldavio.Printing.Four.Templates
{
    /// <summary>
    /// A printout provider for the declaration of conformity printout.
    /// </summary>
    [AutoRegister]
    public sealed class DeclarationOfConformityPrintoutProvider : IPrintoutProvider
    {
        /// <summary>
        /// Source of the declaration form; it is asked again each time printouts are listed.
        /// </summary>
        private IC<IDeclarationFormManager> declarationFormManager;
        private IC<IPdfFactory> pdfFactory;
        private IC<IMessageViewer> messageViewer;
        private IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer;
        private IC<IDispatcher> dispatcher;
        private IC<IClientStatusService> clientStatusService;
        private IC<IUserHostVariableService> userHostVariableService;
        private IC<IUITranslator> translator;
        private IC<ITranslatorManager> translatorManager;
        private IC<ILicenseService> licenseService;
        /// <summary>
        /// Sort position 400, a lower value than the control report provider's 500.
        /// </summary>
        private const int SORT_ORDER = 400;
        /// <summary>
        /// Settings key passed to the form printout, so its print settings are stored apart from
        /// the control report's.
        /// </summary>
        private const string SETTINGS_KEY = "declarationPrintSettings";

        public DeclarationOfConformityPrintoutProvider(
            IC<IDeclarationFormManager> declarationFormManager,
            IC<IPdfFactory> pdfFactory,
            IC<IMessageViewer> messageViewer,
            IC<IWpfBinaryPrintDocumentViewerManager> printDocumentViewer,
            IC<IDispatcher> dispatcher,
            IC<IClientStatusService> clientStatusService,
            IC<IUserHostVariableService> userHostVariableService,
            IC<IUITranslator> translator,
            IC<ITranslatorManager> translatorManager,
            IC<ILicenseService> licenseService)
        {
            this.declarationFormManager = declarationFormManager;
            this.pdfFactory = pdfFactory;
            this.messageViewer = messageViewer;
            this.printDocumentViewer = printDocumentViewer;
            this.dispatcher = dispatcher;
            this.clientStatusService = clientStatusService;
            this.userHostVariableService = userHostVariableService;
            this.translator = translator;
            this.translatorManager = translatorManager;
            this.licenseService = licenseService;
        }

        IReadOnlyList<IPrintout> IPrintoutProvider.GetAvailablePrintouts(IEditorContent editorContent)
        {
            // The form is looked up for the current document on every call rather than cached.
            var result = this.declarationFormManager.Instance.GetDeclarationForm(editorContent.Document);

            // A failed lookup and a form that is not visible both give no printout; Value is read
            // only after IsSuccess has passed.
            if (!result.IsSuccess() || !result.Value.Visible)
                return EmptyArray<IPrintout>.Value;

            // Exactly one printout, wrapped in a one-element array; the editor handle is passed
            // along with the service instances resolved here.
            return new FormPrintout(
                result.Value,
                "Försäkran¤".ToTranslatable(),
                SETTINGS_KEY,
                editorContent,
                SORT_ORDER,
                this.pdfFactory.Instance,
                this.messageViewer.Instance,
                this.printDocumentViewer.Instance,
                this.dispatcher.Instance,
                this.clientStatusService.Instance,
                this.userHostVariableService.Instance,
                this.translator.Instance,
                this.translatorManager.Instance,
                editorContent.Handle,
                this.licenseService.Instance)
            .ToSingleElementArray();
        }
    }
}
