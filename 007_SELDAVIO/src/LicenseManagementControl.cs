/*
 * Shows the current license state in a settings panel and offers buttons to start a trial,
 * downgrade to viewer, refresh the license, and edit the license key. The constructor resolves
 * four services from the container, places three buttons in grid rows 6 and 7, translates the
 * labels and calls InitUI to fill the fields. It registers itself as a license-state callback, so
 * each state change queues InitUI on the UI thread. InitUI first resets every field to a
 * placeholder and then fills in licensee details when they are present. Key editing toggles the
 * key text box's read-only flag, and committing the edit sends the typed text to the license
 * service.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Seldavio.Globalization;
using Seldavio.Licenses;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using System.Windows.Controls;
using Seldavio.Licensing.Keygen;
using Seldavio.Globalization.Tools;
using Seldavio.UI.Wpf.Themes;
using Seldavio.UI.Wpf.StartPage;

namespace Seldavio
{
    public partial class LicenseManagementControl : UserControl, ILicenseServiceStateCallback
    {
        /// <summary>
        /// Snapshot of the license state taken at the start of the most recent InitUI call.
        /// </summary>
        private LicenseCheckState state;

        private readonly CeButton startTrialButton;
        private readonly CeButton downgradeViewerButton;
        private readonly CeButton refreshLicenseButton;

        private readonly IUITranslator uiTranslator;
        private readonly ILicenseService licenseService;
        private readonly ILicenseSettingsService licenseSettingsService;
        private readonly ILicenseSettingsEditService licenseSettingsEditService;

        public LicenseManagementControl()
        {
            // Resolved before the buttons are built, because the button handlers and InitUI use
            // these services.
            this.uiTranslator = SeldavioServices.Get<IUITranslator>();
            this.licenseService = SeldavioServices.Get<ILicenseService>();
            this.licenseSettingsService = SeldavioServices.Get<ILicenseSettingsService>();
            this.licenseSettingsEditService = SeldavioServices.Get<ILicenseSettingsEditService>();

            InitializeComponent();

            this.FontFamily = WpfStylist.VisualTheme.DefaultFontFamily;


            startTrialButton = new CeButton(
                "Påbörja provperiod¤".ToTranslatable(),
                uiTranslator,
                (c, x) =>
                {
                    // ShowDialog is modal, so this handler does not return until the onboarding
                    // window closes.
                    new OnboardingWindow(uiTranslator, licenseService, licenseSettingsService, licenseSettingsEditService).ShowDialog();
                }
            );

            downgradeViewerButton = new CeButton(
                "Nedgradera till Viewer¤".ToTranslatable(),
                uiTranslator,
                (c, x) =>
                {
                    DowngradeToViewer();
                }
            );

            // Both buttons sit in the same grid cell. The visibility that InitUI gives each one
            // decides which of them is seen.
            Grid.SetRow(startTrialButton, 6);

            Grid.SetRow(downgradeViewerButton, 6);

            gLicenseInfo.Children.Add(startTrialButton);
            gLicenseInfo.Children.Add(downgradeViewerButton);


            refreshLicenseButton = new CeButton("Uppdatera licensinformation¤".ToTranslatable(), uiTranslator, RefreshLicenseButton_Click);
            Grid.SetRow(refreshLicenseButton, 7);
            gLicenseInfo.Children.Add(refreshLicenseButton);


            // Translation runs only outside the designer. InitUI below runs in both cases.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLanguage();
            }
            InitUI();
            ApplyCeStyle(CeVisualElement.SettingsTabTitle, tbTitle);
            tbTitle.Margin = tbTitle.Margin.SetLeft(5);
            // Registration comes last, after all controls and buttons exist.
            licenseService.RegisterCallback(this);
        }

        //NOTE this will undo active trial version
        private void DowngradeToViewer()
        {
            try
            {
                // The `with` copy starts from Empty, so every other setting takes its default and
                // any earlier trial settings are replaced. Only the viewer onboarding flags are
                // set.
                var newSettings = LicenseSettings.Empty with
                {
                    OnboardedTo = "viewer",
                    HasBeenOnboarded = true
                };

                // The settings are written first, so the state reset and the forced refresh that
                // follow work from the viewer settings. Any exception is caught here and the UI is
                // left as it is.
                licenseSettingsEditService.UpdateSettings(newSettings);

                this.licenseService.ResetState();
                this.licenseService.RefreshLicenseInfo(true);
            }
            catch (Exception)
            {
            }
        }

        private void RefreshLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.licenseService.RefreshLicenseInfo(true);
            }
            catch (Exception)
            {
            }
        }

       /// <summary>
       /// Copies size limits, font, foreground and margin from the theme style for the given
       /// element. The constructor then overrides the title's left margin with 5.
       /// </summary>
       private void ApplyCeStyle(CeVisualElement visualElement, TextBlock textBlock)
        {
            var style = WpfStylist.VisualTheme.GetStyle(visualElement);

            textBlock.SetMaxMinSize(style);
            textBlock.SetFontAndForeground(style);
            textBlock.Margin = style.Layout.Margin;
        }

        void ILicenseServiceStateCallback.OnStateChanged(LicenseCheckState newState)
        {
            // The callback may arrive on any thread. BeginInvoke queues the UI refresh on the
            // dispatcher without blocking the caller, and the IsInitialized check skips it if the
            // control is not yet initialized.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    if (IsInitialized)
                    {
                        InitUI();
                    }
                }));
        }

        #region Language support

        public void UpdateLanguage()
        {
            tbTitle.Text = uiTranslator.Translate("SELDAVIO licenshantering¤");
            runWarning.Text = uiTranslator.Translate("🛈 Licensfilen kunde ej läsas in. Informationen nedan är därför ofullständig.¤");

            // The colon is added after translation, so the translated text never includes it.
            lbLicenseTypeCaption.Content = uiTranslator.Translate("Licenstyp¤") + ":";
            lbNameCaption.Content = uiTranslator.Translate("Kontaktperson¤") + ":";
            lbCompanyCaption.Content = uiTranslator.Translate("Företag¤") + ":";
            lbLicenseNumberCaption.Content = uiTranslator.Translate("Licensnummer¤") + ":";
            lbLicenseKeyCaption.Content = uiTranslator.Translate("Licensnyckel¤") + ":";
            lbLicenseStatusCaption.Content = uiTranslator.Translate("Status¤") + ":";
            btUpdateLicense.Content = uiTranslator.Translate("Verkställ licensförändring¤");
            lbUpdateSuccessfulMessage.Content = uiTranslator.Translate("Uppdatering slutförd.¤");
            tbLicenseUpdateHelp.Text = uiTranslator.Translate("Används endast vid ändring av licens (t.ex. ändring av antal användare).¤");
        }

        #endregion

        /// <summary>
        /// Every field is reset to a placeholder first, so details from an earlier licensee cannot
        /// remain when the new state has none or the settings are in viewer mode.
        /// </summary>
        public void InitUI()
        {
            borderUpdateLicense.Visibility = Visibility.Hidden;
            lbNameCaption.Visibility = Visibility.Visible;
            lbName.Visibility = Visibility.Visible;
            borderCouldNotReadLicenseWarning.Visibility = Visibility.Hidden;

            lbName.Content = uiTranslator.Translate("N/A¤");
            lbCompany.Content = uiTranslator.Translate("N/A¤");
            lbLicenseNumber.Content = uiTranslator.Translate("N/A¤");
            this.tbLicenseKey.Text = uiTranslator.Translate("N/A¤");
            lbLicenseKey.Content = uiTranslator.Translate("N/A¤");
            lbCompany.Content = uiTranslator.Translate("N/A¤");
            lbLicenseType.Content = uiTranslator.Translate("Viewer-läge¤");
            lbLicenseStatus.Content = uiTranslator.Translate("N/A¤");

            this.state = this.licenseService.GetState();

            // If there are no settings, the license is treated as neither viewer nor trial.
            var isViewer = this.licenseSettingsService.GetLicenseSettings()?.IsViewer ?? false;
            var isTrial = licenseSettingsService.GetLicenseSettings()?.IsTrial ?? false;
            var hasHadTrial = this.state?.HasHadTrial ?? false;

            if (state.LicenseeInfo != null && !isViewer)
            {
                var licenseKey = licenseService.GetLicenseKey();

                this.lbName.Content = state.LicenseeInfo.Name + " (" + state.LicenseeInfo.Email + ")";
                this.lbCompany.Content = state.LicenseeInfo.Company;
                this.lbLicenseNumber.Content = state.LicenseeInfo.LicenseNumber;
                // A fixed row of asterisks is shown instead of the real key.
                this.lbLicenseKey.Content = "************************";
                this.lbLicenseType.Content = state.LicenseeInfo.LicenseType;

                if (state.LicenseOk())
                {
                    lbLicenseStatus.Content = uiTranslator.Translate("Aktiv¤");
                    // EvaluationDaysLeft is nullable, and null > 0 is false, so a null count keeps
                    // the "Aktiv" status. For example, a count of 3 is passed as the argument for
                    // the [ARG0] placeholder.
                    if (state.EvaluationDaysLeft > 0)
                    {
                        lbLicenseStatus.Content = "Upphör snart (om [ARG0] dagar)¤".ToTranslatable(state.EvaluationDaysLeft?.ToString()).Translate(this.uiTranslator);
                    }
                }
                else
                {
                    lbLicenseStatus.Content = uiTranslator.Translate("Upphört¤");
                }
            }

            //Solves the problem where a user with prev trial would loose access to the button,
            //Visibility of the button is instead based on trialsettings
            startTrialButton.Visibility = isViewer && !hasHadTrial ? Visibility.Visible : Visibility.Collapsed;

            // For example, viewer settings combined with a state where HasHadTrial is true
            // collapse the trial button. The downgrade button is shown only when the settings are
            // a trial.
            downgradeViewerButton.Visibility = isTrial ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnEditLicenseClick(object sender, RoutedEventArgs e)
        {
            // Loads the real key into the text box, or null if there is none. This is a toggle:
            // clicking the edit button again makes the box read-only again.
            var licenseKey = licenseService.GetLicenseKey();
            tbLicenseKey.Text = licenseKey?.Value;
            tbLicenseKey.IsReadOnly = !tbLicenseKey.IsReadOnly;
            lbUpdateLicenseErrorMsg.Visibility = Visibility.Hidden;
        }

        private void OnCommitLicensUpdateClick(object sender, RoutedEventArgs e)
        {
            // The read-only flag is toggled back, and the text is sent exactly as typed, without
            // validation.
            tbLicenseKey.IsReadOnly = !tbLicenseKey.IsReadOnly;
            var newkey = tbLicenseKey.Text;
            UpdateLicenseKey(newkey);
        }

        private void OnEditCancelLicensUpdateClick(object sender, RoutedEventArgs e)
        {
            tbLicenseKey.IsReadOnly = !tbLicenseKey.IsReadOnly;
            // Toggles the read-only flag and clears the box. The masked label is not changed.
            tbLicenseKey.Text = string.Empty;
        }

        private void UpdateLicenseKey(string licenseKey)
        {
            // The license service's UpdateLicenseKey returns a bool. On false, the handler shows
            // the error label. On true, it masks the key label again.
            this.DoAsync(() => licenseService.UpdateLicenseKey(new LicenseKey(licenseKey)),
                result =>
                {
                    if (!result)
                    {
                        lbUpdateLicenseErrorMsg.Content = uiTranslator.Translate("Uppdatering misslyckades¤");
                        lbUpdateLicenseErrorMsg.Visibility = Visibility.Visible;
                        return;
                    }

                    lbLicenseKey.Content = "************************";
                },
                ex =>
                {
                });
        }

        private void OnMirUpdateComplete(object sender)
        {
            // Queues InitUI at Background priority, so it runs after pending work of higher
            // priority. Any exception it throws is ignored.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.InitUI();
                }
                catch(Exception)
                {
                }
            }), System.Windows.Threading.DispatcherPriority.Background, null);
        }

        private void btUpdateLicense_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }

        internal void OnHide()
        {
            // Hides the error label, so an old failure message is gone when the page is shown
            // again.
            lbUpdateLicenseErrorMsg.Visibility = Visibility.Hidden;
        }
    }
}
