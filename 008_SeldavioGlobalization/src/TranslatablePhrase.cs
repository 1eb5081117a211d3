namespace Seldavio.Globalization
{
    // Make it a data class for convenience
    public sealed record TranslatablePhrase(string Key, string Translation);
}
