/*
 * Contracts for licensing: a license service that refreshes and reports its check state, lets
 * callbacks register for state changes, and reads or updates the license key; and services that
 * read and update license settings.
 */
using System.Collections.Generic;
using Seldavio.Toolbox;

namespace Seldavio.Licenses
{
	public interface ILicenseService
	{
		void ResetState();
		void RefreshLicenseInfo(bool reset);
		LicenseCheckState GetState();
		void RegisterCallback(ILicenseServiceStateCallback callback);
		void UnregisterCallback(ILicenseServiceStateCallback callback);
		Seldavio.Licensing.Keygen.LicenseKey GetLicenseKey();
		/// <summary>
		/// Updating the key returns an OperationResult carrying a string, so a failure is reported
		/// in the result.
		/// </summary>
		OperationResult<string> UpdateLicenseKey(Seldavio.Licensing.Keygen.LicenseKey key);
	}

	public interface ILicenseServiceStateCallback
	{
		void OnStateChanged(LicenseCheckState newState);
	}

	public interface ILicenseStateChangeListner
	{
		void LicenseStateChanged(bool lockVerified, LicenseCheckState licenseCheckState);
	}

	public interface IRuntimeConfigFromLicenseMetadata
	{
		void SetMetadata(IReadOnlyDictionary<string, string>? metadata);
	}
}

namespace Seldavio.Settings
{
	public interface ILicenseSettingsService
	{
		LicenseSettings GetLicenseSettings();
	}

	public interface ILicenseSettingsEditService
	{
		OperationResult UpdateSettings(LicenseSettings licenseSettings);
	}
}
