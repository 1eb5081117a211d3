/*
 * Shows a schema risk item's directive text in a single help window built on HelpWindowBase, which
 * owns the window, its threading and its lifetime. Update and Close from IDirectiveViewerService
 * pass straight to the base class's Update and CloseWindowIfOpen. The base class in turn calls
 * back into CreateWindow and UpdateWindow here.
 */
using Seldavio.Document.Model.Schema;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Resources;
using System.Windows;

namespace Seldavio
{
    [Seldavio.Toolbox.IOC.AutoRegister]
    public sealed class DirectiveViewerService : HelpWindowBase<DirectiveTextWindow, ISchemaRiskItem>, IDirectiveViewerService
    {
        private IC<UI.Wpf.IUITranslator> uiTranslator;
        private IC<IUserLanguagePreferences> userLanguagePreferences;
        private IC<Document.Model.Schema.IRiskItemTypeManager> riskItemTypeManager;
        private IC<Services.IUserHostVariableService> userHostVariableService;

        public DirectiveViewerService(
            IC<UI.Wpf.IUITranslator> uiTranslator,
            IC<IUserLanguagePreferences> userLanguagePreferences,
            IC<Document.Model.Schema.IRiskItemTypeManager> riskItemTypeManager,
            IC<Services.IUserHostVariableService> userHostVariableService,
            IC<IDispatcher> dispatcher,
            IWpfApplicationActivationService wpfApplicationActivationService)
            : base(userHostVariableService, dispatcher, wpfApplicationActivationService)
        {
            this.uiTranslator = uiTranslator;
            this.userLanguagePreferences = userLanguagePreferences;
            this.riskItemTypeManager = riskItemTypeManager;
            this.userHostVariableService = userHostVariableService;
        }

        /// <summary>
        /// Called by the base only when no usable window exists. The data argument is not used
        /// here, because the content is set afterwards through UpdateWindow.
        /// </summary>
        protected override DirectiveTextWindow CreateWindow(Document.Model.Schema.ISchemaRiskItem data)
        {
            return new DirectiveTextWindow(this.uiTranslator.Instance, userLanguagePreferences.Instance, riskItemTypeManager.Instance, userHostVariableService.Instance);
        }

        /// <summary>
        /// The base also calls this when the user language changes, passing the last data again, so
        /// window.Update must be able to re-render the same item.
        /// </summary>
        protected override void UpdateWindow(DirectiveTextWindow window, ISchemaRiskItem data)
        {
            window.Update(data);
        }

        IDeferred<ZenonEmpty> IDirectiveViewerService.Close()
        {
            return this.CloseWindowIfOpen();
        }

        void IDirectiveViewerService.Update(Document.Model.Schema.ISchemaRiskItem riskItem)
        {
            this.Update(riskItem);
        }
    }
}
