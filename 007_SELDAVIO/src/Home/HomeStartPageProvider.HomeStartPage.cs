/*
 * Constructor of the nested home start page: it only stores the translator, the changelog service
 * and the language preferences, and builds nothing itself.
 */
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Globalization;

namespace Seldavio.Home;

public sealed partial class HomeStartPageProvider
{
  sealed partial class HomeStartPage
  {
    public HomeStartPage(IUITranslator translator, IChangelogService changelogService, IUserLanguagePreferences userLanguagePreferences) {
      this.translator = translator;
      this.changelogService = changelogService;
      this.userLanguagePreferences = userLanguagePreferences;
    }
  }
}
