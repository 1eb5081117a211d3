/*
 * Immutable pairing of a country code with its display name.
 */
namespace Seldavio
{

    public sealed record CountryInfo(string CountryCode, string Name);
}
