/*
 * Collects trial signup details in a form built in code, posts them as JSON to a web endpoint once
 * per email address, and then replaces its content with a license key activation control. The
 * constructor builds the form and keeps it in TrialControl. Field values flow through one shared
 * TrialActivation object, which the bound text boxes and the country combo box write into.
 * ActivateTrial_Click validates that object, sends it, and hands off to ActivateLicenseKeyControl.
 * That control's completion is relayed outward, and its back request is answered by restoring the
 * saved form. Errors appear in a single label whose text run ShowError fills.
 */
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Onboarding;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Serialization;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;

namespace Seldavio
{
    public partial class ActivateTrialControl : UserControl, IDisposable
    {
        /// <summary>
        /// Passed to the labelled controls and buttons and on to the license key control; ShowError
        /// also uses it to translate messages.
        /// </summary>
        private readonly IUITranslator translator;
        /// <summary>
        /// These three services are only forwarded to ActivateLicenseKeyControl after a successful
        /// submit.
        /// </summary>
        private readonly Seldavio.Licenses.ILicenseService licenseService;
        private readonly Seldavio.Settings.ILicenseSettingsService licenseSettingsService;
        private readonly Seldavio.Settings.ILicenseSettingsEditService licenseSettingsEditService;
        /// <summary>
        /// The form panel, built once in the constructor, is kept so OnBackRequested can put the
        /// same form, with its entered values, back as Content.
        /// </summary>
        private readonly StackPanel TrialControl;
        /// <summary>
        /// Created in CreateTrialViewPanel rather than in the constructor, so ShowError and
        /// HideError only work once that panel has been built.
        /// </summary>
        private Label lbErrorMessage;
        private System.Windows.Documents.Run runErrorMessage;

        /// <summary>
        /// Raised with a fixed "trial" argument once the nested license key control reports
        /// completion.
        /// </summary>
        public event EventHandler<Seldavio.Onboarding.SignupCompletedEventArgs>? SignupCompleted;
        public event EventHandler? BackRequested;
        public event EventHandler? LicenseExistsVerified;
        public event EventHandler? Cancel;

        /// <summary>
        /// Filled by GetCountryData before the form is built, because both the combo box and the
        /// submit handler read it.
        /// </summary>
        private CountryInfo[] Countries { get; }
        /// <summary>
        /// The property initializer runs before the constructor body, so this state object already
        /// exists when the form binds its inputs to it.
        /// </summary>
        private TrialActivation TrialActivationState { get; init; } = new();

        public ActivateTrialControl(IUITranslator translator, ILicenseService licenseService, Seldavio.Settings.ILicenseSettingsService licenseSettingsService, Seldavio.Settings.ILicenseSettingsEditService licenseSettingsEditService)
        {
            this.translator = translator;
            this.licenseService = licenseService;
            this.licenseSettingsService = licenseSettingsService;
            this.licenseSettingsEditService = licenseSettingsEditService;

            this.InitializeComponent();
            var designtime = DesignerProperties.GetIsInDesignMode(this);
            // Must run before CreateTrialViewPanel, which builds the country list from Countries.
            Countries = GetCountryData();

            this.TrialControl = this.CreateTrialViewPanel();
            this.Content = this.TrialControl;
        }

        private void ShowError(OperationResult result)
        {
            // Translates the failure message with the current translator and writes it into the
            // text run that follows the icon.
            var x = result.Message.Translate(translator);
            runErrorMessage.Text = x;

            lbErrorMessage.Visibility = Visibility.Visible;
        }

        private void HideError()
        {
            lbErrorMessage.Visibility = Visibility.Collapsed;
        }

        public void Dispose()
        {
        }

        private CountryInfo[] GetCountryData()
        {
            var existing = new List<CountryInfo>();
            var cultureOrDefault = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault((CultureInfo culture) => culture.TwoLetterISOLanguageName.Equals(translator.Language.ToString(), StringComparison.OrdinalIgnoreCase)) ?? CultureInfo.CurrentCulture;
            // Only specific cultures are used, because each of them carries a region that
            // RegionInfo can be built from.
            var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
            foreach (var c in cultures)
            {
                var region = new RegionInfo(c.Name);
                var countryCode = region.TwoLetterISORegionName;
                var name = region.EnglishName;
                // Several cultures share a region; for example, en-US and es-US both give "US".
                // Only the first culture seen for each code is kept, and its English name is used.
                var exists = existing.Any(c => c.CountryCode == countryCode);
                if (!exists)
                {
                    var x = new CountryInfo(countryCode, name);
                    existing.Add(x);
                }
            }

            var defaultCountry = existing.ToArray();
            // Sorted by English name so the combo box lists the countries alphabetically.
            var byCountryName = defaultCountry.OrderBy(c => c.Name).ToArray();
            return byCountryName;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            HideError();
            // Clears any visible error before asking the host to go back.
            this.BackRequested?.Invoke(this, EventArgs.Empty);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Starts a process for the link's NavigateUri and marks the event handled so no
            // further navigation processing happens.
            Process.Start((sender as System.Windows.Documents.Hyperlink)!.NavigateUri.ToString());
            e.Handled = true;
        }

