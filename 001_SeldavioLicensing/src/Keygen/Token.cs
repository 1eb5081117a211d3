/*
 * Typed wrapper for an API token string, which KeygenAuth sends as a Bearer credential.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record Token(string Value);
