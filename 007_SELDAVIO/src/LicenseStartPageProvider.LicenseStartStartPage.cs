/*
 * Constructor of the nested license start page: it sets the translator first, so it is in place
 * when ReloadContent runs.
 */
using Seldavio.UI.Wpf;

namespace Seldavio
{
    public sealed partial class LicenseStartPageProvider
    {
        private sealed partial class LicenseStartStartPage
        {
            public LicenseStartStartPage(IUITranslator translator)
            {
                this.translator = translator;
                ReloadContent();
            }
        }
    }
}
