/*
 * Holds a license key or id as one string; which kind it was is not kept.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record LicenseKeyOrId(string Value)
{
    public LicenseKeyOrId(LicenseKey licenseKey) : this(licenseKey.Value)
    {
    }

    public LicenseKeyOrId(LicenseId licenseId) : this(licenseId.Value)
    {
    }
}
