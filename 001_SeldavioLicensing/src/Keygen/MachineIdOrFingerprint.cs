/*
 * Holds a machine id or a fingerprint as one string; which kind it was is not kept.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record MachineIdOrFingerprint(string Value)
{
    public MachineIdOrFingerprint(MachineId machineId) : this(machineId.Value)
    {
    }

    public MachineIdOrFingerprint(MachineFingerprint fingerprint) : this(fingerprint.Value)
    {
    }
}
