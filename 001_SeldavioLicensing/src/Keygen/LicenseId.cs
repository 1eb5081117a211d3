/*
 * Typed wrapper for a license id string, compared by value.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record LicenseId(string Value);
