/*
 * Supplies the start page's single home entry and keeps it in step with language changes. The
 * provider holds IC<> wrappers and reads their Instance values only when GetContent first creates
 * the nested HomeStartPage. Later calls return that same page. The page builds a new HomeControl
 * every time it is shown or the language changes, and passes hiding on to the current control.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Seldavio.Globalization;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Home;

[AutoRegister]
public sealed partial class HomeStartPageProvider : IStartPageContentProvider, IUserLanguageChangeListner {
  private readonly IC<IUITranslator> translator;

  private readonly IC<IChangelogService> changelogService;
  private readonly IC<IUserLanguagePreferences> userLanguagePreferences;

  /// <summary>
  /// This is combined with "home" to form the page id.
  /// </summary>
  private const string ID = "HomeStartPageProvider";

  public HomeStartPageProvider(IC<IUITranslator> translator, IC<IChangelogService> changelogService, IC<IUserLanguagePreferences> userlanguagePreferences) {
    this.translator = translator;
    this.changelogService = changelogService;
    this.userLanguagePreferences = userlanguagePreferences;
  }

  /// <summary>
  /// This stays null until GetContent first runs, so a language change before that point does
  /// nothing.
  /// </summary>
  private HomeStartPage content = null;

  sealed partial class HomeStartPage : PageElementContentControlBase, IStartPageContent {
    private static readonly StartPageContentId pageId = new(ID, "home");
    private readonly IUITranslator translator;
    private readonly IChangelogService changelogService;
    private readonly IUserLanguagePreferences userLanguagePreferences;
    /// <summary>
    /// Replaced on every ReloadContent; OnHide acts on the most recent control.
    /// </summary>
    private HomeControl homeControl;

    StartPageContentId IStartPageContent.PageId {
      get {
        return pageId;
      }
    }

    /// <summary>
    /// Building a new control, rather than refreshing the old one, re-reads the translated labels
    /// and the changelog for the current language. The new control is wrapped in a border with the
    /// themed gray-scale background, and that border replaces Content.
    /// </summary>
    private void ReloadContent() {
      homeControl = new HomeControl(changelogService, userLanguagePreferences);

      var border = new Border() {
        Background = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_255).ToBrush(),
        Child = homeControl
      };

      Content = border;
    }

    void IPageElement.OnHide() {
      homeControl.OnHide();
    }

    void IPageElement.OnShow() {
      ReloadContent();
    }

    /// <summary>
    /// The provider calls this when it is told the user's language has changed.
    /// </summary>
    public void UpdateLanguage() {
      ReloadContent();
    }

    bool IStartPageContent.HasChangeIndicator {
      get {
        return false;
      }
    }

    bool IStartPageContent.VisibleInNavBar {
      get {
        return true;
      }
    }

    int IStartPageContent.NavbarSortOrder {
      get {
        return 0;
      }
    }

    string IStartPageContent.NavbarTitle {
      get {
        // Translated on every read, so the navbar title follows language switches.
        return "Hem¤Starting page".ToTranslatable().Translate(translator);
      }
    }

    NavbarAlignmentEnum IStartPageContent.NavbarAlignment => NavbarAlignmentEnum.Top;

    IIcon IStartPageContent.NavbarIcon {
      get {
        return null;
      }
    }

    /// <summary>
    /// The page itself is the control handed out, wrapped in a Deferred.
    /// </summary>
    IDeferred<Control> IStartPageContent.GetControl() {
      return new Deferred<Control>(this);
    }

    bool IStartPageContent.QueryLeave() {
      return true;
    }
  }

  int IUserLanguageChangeListner.SortOrder {
    get {
      return int.MaxValue;
    }
  }

  /// <summary>
  /// Returns the same single page on every call, creating it on the first one.
  /// </summary>
  IReadOnlyList<IStartPageContent> IStartPageContentProvider.GetContent() {
    if (content == null) {
      content = new HomeStartPage(translator.Instance, changelogService.Instance, userLanguagePreferences.Instance);
    }

    return content.ToSingleElementArray();
  }

  /// <summary>
  /// Only the page's content is rebuilt; the newLanguage argument is not used, because HomeControl
  /// reads the preference itself.
  /// </summary>
  void IUserLanguageChangeListner.UserLanguagePreferencesChanged(LanguageEnum newLanguage) {
    content?.UpdateLanguage();
  }
}
