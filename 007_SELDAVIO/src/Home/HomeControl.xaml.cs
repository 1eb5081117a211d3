/*
 * A WPF control that shows translated headings and the changelog for the user's current language.
 * The constructor gets the translator from the global service locator, builds the XAML tree,
 * applies the theme font and fills in the content at once. Each instance therefore shows the
 * language that was current when it was built. OnHide empties the view panel and forces a garbage
 * collection.
 */
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using DevExpress.Xpf.DocumentViewer;
using MdXaml;
using Seldavio.Data;
using Seldavio.Globalization;
using Seldavio.Licensing;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Home;

/// <summary>
/// Interaction logic for HomeControl.xaml
/// </summary>
public partial class HomeControl : UserControl {
  private static bool updateLicensePressed;
  private readonly IUITranslator uiTranslator;
  private readonly IChangelogService changelogService;
  private readonly IUserLanguagePreferences userLanguagePreferences;

  public HomeControl(IChangelogService changelogService, IUserLanguagePreferences userLanguagePreferences) {
    // The translator is taken from SeldavioServices rather than passed in like the other two
    // services.
    uiTranslator = SeldavioServices.Get<IUITranslator>();
    this.changelogService = changelogService;
    this.userLanguagePreferences = userLanguagePreferences;
    // This must run before LoadContent, because the named elements that LoadContent writes to are
    // created here.
    InitializeComponent();
    FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

    LoadContent();
  }

  private void LoadContent() {
    lbWhatisnew.Content = "Vad är nytt?¤".ToTranslatable().Translate(uiTranslator);
    lbChangelog.Content = "Ändringslogg¤".ToTranslatable().Translate(uiTranslator);
    // The enum's ToString form is used as the resource language code, so a value with no matching
    // changelog shows the English one.
    var lang = userLanguagePreferences.GetLanguage();
    mdsvChangelog.Markdown = changelogService.LoadChangelogMarkdown(lang.ToString());
    mdsvChangelog.HereMarkdown = changelogService.LoadChangelogMarkdown(lang.ToString());
    mdsvChangelog.ContextMenu = new CeRichTextboxContextMenu(uiTranslator);
  }

  /// <summary>
  /// Copies the themed style for the visual element onto the text block: its size limits, font and
  /// foreground, and margin.
  /// </summary>
  private void ApplyCeStyle(CeVisualElement visualElement, TextBlock textBlock) {
    var style = WpfStylist.VisualTheme.GetStyle(visualElement);
    textBlock.SetMaxMinSize(style);
    textBlock.SetFontAndForeground(style);
    textBlock.Margin = style.Layout.Margin;
  }

  /// <summary>
  /// The host page calls this when the page is hidden, and clearing the children detaches the
  /// control's visual content.
  /// </summary>
  internal void OnHide() {
    ViewPanel.Children.Clear();
    GC.Collect();
  }
}
