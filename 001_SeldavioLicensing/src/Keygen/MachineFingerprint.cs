/*
 * Typed wrapper for a machine fingerprint string, compared by value.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record MachineFingerprint(string Value);
