/*
 * Typed wrapper for a license key string, compared by value.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record LicenseKey(string Value);
