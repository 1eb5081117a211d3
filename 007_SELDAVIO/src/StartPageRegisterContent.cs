/*
 * Adapts RegisterControl to the start page as stackable content. It creates the control lazily on
 * the dispatcher thread and forwards the control's outcomes. Signup completion is raised again on
 * the dispatcher as this object's SignupCompleted. Cancellation disposes this wrapper and asks the
 * start page service to refresh. Language changes are passed on to the control once it exists.
 */
#nullable enable

using System;
using System.Windows.Controls;
using Seldavio.Licenses;
using Seldavio.Settings;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio
{
    public sealed class StartPageRegisterContent : IStartPageStackableContent, IPageElement, ICeWpfControl, IDisposable
    {
        private readonly IDispatcher dispatcher;
        private readonly IUITranslator translator;
        private readonly ILicenseService licenseService;
        private readonly ILicenseSettingsService licenseSettingsService;
        private readonly ILicenseSettingsEditService licenseSettingsEditService;
        private readonly IStartPageContentService startPageContentService;
        private readonly IUserLanguagePreferences userLanguagePreferences;

        private RegisterControl? pageControl;

        public event EventHandler? SignupCompleted;

        public StartPageRegisterContent(IDispatcher dispatcher, IUITranslator translator, ILicenseService licenseService, ILicenseSettingsService licenseSettingsService, ILicenseSettingsEditService licenseSettingsEditService, IStartPageContentService startPageContentService, IUserLanguagePreferences userLanguagePreferences)
        {
            this.dispatcher = dispatcher;
            this.translator = translator;
            this.licenseService = licenseService;
            this.licenseSettingsService = licenseSettingsService;
            this.licenseSettingsEditService = licenseSettingsEditService;
            this.startPageContentService = startPageContentService;
            this.userLanguagePreferences = userLanguagePreferences;
        }

        /// <summary>
        /// Guards Dispose so that a second call does nothing. Once this is set, pageControl has
        /// been disposed and set to null.
        /// </summary>
        public bool IsDisposed { get; private set; }

        void IDisposable.Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;

                if (pageControl != null)
                {
                    pageControl.Dispose();
                    pageControl = null;
                }
            }
        }

        /// <summary>
        /// Creates the control at most once while pageControl is null. After Dispose clears it, a
        /// later GetControl builds a new one.
        /// </summary>
        private void CreateControl()
        {
            if (pageControl == null)
            {
                pageControl = new RegisterControl(translator,
                    licenseService, licenseSettingsService, licenseSettingsEditService, userLanguagePreferences);
                pageControl.SignupCompleted += (sender, e) => dispatcher.Invoke(() =>
                {
                    // The event is raised with null args through default, so handlers must not
                    // rely on them.
                    SignupCompleted?.Invoke(this, default);
                });
                pageControl.SignupCancelled += (sender, e) => dispatcher.Invoke(() =>
                {
                    ((IDisposable)this).Dispose();
                    startPageContentService.Refresh();
                    });
            }
        }

        IDeferred<System.Windows.Controls.Control> IStartPageStackableContent.GetControl()
        {
            // The deferred is completed inside dispatcher.Invoke, so the control is created and
            // handed over on the dispatcher thread even when GetControl is called from another
            // thread.
            var deferred = new Deferred<Control>();
            dispatcher.Invoke(() =>
            {
                CreateControl();
                deferred.Complete(pageControl);
            });
            return deferred;
        }

        void IPageElement.OnHide()
        {
        }

        void IPageElement.OnShow()
        {
        }

        /// <summary>
        /// Leaving the start page is never blocked by this content.
        /// </summary>
        bool IStartPageStackableContent.QueryLeave() => true;

        internal void UpdateLanguage()
        {
            // Does nothing before the control has been created or after it has been disposed.
            this.pageControl?.UpdateLanguage();
        }
    }
}
