/*
 * Supplies a single settings page that embeds the panel of a user-data window for editing lists,
 * and rebuilds that panel when the user's language changes. The page is created lazily on the
 * first GetPages call, so a language change before that does nothing. Each GetContent call builds
 * fresh content that becomes the page's current content, and only that latest content is reloaded
 * on a language change. Saving happens through a commit action added to the settings transaction,
 * which calls SaveAll on the window; the rollback action hands an exception with a cannot-rollback
 * message to FixLater.Get.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.StartPage;

namespace Seldavio
{
    [AutoRegister]
    public sealed class StartPageUserListSettings : ISettingsPageProvider, IUserLanguageChangeListner
    {
        /// <summary>
        /// Lazy, so the page and the services resolved through Instance are built only when first
        /// needed.
        /// </summary>
        private readonly Lazy<StartPageUserListSettingsPage> page;

        public StartPageUserListSettings(IC<IUITranslator> translator, IC<IRiskViewUISettings> userUIPreferences, IC<ILegacyUserDataContainer> legacyUserDataContainer)
        {
            page = new Lazy<StartPageUserListSettingsPage>(() => new StartPageUserListSettingsPage(translator.Instance, userUIPreferences.Instance, legacyUserDataContainer.Instance));
        }

        /// <summary>
        /// Reports the largest possible sort order among language-change listeners.
        /// </summary>
        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        public IReadOnlyList<ISettingsPage> GetPages()
        {
            return page.Value.ToSingleElementArray();
        }

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // Checking IsValueCreated keeps a language change from forcing creation of the page.
            if (page.IsValueCreated)
            {
                page.Value.UpdateLanguage();
            }
        }

        private sealed class StartPageUserListSettingsPageContent : ISettingsPageContent, IDisposable
        {
            private readonly ContentControl content;
            private readonly IUITranslator translator;
            private readonly IRiskViewUISettings userUIPreferences;
            private UserDataWindow window;
            private readonly ILegacyUserDataContainer legacyUserDataContainer;

            public StartPageUserListSettingsPageContent(IUITranslator translator, IRiskViewUISettings userUIPreferences, ILegacyUserDataContainer legacyUserDataContainer)
            {
                this.translator = translator;
                this.userUIPreferences = userUIPreferences;
                this.legacyUserDataContainer = legacyUserDataContainer;
                // The window is loaded with the local reader and writer, and only its
                // mainDockPanel is placed in the content control, not the window itself.
                window = LoadWindow();
                content = new ContentControl { Content = window.mainDockPanel };
            }

            private UserDataWindow LoadWindow()
            {
                IUserDataReader reader = legacyUserDataContainer.GetLocalReader();
                IUserDataWriter writer = legacyUserDataContainer.GetLocalWriter();
                return new UserDataWindow(true, userUIPreferences, translator, reader, writer, switchToLinks: false);
            }

            Control ISettingsPageContent.Control => content;

            /// <summary>
            /// Dirty state comes from the window; because UpdateLanguage replaces the window,
            /// afterwards this reflects only the new one.
            /// </summary>
            bool ISettingsPageContent.IsDirty => window.IsDirty();

            void ISettingsPageContent.AppendTransaction(ISettingsEditTransaction transaction)
            {
                // The first delegate saves and reports success by returning true; the second is
                // the rollback action.
                transaction.AddCommitAction(new SettingsCommitAction(() =>
                {
                    window.SaveAll();
                    return true;
                }, () =>
                {
                    FixLater.Get(new System.Exception("cannot rollback these settings"));
                }));
            }

            public void UpdateLanguage()
            {
                // Rebuilding the window picks up the new language, and swapping content.Content
                // changes the displayed panel while the host keeps the same Control instance.
                window = LoadWindow();
                content.Content = window.mainDockPanel;
            }

            /// <summary>
            /// Nothing to release; the window is dropped with this object.
            /// </summary>
            void IDisposable.Dispose()
            {
            }

            bool ISettingsPageContent.ValidateData(ISettingsEditTransaction transaction)
            {
                // Validation always passes, so any entry reaches the commit action.
                return true;
            }
        }

        private sealed class StartPageUserListSettingsPage : ISettingsPage
        {
            private IRiskViewUISettings userUIPreferences;
            private ILegacyUserDataContainer legacyUserDataContainer;
            private readonly IUITranslator translator;
            private StartPageUserListSettingsPageContent? currentContent;

            public StartPageUserListSettingsPage(IUITranslator translator, IRiskViewUISettings userUIPreferences, ILegacyUserDataContainer legacyUserDataContainer)
            {
                this.userUIPreferences = userUIPreferences;
                this.legacyUserDataContainer = legacyUserDataContainer;
                this.translator = translator;
            }

            string ISettingsPage.Title => UITranslatorExtensions.Translate(translator, "Listor¤");

            int ISettingsPage.SortOrder => 10;

            public void UpdateLanguage()
            {
                currentContent?.UpdateLanguage();
            }

            /// <summary>
            /// Each call creates new content and replaces currentContent, so earlier contents no
            /// longer receive language updates.
            /// </summary>
            ISettingsPageContent ISettingsPage.GetContent()
            {
                currentContent = new StartPageUserListSettingsPageContent(translator, userUIPreferences, legacyUserDataContainer);
                return currentContent;
            }
        }
    }
}
