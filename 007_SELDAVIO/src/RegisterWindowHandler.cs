/*
 * Opens the registration content on the start page the first time a license-state notification
 * reports a missing license key for a user who has not been onboarded. The created content is kept
 * in a field and updated when the user language changes. When signup completes it is disposed and
 * the start page is refreshed. Services are held as IC wrappers, and their Instance values are
 * read only when the content is built.
 */
using Seldavio.Licenses;
using Seldavio.Licensing;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using System;
using Seldavio.Globalization;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.StartPage;

namespace Seldavio
{
    /// <summary>
    /// Handles initial registration
    /// </summary>
    [Seldavio.Toolbox.WorkInProgress.RefactorNote("Borde denna ligga i License-namespacet?")]
    [AutoRegister]
    public sealed class RegisterWindowHandler : ILicenseStateChangeListner, IUserLanguageChangeListner
    {
        private readonly IC<IDispatcher> Dispatcher;
        private readonly IC<IUITranslator> Translator;
        private readonly IC<ILicenseService> LicenseService;
        private readonly IC<ILicenseSettingsService> LicenseSettingsService;
        private readonly IC<ILicenseSettingsEditService> LicenseSettingsEditService;
        private readonly IC<IStartPageContentService> StartPageContentService;
        private readonly IC<IUserLanguagePreferences> UserLanguagePreferences;

        /// <summary>
        /// Starts true and is cleared before the content is shown, so at most one automatic display
        /// happens per handler instance, whatever later notifications report.
        /// </summary>
        private bool allowAutoShowRegisterWindow;

        // Added as an instance variable to prevent it to be cleaned up by the GC (if no other object holds a ref to it)
        private StartPageRegisterContent? content;

        public RegisterWindowHandler(
            IC<IDispatcher> dispatcher,
            IC<IUITranslator> translator,
            IC<ILicenseService> licenseService,
            IC<ILicenseSettingsService> licenseSettingsService,
            IC<ILicenseSettingsEditService> licenseSettingsEditService,
            IC<IStartPageContentService> startPageContentService,
            IC<IUserLanguagePreferences> userLanguagePreferences)
        {
            Dispatcher = dispatcher;
            Translator = translator;
            LicenseService = licenseService;
            LicenseSettingsService = licenseSettingsService;
            LicenseSettingsEditService = licenseSettingsEditService;
            StartPageContentService = startPageContentService;
            UserLanguagePreferences = userLanguagePreferences;
            allowAutoShowRegisterWindow = true;
        }

        void ILicenseStateChangeListner.LicenseStateChanged(bool lockVerified, LicenseCheckState licenseCheckState)
        {
            // The flag check, the flag clearing and the content creation all run inside the
            // dispatcher's Invoke, keeping them on the dispatcher thread.
            Dispatcher.Instance.Invoke(() =>
            {
                if (allowAutoShowRegisterWindow)
                {
                    // Show only the first time
                    if (licenseCheckState.LicenseStatus == LicenseValidationStatus.MissingLicenseKey && !licenseCheckState.HasBeenOnboarded)
                    {
                        allowAutoShowRegisterWindow = false;
                        ShowRegisterWindow();
                    }
                }
            });
        }

        /// <summary>
        /// Reports int.MaxValue as this listener's sort order, the largest value the type allows.
        /// </summary>
        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // The field is not cleared after signup, so the IsDisposed check is what stops
            // language updates from reaching content that has already been disposed; before the
            // first display the field is null and nothing happens.
            if (content != null && !content.IsDisposed)
            {
                content.UpdateLanguage();
            }
        }

        private void ShowRegisterWindow()
        {
            var spContentService = StartPageContentService.Instance;
            content = new StartPageRegisterContent(
                Dispatcher.Instance,
                Translator.Instance,
                LicenseService.Instance,
                LicenseSettingsService.Instance,
                LicenseSettingsEditService.Instance,
                spContentService,
                UserLanguagePreferences.Instance
            );

            // On signup the content is disposed, and then the same start page service instance it
            // was added to is refreshed.
            content.SignupCompleted += (sender, e) =>
            {
                ((IDisposable)content).Dispose();
                spContentService.Refresh();
            };

            spContentService.AddToStack(content);
        }

    }

}
