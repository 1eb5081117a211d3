/*
 * Opens the risk assessment editor as a modal window and reports its outcome as a deferred result.
 * Each call takes the current services from their IC wrappers and builds a new
 * RiskAssessmentWindow. Because ShowDialog blocks until the window closes, the returned deferred
 * has already been completed with the window's result when the caller receives it.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;

namespace Seldavio.Risks.Editor;

[AutoRegister]
public sealed class RiskAssessmentEditorService : IRiskAssessmentEditorService
{
    private IC<IUITranslator> translator;
    private IC<IMessageViewer> messageViewer;
    private IC<IUserHostVariableService> userHostVariableService;
    private IC<IDispatcher> dispatcher;
    private IC<ISuspendableInformationService> suspendableInformationService;

    public RiskAssessmentEditorService(IC<IUITranslator> translator, IC<IMessageViewer> messageViewer,
        IC<IUserHostVariableService> userHostVariableService, IC<IDispatcher> dispatcher,
        IC<ISuspendableInformationService> suspendableInformationService)
    {
        this.translator = translator;
        this.messageViewer = messageViewer;
        this.userHostVariableService = userHostVariableService;
        this.dispatcher = dispatcher;
        this.suspendableInformationService = suspendableInformationService;
    }

    IDeferred<ITryResult<IRiskAssessment>> IRiskAssessmentEditorService.EditAssessment(
        IRiskAssessmentEditorController controller)
    {
        var win = new RiskAssessmentWindow(controller, translator.Instance, messageViewer.Instance,
            userHostVariableService.Instance, dispatcher.Instance, suspendableInformationService.Instance);
        var result = new Deferred<ITryResult<IRiskAssessment>>();
        // Blocks until the user closes the window, so win.result is read only after editing ends.
        win.ShowDialog();
        result.Complete(win.result);
        return result;
    }
}
