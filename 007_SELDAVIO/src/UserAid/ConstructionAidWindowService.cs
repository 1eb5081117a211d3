/*
 * Opens one shared user-aid window on the dispatcher thread and returns a deferred that completes
 * when that window closes. The window opens only when LockVerified is true; otherwise a translated
 * message box is shown instead. The window is cached until its Closed handler clears it, and
 * language changes are passed on to whichever window is open.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Services.License;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.QuestionResolvers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio.UserAid
{
    [AutoRegister]
    public sealed class ConstructionAidWindowService : IConstructionAidWindowService, IUserLanguageChangeListner
    {
        private readonly IC<IDispatcher> dispatcher;
        private readonly IC<IUITranslator> uiTranslator;
        private readonly IC<ILicenseSettingsService> licenseSettingsService;
        private IC<ILockVerificationService> rc;
        private UserAidWindow? userAidWindow;
        public ConstructionAidWindowService(
            IC<IDispatcher> dispatcher,
            IC<IUITranslator> uiTranslator,
            IC<ILockVerificationService> lockVerifiedService,
            IC<ILicenseSettingsService> licenseSettingsService)
        {
            this.rc = lockVerifiedService;
            this.dispatcher = dispatcher;
            this.uiTranslator = uiTranslator;
            this.licenseSettingsService = licenseSettingsService;
        }

        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        IDeferred<ZenonEmpty> IConstructionAidWindowService.Open(Window parentWindow)
        {
            // Created outside the dispatcher call so the same object can be returned to the caller
            // and completed later from the Closed handler.
            var did = new Deferred<ZenonEmpty>();

            dispatcher.Instance.Invoke(() =>
            {
                if (rc.Instance.LockVerified)
                {

                    // A new window is built only when none is cached, which is the case on the
                    // first call or after the previous window has closed.
                    if (userAidWindow == null)
                    {
                        userAidWindow = new UserAidWindow(parentWindow, uiTranslator.Instance, licenseSettingsService.Instance);
                    }
                    
                    // Any exception from assigning Owner is discarded, so the window is still
                    // shown.
                    try { userAidWindow.Owner = parentWindow; } catch (Exception) { };
                    // Each call attaches its own handler, so every deferred handed out while this
                    // window is open completes when it closes.
                    userAidWindow.Closed += (s,e) =>
                        {
                            userAidWindow = null;
                            did.Complete(ZenonEmpty.Empty);
                        };

                    // New and reused windows both go through this sequence, which ends with the
                    // window activated.
                    userAidWindow.Hide();
                    userAidWindow.Show();
                    userAidWindow.Activate();
                }
                else
                {
                    CeMessageBox.Show(
                        uiTranslator.Instance.Translate("SELDAVIO arbetar i begränsat läge eftersom ingen giltig licens har hittats¤"));
                }
            });
            return did;
        }

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // Runs on the dispatcher thread; when no window is open, the null-conditional call
            // does nothing.
            dispatcher.Instance.Invoke(() => 
                userAidWindow?.UpdateLanguage());

        }
    }
}
