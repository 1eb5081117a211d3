/*
 * Supplies the start page with one about panel, built lazily on the first content request and
 * reused afterwards. Building it subscribes to the updater's availability event and records
 * whether an update is already available. The event handler runs on the dispatcher, marks the
 * panel once and asks the start page content service to refresh. Language changes retranslate the
 * panel only after it exists.
 */
using System.Collections.Generic;

using Seldavio.ClickOnceUpdater;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.StartPage;

namespace Seldavio.StartPage
{
    [AutoRegister]
    public sealed class AboutStartPageProvider : IStartPageContentProvider, IUserLanguageChangeListner
    {
        private readonly IC<IUITranslator> translator;
        private readonly IC<IDispatcher> dispatcher;
        private readonly IC<IClickOnceUpdater> clickOnceUpdater;
        private readonly IC<IStartPageContentService> startPageContentService;

        internal const string ID = "AboutStartPageProvider";

        /// <summary>
        /// Null until GetContent first runs, and the guard that keeps the updater event subscribed
        /// only once.
        /// </summary>
        private AboutStartPageContent content;

        public AboutStartPageProvider(IC<IUITranslator> translator, IC<IDispatcher> dispatcher, IC<IClickOnceUpdater> clickOnceUpdater, IC<IStartPageContentService> startPageContentService)
        {
            this.translator = translator;
            this.dispatcher = dispatcher;
            this.clickOnceUpdater = clickOnceUpdater;
            this.startPageContentService = startPageContentService;
        }

        private AboutStartPageContent GetOrCreateContent()
        {
            if (content != null)
            {
                return content;
            }

            content = new AboutStartPageContent(translator.Instance, dispatcher.Instance, clickOnceUpdater.Instance);
            // Subscribing before the current state is queried means an update signalled after the
            // query still reaches the handler.
            clickOnceUpdater.Instance.UpdateIsAvailable += UpdateAvailable;

            content.HasUpdateAvailable = clickOnceUpdater.Instance.IsUpdateAvailable();

            return content;
        }

        private void UpdateAvailable(object sender, System.EventArgs e)
        {
            // The content is changed only through the dispatcher, whatever thread raises the
            // event.
            dispatcher.Instance.Invoke(() =>
            {
                if (content != null)
                {
                    // Only the first notification changes the panel and triggers a refresh, so
                    // later ones are ignored.
                    if (!content.HasUpdateAvailable)
                    {
                        content.SetUpdateAvailable();

                        startPageContentService?.Instance.Refresh();
                    }
                }
            });
        }

        IReadOnlyList<IStartPageContent> IStartPageContentProvider.GetContent()
        {
            return GetOrCreateContent().ToSingleElementArray();
        }

        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(Globalization.LanguageEnum newLanguage)
        {
            // Before the first GetContent there is no panel, so nothing is updated.
            content?.UpdateLanguage();
        }
    }
}
