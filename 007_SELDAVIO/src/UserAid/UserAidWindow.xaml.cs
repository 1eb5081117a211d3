/*
 * Hosts a standards-reference window whose tabs show tables on safety distances and link out to
 * related sites. The constructor applies translated texts, a shared scale transform and stored
 * size and location. UpdateLanguage refreshes every caption, tooltip, header and link, then asks
 * each child control to refresh its own texts. License text and the visibility of some links
 * depend on both the language and the selected tab, so they are refreshed on load and on every tab
 * change. Closing only hides the window, so the same instance can be shown again.
 */
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Printing.DevExpressPdf;
using Seldavio.Services;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Themes;
using System;
using System.ComponentModel;
using System.Deployment.Application;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace Seldavio.UserAid;

///<summary>
/// User aid window used to display standards information.
///</summary>
public partial class UserAidWindow : Window
{
    /// <summary>
    /// Brought to the front with this window on activation; set last in the constructor.
    /// </summary>
    private readonly Window parentWindow;
    private readonly IUITranslator uiTranslator;
    private readonly ILicenseSettingsService licenseSettingsService;

    public UserAidWindow(Window parentWindow, IUITranslator uITranslator, ILicenseSettingsService licenseSettingsService)
    {
        this.uiTranslator = uITranslator;
        this.licenseSettingsService = licenseSettingsService;

        InitializeComponent();
        if (!DesignerProperties.GetIsInDesignMode(this))
        {
            UpdateLanguage();

            // The same transform drives layout scaling and the minimum size below.
            ScaleTransform scaleTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
            rootGrid.LayoutTransform = scaleTransform;

            // Base minimums of 800 by 580 follow the scale, e.g. a scale of 1.25 gives 1000 by
            // 725.
            MinHeight = 580 * scaleTransform.ScaleY;
            MinWidth = 800 * scaleTransform.ScaleX;

            // Size and location of the window is stored in user host variables.
            this.InitWindowSizeAndLocation(SeldavioServices.Get<IUserHostVariableService>(), "userAid");
        }
        FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;

        this.parentWindow = parentWindow;
    }

    public void UpdateLanguage()
    {
        // Each text is a translation key passed to the translator, so it changes with the current
        // language.
        lbCaption.Text = uiTranslator.Translate("Skyddsavstånd för armar och ben¤");
        lbSubCaption.Text = uiTranslator.Translate("Baserad på EN ISO 13857:2019¤");
        lbCaption13855.Text = uiTranslator.Translate("Placering av tekniska skydd beroende på kroppsdelars hastigheter¤");
        lbSubCaption13855.Text = uiTranslator.Translate("Baserad på EN ISO 13855:2010¤");

        tab422.SetToolTip(uiTranslator.Translate("Skyddsavstånd för armar och ben¤"));
        tabTechnicalSafetyProtections.SetToolTip(uiTranslator.Translate("Placering av tekniska skydd beroende på kroppsdelars hastigheter¤"));

        tbTabHeaderLinks.Text = uiTranslator.Translate("Länkar¤");
        tbLinksTitle.Text = uiTranslator.Translate("Länkar¤");

        // External links depend on main language
        btSISSubscription.Content = uiTranslator.Translate("SIS Abonnemang¤");
        btSISStandards.Content = uiTranslator.Translate("SIS Standarder¤");

        Title = uiTranslator.Translate("Användarstöd¤");
        runCEMarking.Text = uiTranslator.Translate("CE-märkning¤");
        LanguageEnum lang = SeldavioServices.Get<IUITranslator>().Language;
        // Italian falls back to English for the CE-marking link only.
        if (lang == LanguageEnum.it)
            lang = LanguageEnum.en;
        // The lower-cased legacy code is appended to the CE-marking address, so the link follows
        // the language.
        string legacyCode = LanguageHelper.GetLegacyLanguageCode(lang).ToLower();
        linkCEMarking.NavigateUri = new Uri("https://ec.europa.eu/growth/single-market/ce-marking/manufacturers_" + legacyCode + "/");

        // Titles of child components

        tab13855Vertical.Header = uiTranslator.Translate("Vertikal skyddsanordning¤");
        tab13855Horizontal.Header = uiTranslator.Translate("Horisontell skyddsanordning¤");
        tab13855Mat.Header = uiTranslator.Translate("Tryckavkännande matta¤");
        tab13855TwoHands.Header = uiTranslator.Translate("Tvåhandsmanöveranordning¤");
        tab13855Interlock.Header = uiTranslator.Translate("Förreglande skydd utan låsfunktion¤");
        tab13857ArmsAndLegs.Header = uiTranslator.Translate("Armar och ben¤");
        tab13857Openings.Header = uiTranslator.Translate("Sträcka sig genom öppningar¤");

        // Child controls translate their own contents and are refreshed after the window's own
        // headers.
        s13857ReachOver.UpdateLanguage();
        s13857Table4.UpdateLanguage();
        s13857Table7.UpdateLanguage();
        s13855HorizontalControl.UpdateLanguage();
        s13855InterlockControl.UpdateLanguage();
        s13855MatControl.UpdateLanguage();
        s13855TwoHandsControl.UpdateLanguage();
        s13855VerticalControl.UpdateLanguage();

        // EN ISO 13854:2019
        tab13854Sample.Header = uiTranslator.Translate("Exempel¤");
        tb348Explanation.Text = uiTranslator.Translate("Förklaring¤") + ":";
        lbCaption349.Text = uiTranslator.Translate("Minimiutrymmen för att undvika att kroppsdelar krossas¤");
        lbSubCaption349.Text = uiTranslator.Translate("Baserad på EN ISO 13854:2019¤");
        tabEN349_Table.Header = uiTranslator.Translate("Tabell¤");
        crushingControl348.UpdateLanguage();

        // Both calls do nothing until the window is loaded, so the constructor's first call to
        // UpdateLanguage leaves them to Window_Loaded.
        UpdateSISLicenseText();
        tbSISLicenseHeader.Text = uiTranslator.Translate("I samarbete med SIS har avtalats om återgivande av delar i standarder¤");

        UpdateChildVisibility();
    }

