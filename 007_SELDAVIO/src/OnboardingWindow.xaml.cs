/*
 * Hosts the trial signup control in a window no wider than 600 units and records the onboarding
 * outcome. When signup completes, the window rereads the current license settings, writes back a
 * copy marked as onboarded with the chosen target, and then closes. Going back closes the window
 * without saving anything.
 */
using System;
using Seldavio.Licenses;
using Seldavio.Onboarding;
using Seldavio.Settings;
using Seldavio.UI.Wpf;

namespace Seldavio
{
	public sealed class OnboardingWindow : System.Windows.Window
    {
		public OnboardingWindow(
			IUITranslator translator,
			ILicenseService licenseService,
            ILicenseSettingsService licenseSettingsService,
			ILicenseSettingsEditService licenseSettingsEditService
			)

		{
			MaxWidth = 600;

            var licenseContactSearch = new ActivateTrialControl(translator, licenseService, licenseSettingsService, licenseSettingsEditService);
            licenseContactSearch.SignupCompleted += OnSignupCompleted;
            licenseContactSearch.BackRequested += OnBackRequested;

			Content = licenseContactSearch;
            this.licenseSettingsService = licenseSettingsService;
            this.licenseSettingsEditService = licenseSettingsEditService;
        }

        private readonly ILicenseSettingsService licenseSettingsService;
		private readonly ILicenseSettingsEditService licenseSettingsEditService;

		private void OnBackRequested(object? sender, EventArgs e)
		{
            Close();
		}

		private void OnSignupCompleted(object? sender, SignupCompletedEventArgs e)
		{
			// The settings are read fresh at completion, so the with-copy keeps any fields changed
			// since the window opened.
			var disk = licenseSettingsService.GetLicenseSettings();
            licenseSettingsEditService.UpdateSettings(disk with { HasBeenOnboarded = true, OnboardedTo = e.OnboardedTo });
            Close();
		}
	}
}