        private StackPanel CreateTrialViewPanel()
        {
            // The error label starts collapsed; its content is a red, wrapping TextBlock that
            // holds an icon run and the message run ShowError fills.
            lbErrorMessage = new Label { FontWeight = FontWeights.Bold, Visibility = Visibility.Collapsed, VerticalContentAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };

            var errorContent = new TextBlock()
            {
                TextWrapping = System.Windows.TextWrapping.Wrap,
                Foreground = System.Windows.Media.Brushes.Red,
                Margin = new Thickness(0, 6, 0, 0)
            };
            // The glyph comes from the Segoe MDL2 Assets font set below; the two trailing spaces
            // separate it from the message.
            var runIcon = new System.Windows.Documents.Run("\xE7BA  ");
            errorContent.Inlines.Add(runIcon);
            runIcon.FontFamily = new System.Windows.Media.FontFamily("Segoe MDL2 Assets");
            runIcon.FontSize = 16;
            runErrorMessage = new System.Windows.Documents.Run("");
            errorContent.Inlines.Add(runErrorMessage);
            lbErrorMessage.Content = errorContent;
            // Product is fixed here instead of being entered by the user, so its emptiness check
            // in ActivateTrial_Click passes once the panel exists.
            this.TrialActivationState.Product = "Website Trial download";

            // Each text box is bound by property name to one TrialActivation property, and its
            // label text is a translation key resolved through the translator.
            var trialTextBox1 = new CeTextBoxWithLabelBound("Förnamn¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.FirstName)) { MaxWidth = 400, Margin = new Thickness(10) };
            var trialTextBox2 = new CeTextBoxWithLabelBound("Efternamn¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.LastName)) { MaxWidth = 400, Margin = new Thickness(10) };
            var trialTextBox3 = new CeTextBoxWithLabelBound("Epost¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.Email)) { MaxWidth = 400, Margin = new Thickness(10) };
            var trialTextBox4 = new CeTextBoxWithLabelBound("Företag¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.Company)) { MaxWidth = 400, Margin = new Thickness(10) };
            // The phone prefix and the number sit side by side in zipCodePanel and are joined
            // without a separator in the submitted payload.
            var trialTextBox5 = new CeTextBoxWithLabelBound("Landskod¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.CountryCodePhone)) { MaxWidth = 400, MinWidth = 70, Margin = new Thickness(8, 10, 10, 10) };
            var trialTextBox6 = new CeTextBoxWithLabelBound("Telefonnummer¤".ToTranslatable(), this.translator, false, this.TrialActivationState, nameof(this.TrialActivationState.Phone)) { MaxWidth = 400, MinWidth = 315, Margin = new Thickness(5, 10, 10, 10) };

            var countryList = Countries.Select(x => new Country(x.Name, x.CountryCode)).ToList();
            // Starts on the state's CountryCode, which defaults to "SE", and writes each selected
            // key, a two-letter code, back into the state.
            var countryComboBox = new CeComboBox(countryList,
                false,
                TrialActivationState.CountryCode, key =>
                {
                    TrialActivationState.CountryCode = key;
                })
            { Width = 400, MinWidth = 400, Margin = new Thickness(10) };
            var icon = new System.Windows.Controls.Image()
            {
                Source = IconResources.GetIcon(IconEnum.SignIn).GetBitmap(12, WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_038)),
                Width = 16,
                Height = 16,
                Margin = new Thickness(0, 0, 5, 0)
            };
            var activateLicenseButton = new CeButton("Aktivera¤".ToTranslatable(), this.translator, ActivateTrial_Click);

            var backButton = new CeButton("Tillbaka¤".ToTranslatable(), this.translator, BackButton_Click);

            var stackPanel2 = new StackPanel();
            stackPanel2.VerticalAlignment = VerticalAlignment.Center;
            stackPanel2.MinWidth = 500;
            stackPanel2.MaxWidth = 500;

            var zipCodePanel = new StackPanel();
            zipCodePanel.MinWidth = 400;
            zipCodePanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
            zipCodePanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;

            // The order of the children is the on-screen top-to-bottom order, which places the
            // error label just above the buttons.
            stackPanel2.Children.Add(trialTextBox1);
            stackPanel2.Children.Add(trialTextBox2);
            stackPanel2.Children.Add(trialTextBox3);
            stackPanel2.Children.Add(trialTextBox4);
            stackPanel2.Children.Add(zipCodePanel);
            zipCodePanel.Children.Add(trialTextBox5);
            zipCodePanel.Children.Add(trialTextBox6);
            stackPanel2.Children.Add(countryComboBox);
            stackPanel2.Children.Add(lbErrorMessage);
            var buttonPane = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            buttonPane.Children.Add(activateLicenseButton);
            buttonPane.Children.Add(backButton);
            stackPanel2.Children.Add(buttonPane);

            return stackPanel2;
        }

        /// <summary>
        /// Email of the last successful submission; it lets a return from the key panel followed by
        /// another Activate click skip posting the same address again.
        /// </summary>
        private string lastSeenEmail = string.Empty;

        private void ActivateTrial_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.HideError();

            // IsNullOrEmpty lets whitespace-only values through; any null or empty field,
            // including the country selection, stops here with a translated error.
            if (string.IsNullOrEmpty(this.TrialActivationState.FirstName) || string.IsNullOrEmpty(this.TrialActivationState.LastName) || string.IsNullOrEmpty(this.TrialActivationState.Email) ||
                string.IsNullOrEmpty(this.TrialActivationState.Company) || string.IsNullOrEmpty(this.TrialActivationState.CountryCodePhone) || string.IsNullOrEmpty(this.TrialActivationState.Phone)
                || string.IsNullOrEmpty(this.TrialActivationState.Product) || string.IsNullOrEmpty(this.TrialActivationState.CountryCode))
            {
                this.ShowError(OperationResult.GetFail("Alla fält måste fyllas i korrekt¤".ToTranslatable()));
                return;
            }

            if (!string.Equals(lastSeenEmail, TrialActivationState.Email, StringComparison.OrdinalIgnoreCase))
            {
                // Maps the selected code back to its English name from Countries, because the
                // payload carries the name.
                var countryName = this.Countries.FirstOrDefault(x => x.CountryCode == this.TrialActivationState.CountryCode).Name;
                // The phone value is prefix plus number, so "+46" and "701234567" give
                // "+46701234567"; the DTO is serialized to compact JSON.
                var payload = new TrialActivationDTO(this.TrialActivationState.LastName, this.TrialActivationState.FirstName, this.TrialActivationState.Email, this.TrialActivationState.CountryCodePhone + this.TrialActivationState.Phone, this.TrialActivationState.Company, countryName, this.TrialActivationState.Product).ToJson(JsonIndent.None);
                using var httpClient = new HttpClient();
                using var content = new StringContent(payload, Encoding.UTF8, "application/json");
                try
                {
                    var webhookUrl = "https://flow.zoho.eu/YOUR_FLOW_ID/flow/webhook/incoming?zapikey=YOUR_ZAPIKEY&isdebug=false";
                   
                    // Waits synchronously for the POST, so the UI thread is held until the
                    // endpoint responds.
                    var httpResponse = httpClient.PostAsync(webhookUrl, content).GetAwaiter().GetResult();
                    httpResponse.EnsureSuccessStatusCode();
                    // Recorded only after a success status, so a failed attempt posts again on the
                    // next click.
                    lastSeenEmail = TrialActivationState.Email;
                }
                catch (Exception ex)
                {
                    // Any failure, whether from the network or the status check, shows a generic
                    // error and leaves the form in place.
                    this.ShowError(OperationResult.GetFail("Okänt fel har inträffat¤".ToTranslatable()));
                    return;
                }
            }

            // A new key control is created on each pass through here and replaces the form as
            // Content.
            var activateTrialPanel = new ActivateLicenseKeyControl(this.translator, this.licenseService, this.licenseSettingsService, this.licenseSettingsEditService, true);

            // Subscribing before the control is shown makes sure its completion and back requests
            // reach this control.
            activateTrialPanel.SignupCompleted += OnSignupCompleted;
            activateTrialPanel.BackRequested += OnBackRequested;
            this.Content = activateTrialPanel;
        }

        private void OnSignupCompleted(object? sender, Seldavio.Onboarding.SignupCompletedEventArgs e)
        {
            // Ignores the inner event arguments and reports a "trial" signup to this control's own
            // listeners.
            this.SignupCompleted?.Invoke(this, new Seldavio.Onboarding.SignupCompletedEventArgs("trial"));
        }

        private void OnBackRequested(object? sender, EventArgs e)
        {
            // Restores the original form panel, so the entered values and lastSeenEmail stay in
            // effect.
            this.Content = this.TrialControl;
        }
    }
}
