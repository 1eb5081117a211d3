/*
 * Two onboarding panels built in code. ActivateLicenseKeyControl hands the trimmed key to
 * ILicenseService.UpdateLicenseKey. On failure it shows the service's message, or its own text
 * when there is none, and stays open; on success it raises SignupCompleted with the kind of
 * license. ActivateViewerControl only explains the read-only mode and raises SignupCompleted with
 * "viewer". Both raise BackRequested from their back button and leave navigation to their
 * listeners.
 */
using Seldavio.Globalization.Text;
using Seldavio.Globalization.Tools;
using Seldavio.Licenses;
using Seldavio.Licensing.Keygen;
using Seldavio.Onboarding;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Seldavio
{
    /// <summary>
    /// Aktivering med licensnyckel: nyckeln lämnas till licenstjänsten, som kontrollerar den; bara en godkänd nyckel avslutar registreringen.
    /// </summary>
    public sealed class ActivateLicenseKeyControl : UserControl
    {
        private readonly IUITranslator translator;
        private readonly ILicenseService licenseService;
        /// <summary>
        /// Chooses what SignupCompleted reports after an accepted key: TRIAL when true, LICENSEKEY
        /// otherwise.
        /// </summary>
        private readonly bool isLicenseKeyTrialActivation;
        private readonly TextBox tbKey;
        private readonly TextBlock tbError;

        /// <summary>
        /// Raised only after the license service reports success; a listener decides what follows.
        /// </summary>
        public event EventHandler<SignupCompletedEventArgs>? SignupCompleted;
        public event EventHandler? BackRequested;

        public ActivateLicenseKeyControl(IUITranslator translator, ILicenseService licenseService, ILicenseSettingsService licenseSettingsService,
            ILicenseSettingsEditService licenseSettingsEditService, bool isLicenseKeyTrialActivation)
        {
            this.translator = translator;
            this.licenseService = licenseService;
            this.isLicenseKeyTrialActivation = isLicenseKeyTrialActivation;

            var panel = new StackPanel { MaxWidth = 500, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = translator.Translate("Licensnyckel¤"), Margin = new Thickness(10, 10, 10, 0) });
            this.tbKey = new TextBox { Margin = new Thickness(10) };
            panel.Children.Add(this.tbKey);
            // Hidden until the first failed activation, then shows the latest failure text.
            this.tbError = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10), Visibility = Visibility.Collapsed };
            panel.Children.Add(this.tbError);
            // The buttons translate their labels through the same translator; the back button only
            // raises BackRequested.
            panel.Children.Add(new CeButton("Aktivera¤".ToTranslatable(), translator, (b, e) => Activate()));
            panel.Children.Add(new CeButton("Tillbaka¤".ToTranslatable(), translator, (b, e) => BackRequested?.Invoke(this, EventArgs.Empty)));
            this.Content = panel;
        }

        private void Activate()
        {
            // Leading and trailing spaces are cut before the key is built, so pasted whitespace
            // does not reach the service.
            var result = this.licenseService.UpdateLicenseKey(new LicenseKey(this.tbKey.Text.Trim()));
            if (!result.Success)
            {
                // Ett misslyckande utan text (nyckeln godtogs inte av licenstjänsten) får kontrollens egen text
                this.tbError.Text = (result.Message.IsNullOrEmpty() ? AppLang.Licence_key_not_accepted.ToTranslatable() : result.Message).Translate(this.translator);
                this.tbError.Visibility = Visibility.Visible;
                return;
            }

            // Example: with the trial flag set, listeners receive KeygenLicenseServiceV2.TRIAL.
            this.SignupCompleted?.Invoke(this, new SignupCompletedEventArgs(this.isLicenseKeyTrialActivation ? KeygenLicenseServiceV2.TRIAL : KeygenLicenseServiceV2.LICENSEKEY));
        }
    }

    /// <summary>
    /// Val av läsläge (viewer): programmet används utan licens, bara för att läsa dokument.
    /// </summary>
    public sealed class ActivateViewerControl : UserControl
    {
        public event EventHandler<SignupCompletedEventArgs>? SignupCompleted;
        public event EventHandler? BackRequested;

        /// <summary>
        /// Needs only the translator, because no license is checked on this path.
        /// </summary>
        public ActivateViewerControl(IUITranslator translator)
        {
            var panel = new StackPanel { MaxWidth = 500, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock
            {
                Text = translator.Translate("I läsläget kan du öppna och läsa dokument men inte skapa eller ändra dem¤"),
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(10)
            });
            // The fixed "viewer" string tells listeners that the read-only mode was chosen.
            panel.Children.Add(new CeButton("Fortsätt¤".ToTranslatable(), translator, (b, e) => SignupCompleted?.Invoke(this, new SignupCompletedEventArgs("viewer"))));
            panel.Children.Add(new CeButton("Tillbaka¤".ToTranslatable(), translator, (b, e) => BackRequested?.Invoke(this, EventArgs.Empty)));
            this.Content = panel;
        }
    }
}
