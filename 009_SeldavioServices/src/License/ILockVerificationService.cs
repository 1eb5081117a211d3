namespace Seldavio.Services.License;

/// <summary>
/// Whether the licence lock is verified, i.e. whether licensed functions may be used.
/// </summary>
public interface ILockVerificationService
{
    /// <summary>
    /// Only read here; this interface gives no way to set it.
    /// </summary>
    bool LockVerified { get; }
}
