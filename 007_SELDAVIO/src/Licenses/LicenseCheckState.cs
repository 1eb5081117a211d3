using System;
using Seldavio.Licensing;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Licenses;

/// <summary>
/// Represents the status of the license.
/// </summary>
public sealed record LicenseCheckState(
  LicenseValidationStatus? LicenseStatus,
  int? GraceDaysLeft,
  int? EvaluationDaysLeft,
  string OnboardedTo,
  bool HasBeenOnboarded,
  LicenseeInfo LicenseeInfo,
  string LicenseId,
  bool HasHadTrial) {
  /// <summary>
  /// Represents an empty license check state.
  /// </summary>
  public static readonly LicenseCheckState Empty = new(null, null, null, null, false, LicenseeInfo.Empty, null, false);
}

/// <summary>
/// Contains extensions to handle license check state.
/// </summary>
public static class LicenseCheckStateExtensions {
  /// <summary>
  /// Returns true if the license is valid.
  /// </summary>
  /// <param name="licenseCheckState">The license check state to check.</param>
  public static bool LicenseOk(this LicenseCheckState licenseCheckState) {
    // Only Valid and Offline count as usable. A null status, as in Empty, is not OK.
    return licenseCheckState.LicenseStatus is LicenseValidationStatus.Valid or LicenseValidationStatus.Offline;
  }

  /// <summary>
  /// Returns true if the license is expired
  /// </summary>
  /// <param name="licenseCheckState">The license check state to check.</param>
  public static bool LicenseExpired(this LicenseCheckState licenseCheckState) {
    // OfflineExpired does not match here. Callers that need both must also check
    // LicenseOfflineExpired.
    return licenseCheckState.LicenseStatus is LicenseValidationStatus.Expired;
  }

  /// <summary>
  /// Returns true if the license is offline expired.
  /// </summary>
  /// <param name="licenseCheckState">The license check state to check.</param>
  public static bool LicenseOfflineExpired(this LicenseCheckState licenseCheckState) {
    return licenseCheckState.LicenseStatus is LicenseValidationStatus.OfflineExpired;
  }

  /// <summary>
  /// Returns true if the license is locked.
  /// </summary>
  /// <param name="licenseCheckState">The license check state to check.</param>
  public static bool LicenseLocked(this LicenseCheckState licenseCheckState) {
    // Covers every status other than Valid and Offline, including null, so it is broader than
    // Expired or Invalid.
    return !licenseCheckState.LicenseOk();
  }

  /// <summary>
  /// Returns true if the license is invalid.
  /// </summary>
  /// <param name="licenseCheckState">The license check state to check.</param>
  public static bool LicenseInvalid(this LicenseCheckState licenseCheckState) {
    // A missing key is reported as invalid alongside a rejected one.
    return licenseCheckState.LicenseStatus is LicenseValidationStatus.Invalid or LicenseValidationStatus.MissingLicenseKey;
  }
}

/// <summary>
/// Represents licensee information.
/// </summary>
/// <param name="LicenseNumber">The license number.</param>
/// <param name="Name">The name of the licensee.</param>
/// <param name="Email">The email address of the licensee.</param>
/// <param name="Company">The name of the company for corporate licenses</param>
/// <param name="NumUsers">The number of users for multi-user licenses.</param>
/// <param name="LicenseType">The type of license.</param>
public sealed record LicenseeInfo(
  string LicenseNumber,
  string Name,
  string Email,
  string Company,
  int NumUsers,
  string LicenseType) {
  /// <summary>
  /// Every string field of Empty shows this text instead of null, while NumUsers stays 0.
  /// </summary>
  private const string NA = "N/A";

  /// <summary>
  /// Represents an empty or N/A license state.
  /// </summary>
  public static readonly LicenseeInfo Empty
    = new(NA, NA, NA, NA, 0, NA);
}

/// <summary>
/// Defines a proxy for network access.
/// </summary>
/// <param name="ProxyServer">The URI of the proxy server.</param>
/// <param name="ProxyPort">The port number of the proxy server.</param>
public sealed record NetworkProxy(
  Uri ProxyServer,
  int ProxyPort) {
  /// <summary>
  /// Represents an empty network proxy.
  /// </summary>
  public static readonly NetworkProxy Empty = new(null, 0);
}
