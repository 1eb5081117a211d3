namespace Seldavio.Licensing;

/// <summary>
/// The outcome of a license check (see LicenseCheckState).
/// </summary>
public enum LicenseValidationStatus
{
    /// <summary>
    /// Declared order gives the int values; Valid is 0, the default.
    /// </summary>
    Valid,
    Offline,
    OfflineExpired,
    Expired,
    Suspended,
    Invalid,
    MissingLicenseKey
}
