/*
 * Typed wrapper for a machine id string, compared by value.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record MachineId(string Value);
