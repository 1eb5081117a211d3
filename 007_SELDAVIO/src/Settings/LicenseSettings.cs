/*
 * Stores and reads the license settings as one object under a fixed key in the settings data
 * store, serving both the read side and the edit side from the same service. A read that yields no
 * stored value falls back to LicenseSettings.Empty, and an update given null stores Empty, so both
 * paths deal in a non-null record. LicenseSettings classifies OnboardedTo case-insensitively, and
 * LicenseValidation holds the two nullable dates used for validation.
 */
using System;
using Seldavio.Services.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.Settings;

[AutoRegister]
public sealed class LicenseSettingsService : ILicenseSettingsService, ILicenseSettingsEditService
{
    /// <summary>
    /// The whole record is saved and loaded under this one key, so reads and writes must share it.
    /// </summary>
    internal const string KEY = nameof(LicenseSettings);
    private readonly IC<Services.Settings.ISettingsDataService> isettingsDataService;

    public LicenseSettingsService(IC<Services.Settings.ISettingsDataService> settingsDataService)
    {
        isettingsDataService = settingsDataService;
    }

    LicenseSettings ILicenseSettingsService.GetLicenseSettings() =>
        isettingsDataService.Instance.GetObject<LicenseSettings>(KEY).GetValueOrDefault(LicenseSettings.Empty);

    OperationResult ILicenseSettingsEditService.UpdateSettings(LicenseSettings licenseSettings)
    {
        FixLater.Do("validate the settings?");
        isettingsDataService.Instance.SetObject(KEY, licenseSettings ?? LicenseSettings.Empty);
        return OperationResult.Success;
    }
}

public sealed record LicenseSettings(string SerialNumber, bool HasBeenOnboarded, string OnboardedTo, LicenseValidation LicenseValidation = null, string LicenseSignature = "")
{
    public static readonly LicenseSettings Empty = new LicenseSettings(string.Empty, false, string.Empty, LicenseValidation.Empty, default);
    /// <summary>
    /// The comparison ignores case, so "Trial" and "TRIAL" both count, while a null OnboardedTo
    /// gives false.
    /// </summary>
    public bool IsTrial => string.Equals(OnboardedTo, "trial", StringComparison.OrdinalIgnoreCase);
    public bool IsViewer => string.Equals(OnboardedTo, "viewer", StringComparison.OrdinalIgnoreCase);
    public bool IsLicensekey => string.Equals(OnboardedTo, "licensekey", StringComparison.OrdinalIgnoreCase);
}

public sealed record LicenseValidation(DateTime? LastValidLicenseDate, DateTime? StartGracePeriodForValidLicense)
{
    public static readonly LicenseValidation Empty = new LicenseValidation(null, null);

    /// <summary>
    /// Hashes the two nullable dates as a tuple, so records with equal dates produce equal hashes.
    /// </summary>
    public override int GetHashCode() => (LastValidLicenseDate, StartGracePeriodForValidLicense).GetHashCode();
}
