/*
 * Typed wrapper for a product id string, compared by value.
 */
namespace Seldavio.Licensing.Keygen;

public sealed record ProductId(string Value);
