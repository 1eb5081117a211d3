/*
 * Shows a translated message box on the dispatcher and returns a deferred that completes with
 * ZenonEmpty.Empty once CeMessageBox.Show returns inside that dispatcher call.
 */
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.QuestionResolvers;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf {
	[AutoRegister]
	public sealed class WpfMessageViewer : IMessageViewer {
		private readonly IC<IUITranslator> translator;
		private readonly IC<IDispatcher> dipatcher;

		public WpfMessageViewer(IC<IUITranslator> translator, IC<IDispatcher> dipatcher) {
			this.translator = translator;
			this.dipatcher = dipatcher;
		}

		IDeferred<ZenonEmpty> IMessageViewer.ShowMessage(TString message) {
			Deferred<ZenonEmpty> def = new Deferred<ZenonEmpty>();
			dipatcher.Instance.Invoke(()  => {
				// A null message passes null text to the box rather than throwing here.
				CeMessageBox.Show(message?.Translate(translator.Instance));
				def.Complete(ZenonEmpty.Empty);
			});
			return def;
		}
	}
}
