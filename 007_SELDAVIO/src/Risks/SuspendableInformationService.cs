/*
 * Shows an informational dialog unless the user has suppressed it recently, storing that choice
 * per message key as a timestamp in user host variables. Both overloads read the stored time,
 * which defaults to DateTime.MinValue, and stay silent while that time plus the timeout is still
 * in the future. Otherwise they show the window modally and store the current time if the
 * don't-show-again box was ticked. The returned deferred is completed before it is returned,
 * because ShowDialog blocks until the window closes.
 */
using Seldavio.Globalization;
using Seldavio.Services;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using System;
using System.Windows;

namespace Seldavio.Risks {
	[AutoRegister]
	public sealed class SuspendableInformationService : ISuspendableInformationService {
		public SuspendableInformationService(IC<IUserHostVariableService> userHostVariableService, IC<IUITranslator> translator) {
			this.userHostVariableService = userHostVariableService;
			this.translator = translator;
		}

		IDeferred<ZenonEmpty> ISuspendableInformationService.ShowInformation(
			Window parent,
			string messageKey,
			TString message,
			TimeSpan suspendTimeOut
		) {
			var deferred = new Deferred<ZenonEmpty>();
			var userHostVariableService = this.userHostVariableService.Instance;
			var showAgain = userHostVariableService.GetObjectOrDefault(
				messageKey,
				() => DateTime.MinValue
			);
			// Example: a time stored at 10:00 with a 24-hour timeout stays silent until 10:00 the
			// next day. The MinValue default is never suppressed.
			if (showAgain.Add(suspendTimeOut) > DateTime.Now) {
				deferred.Complete(ZenonEmpty.Empty);
			} else {
				var window = new PLrInfoWindow(translator.Instance, message) {
					Owner = parent,
					WindowStartupLocation = WindowStartupLocation.CenterOwner
				};

				window.ShowDialog();

				if (window.DontShowAgainChecked) {
					userHostVariableService.SetObject(messageKey, DateTime.Now);
				}

				deferred.Complete(ZenonEmpty.Empty);
			}

			return deferred;
		}

		public IDeferred<ZenonEmpty> ShowInformation(Window? parent, Window Main, string messageKey,
			TimeSpan suspendTimeOut) {
			var deferred = new Deferred<ZenonEmpty>();
			var userHostVariableService = this.userHostVariableService.Instance;
			var showAgain = userHostVariableService.GetObjectOrDefault(
				messageKey,
				() => DateTime.MinValue
			);
			if (showAgain.Add(suspendTimeOut) > DateTime.Now) {
				deferred.Complete(ZenonEmpty.Empty);
			} else {
				if (parent != null) { Main.Owner = parent; }

				Main.WindowStartupLocation = WindowStartupLocation.CenterOwner;

				Main.ShowDialog();

				// A window that does not implement ISuspendableInformationWindow can never be
				// suppressed.
				if (Main is ISuspendableInformationWindow check && check.DontShowAgainChecked) {
					userHostVariableService.SetObject(messageKey, DateTime.Now);
				}

				deferred.Complete(ZenonEmpty.Empty);
			}

			return deferred;
		}

		private IC<IUserHostVariableService> userHostVariableService;
		private IC<IUITranslator> translator;
	}
}
