using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization;
using Seldavio.Globalization.Text;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Settings
{
    /// <summary>
    /// Startsidan för inställningarna: visar sidorna från alla <see cref="ISettingsPageProvider"/> och sparar dem i en <see cref="SettingsEditTransaction"/>.
    /// </summary>
    [AutoRegister]
    public sealed class SettingsStartPageProvider : IStartPageContentProvider, IUserLanguageChangeListner
    {
        private readonly IC<IUITranslator> translator;
        private readonly IReadOnlyList<ISettingsPageProvider> settingsPageProviders;
        private const string ID = "SettingsStartPageProvider";

        private SettingsStartPageContent content;

        public SettingsStartPageProvider(IC<IUITranslator> translator, IReadOnlyList<ISettingsPageProvider> settingsPageProviders)
        {
            this.translator = translator;
            this.settingsPageProviders = settingsPageProviders;
        }

        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        IReadOnlyList<IStartPageContent> IStartPageContentProvider.GetContent()
        {
            // Built once and reused. Its tabs and controls are only created when the page is
            // shown.
            if (this.content == null)
            {
                this.content = new SettingsStartPageContent(this.translator.Instance, this.settingsPageProviders);
            }

            return this.content.ToSingleElementArray();
        }

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // Before the first GetContent there is no content to update.
            this.content?.UpdateLanguage();
        }

        private sealed class SettingsStartPageContent : PageElementContentControlBase, IStartPageContent
        {
            private static readonly StartPageContentId pageId = new(ID, "settings");
            private readonly IUITranslator translator;
            private readonly IReadOnlyList<ISettingsPageProvider> providers;
            private readonly Dictionary<TabItem, ISettingsPage> pages = new();
            private readonly List<ISettingsPageContent> contents = new();
            private CeButton saveButton;

            public SettingsStartPageContent(IUITranslator translator, IReadOnlyList<ISettingsPageProvider> providers)
            {
                this.translator = translator;
                this.providers = providers;
            }

            StartPageContentId IStartPageContent.PageId => pageId;

            /// <summary>
            /// Runs on every show. Old page contents are disposed first, then all providers' pages
            /// are added as tabs in SortOrder. A page whose GetContent returns null gets no tab.
            /// </summary>
            private void ReloadContent()
            {
                this.DisposeContents();
                var tabs = new TabControl();

                foreach (var page in this.providers.SelectMany(x => x.GetPages()).OrderBy(x => x.SortOrder))
                {
                    var pageContent = page.GetContent();
                    if (pageContent != null)
                    {
                        var tab = new TabItem { Header = page.Title, Content = pageContent.Control };
                        this.pages[tab] = page;
                        this.contents.Add(pageContent);
                        tabs.Items.Add(tab);
                    }
                }

                this.saveButton = new CeButton(AppLang.Save.ToTranslatable(), this.translator, (b, a) => this.Save()) { HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
                var dock = new DockPanel();
                // The button is added before the tabs so that the last child, the tab control,
                // fills the remaining space.
                DockPanel.SetDock(this.saveButton, Dock.Bottom);
                dock.Children.Add(this.saveButton);
                dock.Children.Add(tabs);

                Content = new Border
                {
                    Background = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_255).ToBrush(),
                    Child = dock
                };
            }

            /// <summary>
            /// Only dirty pages are validated and saved. All must pass before any of them appends
            /// to the transaction. Validation stops at the first failure, and then nothing is
            /// committed.
            /// </summary>
            private void Save()
            {
                var transaction = new SettingsEditTransaction();
                var dirty = this.contents.Where(x => x.IsDirty).ToArray();

                if (dirty.All(x => x.ValidateData(transaction)))
                {
                    foreach (var pageContent in dirty)
                    {
                        pageContent.AppendTransaction(transaction);
                    }

                    transaction.Commit();
                }
            }

            private void DisposeContents()
            {
                foreach (var pageContent in this.contents)
                {
                    pageContent.Dispose();
                }

                this.contents.Clear();
                this.pages.Clear();
            }

            public override void OnShow()
            {
                this.ReloadContent();
            }

            /// <summary>
            /// Hiding disposes the page contents. The next OnShow asks the pages for new ones.
            /// </summary>
            public override void OnHide()
            {
                this.DisposeContents();
            }

            protected override void OnDispose()
            {
                this.DisposeContents();
            }

            /// <summary>
            /// Only tab headers and the save button are retranslated here.
            /// </summary>
            public void UpdateLanguage()
            {
                foreach (var tab in this.pages)
                {
                    tab.Key.Header = tab.Value.Title;
                }

                this.saveButton?.UpdateLanguage();
            }

            bool IStartPageContent.HasChangeIndicator => false;
            bool IStartPageContent.VisibleInNavBar => true;
            int IStartPageContent.NavbarSortOrder => 1000;
            string IStartPageContent.NavbarTitle => AppLang.Settings.ToTranslatable().Translate(this.translator);
            NavbarAlignmentEnum IStartPageContent.NavbarAlignment => NavbarAlignmentEnum.Bottom;
            IIcon IStartPageContent.NavbarIcon { get; }
            IDeferred<Control> IStartPageContent.GetControl()
            {
                return new Deferred<Control>(this);
            }
            /// <summary>
            /// Leaving is always allowed, even while pages are dirty.
            /// </summary>
            bool IStartPageContent.QueryLeave()
            {
                return true;
            }
        }
    }
}
