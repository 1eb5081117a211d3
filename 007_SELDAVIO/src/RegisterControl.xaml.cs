/*
 * Drives the license registration step: the user chooses key activation, trial or viewer mode, and
 * can pick a language. Each choice swaps a child control into StepContent. Every child reports
 * back through BackRequested, which restores the choice panel, or through SignupCompleted, which
 * saves the onboarding result, refreshes license info and raises this control's own
 * SignupCompleted. Installations already on a trial skip the choice and open key activation
 * directly. UpdateLanguage rebuilds the button texts and the language list after a language
 * change.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Onboarding;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Globalization;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio
{
    public partial class RegisterControl : UserControl, IDisposable
	{
        public event EventHandler? SignupCompleted;
        public event EventHandler? SignupCancelled;

        private readonly IUITranslator translator;
        private readonly ILicenseService licenseService;
        private readonly ILicenseSettingsService licenseSettingsService;
        private readonly ILicenseSettingsEditService licenseSettingsEditService;
        private readonly IUserLanguagePreferences userLanguagePreferences;

        private readonly CeButton btActivate;
        private readonly CeButton btTrial;
        private readonly CeButton btViewer;
        /// <summary>
        /// This is nullable because the trial path in the constructor returns before it is created.
        /// UpdateLanguage replaces it rather than reusing it.
        /// </summary>
        private CeComboBox? ceLanguages;

        private CountryInfo[]? Countries { get; set; }
        private Product[]? Products { get; set; }
        private ViewerActivation ViewerActivationState { get; init; } = new ViewerActivation();

        public RegisterControl(IUITranslator translator, ILicenseService licenseService, ILicenseSettingsService licenseSettingsService, ILicenseSettingsEditService licenseSettingsEditService, IUserLanguagePreferences userLanguagePreferences)
        {
            this.translator = translator;
            this.licenseService = licenseService;
            this.licenseSettingsService = licenseSettingsService;
            this.licenseSettingsEditService = licenseSettingsEditService;
            this.userLanguagePreferences = userLanguagePreferences;

            InitializeComponent();

            var licenseSettings = licenseSettingsService.GetLicenseSettings();


            var isTrial = licenseSettings.IsTrial;
            // Trial installations bypass the choice buttons: the panel is hidden, the key view
            // opens in trial-activation mode and OnboardedTo is set to "trial" at once. Returning
            // early leaves the buttons and the language combo uncreated.
            if (isTrial)
            {
                spButtonPanel.Visibility = Visibility.Collapsed;
                ActivateKeyView(true);
                licenseSettingsEditService.UpdateSettings(licenseSettings with { OnboardedTo = "trial" });
                return;
            }
            btActivate = new CeButton("Aktivera med licensnyckel¤".ToTranslatable(), translator, ActivateKeyView_Click);
            btTrial = new CeButton("Påbörja provperiod¤".ToTranslatable(), translator, ActivateTrialView_Click);
            btViewer = new CeButton("Aktivera Viewer-läge¤".ToTranslatable(), translator, ActivateViewerView_Click);
            spButtonPanel.Children.Add(btActivate);
            spButtonPanel.Children.Add(btTrial);
            spButtonPanel.Children.Add(btViewer);

            // Language names are translated only when the list is built, which is why
            // UpdateLanguage builds it again. Every language is listed, and the last argument is
            // true for languages outside SupportedLanguages.
            var comboItems = LanguageHelper.AllLanguages.Select(x =>
            {
                var name = LanguageHelper.GetLanguageName(x).Translate(translator);
                return new ComboItem(x.ToString(), name, LanuageUIHelper.GetFlag(x), !LanguageHelper.SupportedLanguages.Contains(x));
            })!.ToArray();

            // The combo preselects the current preference by its enum name. The callback parses
            // the chosen key with Enum.TryParse, which round-trips because each key comes from
            // ToString. It throws rather than store a language it cannot parse.
            ceLanguages = new CeComboBox(comboItems, true, userLanguagePreferences.GetLanguage().ToString(),
                key =>
                {
                    if (!Enum.TryParse(key, out LanguageEnum language)) throw new Exception($"Cannot parse {key} to LanguageEnum");
                    userLanguagePreferences.SetLanguage(language);
                });
            spMain.Children.Add(ceLanguages);
        }

        /// <summary>
        /// Each of the three click handlers hides the buttons and the language picker before
        /// swapping in its step control. Each wires up the same back and completion handlers, so
        /// every path ends in OnBackRequested or OnSignupCompleted.
        /// </summary>
        private void ActivateKeyView_Click(object sender, RoutedEventArgs e)
        {
            spButtonPanel.Visibility = Visibility.Collapsed;
            ceLanguages.Visibility = Visibility.Collapsed;
            ActivateKeyView();
        }

        /// <summary>
        /// A new control is built on every call, so each visit gets a new instance rather than the
        /// previous one. isLicenseKeyTrialActivation is passed through unchanged.
        /// </summary>
        private void ActivateKeyView(bool isLicenseKeyTrialActivation = false)
        {
            var control = new ActivateLicenseKeyControl(translator, licenseService, licenseSettingsService,licenseSettingsEditService, isLicenseKeyTrialActivation);
            control.BackRequested += OnBackRequested;
            control.SignupCompleted += OnSignupCompleted;
            StepContent.Content = control;
        }

        private void ActivateTrialView_Click(object sender, RoutedEventArgs e)
        {
            spButtonPanel.Visibility = Visibility.Collapsed;
            ceLanguages.Visibility = Visibility.Collapsed;
            var control = new ActivateTrialControl(translator, licenseService, licenseSettingsService, licenseSettingsEditService);
            control.BackRequested += OnBackRequested;
            control.SignupCompleted += OnSignupCompleted;
            StepContent.Content = control;
        }
        private void ActivateViewerView_Click(object sender, RoutedEventArgs e)
        {
            spButtonPanel.Visibility = Visibility.Collapsed;
            ceLanguages.Visibility = Visibility.Collapsed;
            var control = new ActivateViewerControl(translator);
            control.BackRequested += OnBackRequested;
            control.SignupCompleted += OnSignupCompleted;
            StepContent.Content = control;
        }

        /// <summary>
        /// Saves HasBeenOnboarded and OnboardedTo on a freshly read copy of the settings, then asks
        /// the license service to refresh its license info.
        /// </summary>
        private void OnSignupCompleted(object? sender, SignupCompletedEventArgs e)
        {
            try
            {
                var disk = licenseSettingsService.GetLicenseSettings();
                licenseSettingsEditService.UpdateSettings(disk with {HasBeenOnboarded = true, OnboardedTo = e.OnboardedTo});
                licenseService.RefreshLicenseInfo(false);
            }
            catch (Exception)
            {
                // Failures are swallowed only on the viewer path. For key or trial signup, the
                // exception is rethrown.
                if (e.OnboardedTo != "viewer")
                {
                    throw;
                }
            }
            finally
            {
                // This runs in finally, so listeners are notified even when the exception above is
                // rethrown, and before it leaves this method.
                SignupCompleted?.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Restores the choice screen by clearing the step content. The earlier step control is not
        /// kept, so choosing again builds a new one.
        /// </summary>
        private void OnBackRequested(object? sender, EventArgs e)
        {
            spButtonPanel.Visibility = Visibility.Visible;
            ceLanguages.Visibility = Visibility.Visible;
            StepContent.Content = null;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The button texts are set again as translatables. The language combo is rebuilt because
        /// its item names were translated when it was created.
        /// </summary>
        public void UpdateLanguage()
        {
            btActivate.Text = "Aktivera med licensnyckel¤".ToTranslatable();
            btTrial.Text = "Påbörja provperiod¤".ToTranslatable();
            btViewer.Text = "Aktivera Viewer-läge¤".ToTranslatable();

            var comboItems = LanguageHelper.AllLanguages.Select(x =>
            {
                var name = LanguageHelper.GetLanguageName(x).Translate(translator);
                return new ComboItem(x.ToString(), name, LanuageUIHelper.GetFlag(x), !LanguageHelper.SupportedLanguages.Contains(x));
            })!.ToArray();

            // Removes the first CeComboBox in spMain before adding the new one, so only one picker
            // remains. First throws if no combo is present.
            spMain.Children.Remove(spMain.Children.OfType<CeComboBox>().First());

            ceLanguages = new CeComboBox(comboItems, true, userLanguagePreferences.GetLanguage().ToString(),
                key =>
                {
                    if (!Enum.TryParse(key, out LanguageEnum language)) throw new Exception($"Cannot parse {key} to LanguageEnum");
                    userLanguagePreferences.SetLanguage(language);
                });
            spMain.Children.Add(ceLanguages);
        }
    }
}
