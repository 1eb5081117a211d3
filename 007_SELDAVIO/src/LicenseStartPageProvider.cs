/*
 * Supplies a single license page to the start page and rebuilds its content when the user's
 * language changes. The page is created the first time content is requested and reused after that.
 * It wraps a LicenseManagementControl in a themed border and supplies its navbar title, sort order
 * and alignment.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.Globalization;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio
{
    [AutoRegister]
    public sealed partial class LicenseStartPageProvider : IStartPageContentProvider, IUserLanguageChangeListner
    {
        /// <summary>
        /// Instance is read only when the page is first created in GetContent.
        /// </summary>
        private readonly IC<IUITranslator> translator;
        private LicenseStartStartPage content;
        private const string ID = "LicenseStartPageProvider";

        public LicenseStartPageProvider(IC<IUITranslator> translator)
        {
            this.translator = translator;
        }

        int IUserLanguageChangeListner.SortOrder => int.MaxValue;

        IReadOnlyList<IStartPageContent> IStartPageContentProvider.GetContent()
        {
            // Created lazily and then cached, so every call returns a single-element list holding
            // the same page.
            if (this.content == null)
            {
                this.content = new LicenseStartStartPage(this.translator.Instance);
            }

            return this.content.ToSingleElementArray();
        }

        void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage)
        {
            // If the language changes before any content has been requested, nothing happens.
            this.content?.UpdateLanguage();
        }

        private sealed partial class LicenseStartStartPage : PageElementContentControlBase, IStartPageContent, IPageElement
        {
            private readonly IUITranslator translator;
            private LicenseManagementControl licenseManagementControl;
            private static readonly StartPageContentId pageId = new(ID, "license");
            StartPageContentId IStartPageContent.PageId => pageId;

            /// <summary>
            /// Builds a new LicenseManagementControl, whose constructor translates its labels, and
            /// replaces the page content with it. This is how UpdateLanguage applies a new
            /// language.
            /// </summary>
            private void ReloadContent()
            {
                this.licenseManagementControl = new LicenseManagementControl();

                var border = new Border
                {
                    Background = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_242).ToBrush(),
                    Child = this.licenseManagementControl
                };

                Content = border;
            }

            void IPageElement.OnHide()
            {
                // Passes the hide event on, so the control clears its error message.
                licenseManagementControl.OnHide();
            }

            public void UpdateLanguage()
            {
                ReloadContent();
            }

            bool IStartPageContent.HasChangeIndicator => false;
            bool IStartPageContent.VisibleInNavBar => true;
            int IStartPageContent.NavbarSortOrder => 500;
            /// <summary>
            /// Translated each time it is read, so the title follows the current language.
            /// </summary>
            string IStartPageContent.NavbarTitle => "Licens¤".ToTranslatable().Translate(this.translator);
            NavbarAlignmentEnum IStartPageContent.NavbarAlignment => NavbarAlignmentEnum.Top;
            IIcon IStartPageContent.NavbarIcon { get; }
            IDeferred<Control> IStartPageContent.GetControl()
            {
                // The page itself is the control, wrapped in a Deferred.
                return new Deferred<Control>(this);
            }
            bool IStartPageContent.QueryLeave()
            {
                // Leaving this page is never blocked.
                return true;
            }
        }
    }
}
