namespace Seldavio.Keygen.API.Data
{
    /// <summary>
    /// The status of a license, as Keygen writes it in <see cref="LicenseAttributes.Status"/> (read by name).
    /// </summary>
    public enum LicenseStatus
    {
        /// <summary>
        /// Names must match Keygen's status strings exactly, since they are read by name.
        /// </summary>
        ACTIVE,
        EXPIRING,
        EXPIRED,
        SUSPENDED,
        INACTIVE,
        BANNED
    }
}