    /// <summary>
    /// Shows the labour-authority link only in Swedish, and shows the license-holder links panel
    /// only in Swedish and while the Links tab is not selected.
    /// </summary>
    private void UpdateChildVisibility()
    {
        if (IsLoaded)
        {
            LanguageEnum lang = FixLater.Get(SeldavioServices.Get<IUITranslator>().Language);
            linkArbetsmiljoverket.Visibility = lang == LanguageEnum.sv ? Visibility.Visible : Visibility.Collapsed;
            panelSISLinks.Visibility = lang == LanguageEnum.sv && mainTabControl.SelectedItem != tabLinks ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    // Handles hyperlinks
    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        // Opens the hyperlink's address with the shell, and marking the event handled stops WPF
        // from navigating on its own.
        Process.Start((sender as System.Windows.Documents.Hyperlink).NavigateUri.ToString());
        e.Handled = true;
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        // Cancelling and hiding keeps the instance alive for reuse, so Window_Closed runs only
        // when the window is closed in a way that cannot be cancelled.
        e.Cancel = true;
        Hide();
    }

    /// <summary>
    /// MinValue makes the first activation always pass the five-second check.
    /// </summary>
    DateTime lastActivated = DateTime.MinValue;
    private void Window_Activated(object sender, EventArgs e)
    {
        // Activating the parent and then this window raises Activated again; the five-second gap
        // skips that nested call and stops a loop while bringing both windows forward.
        if ((DateTime.Now - lastActivated).TotalSeconds > 5)
        {
            lastActivated = DateTime.Now;
            parentWindow.Activate();
            Activate();
        }
    }

    private void UpdateSISLicenseText()
    {
        if (IsLoaded)
        {
            // A tab's Tag holds the name of the standard its content is taken from; tabs without a
            // Tag show no license text.
            System.Windows.Controls.TabItem TabItem = (System.Windows.Controls.TabItem)mainTabControl.SelectedItem;
            // The translated license text contains the placeholder QQQ, which is replaced with the
            // selected tab's Tag.
            if (TabItem != null && TabItem.Tag != null)
                tbSISLicenseText.Text = uiTranslator.Translate("Denna text är återgiven från QQQ med vederbörligt tillstånd till Seldavio AB från SIS, Swedish Institute for Standards som är ägare till och upphovsrättsman till Standarden och säljer även den kompletta Standarden på www.sis.se, Tel 08-555 523 10.¤").Replace("QQQ", (string)TabItem.Tag);
            borderSISLicense.Visibility = (TabItem != null && TabItem.Tag != null) ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
    }

    // Hides the window on Ctrl+D
    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
        // Either Ctrl key works, and auto-repeated presses are ignored so holding the keys hides
        // only once.
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
            if (e.Key == Key.D && !e.IsRepeat)
            {
                Hide();
                e.Handled = true;
            }
        }
    }

    /// <summary>
    /// License text and link visibility both depend on the selected tab, so both are refreshed on
    /// each change.
    /// </summary>
    private void mainTabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        UpdateSISLicenseText();
        UpdateChildVisibility();
    }

    /// <summary>
    /// Needed because both update methods skip their work until IsLoaded is true.
    /// </summary>
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        UpdateSISLicenseText();
        UpdateChildVisibility();
    }

    private void BtSISSubscription_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("https://www.sis.se/abonnemang/");
    }

    private void BtSISStandards_Click(object sender, RoutedEventArgs e)
    {
        Process.Start("https://www.sis.se/standarder/");
    }
}
