namespace Seldavio.Keygen.API.Data;

/// <summary>
/// The <see cref="ValidationMeta.Code"/> of a key validation, as Keygen writes it (read by name).
/// </summary>
public enum ValidationCode
{
    // what the server answers for a valid, an expired and a suspended licence: it must be readable
    VALID,
    EXPIRED,
    SUSPENDED,
    /// <summary>
    /// These codes are read by name too; renaming one stops it from matching.
    /// </summary>
    NOT_FOUND,
    NO_MACHINE,
    NO_MACHINES,
    FINGERPRINT_SCOPE_REQUIRED,
    FINGERPRINT_SCOPE_MISMATCH,
    FINGERPRINT_SCOPE_EMPTY
}
