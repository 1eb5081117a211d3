/*
 * Account identifier that is placed in the client's base address path.
 */
namespace Seldavio.Licensing.Keygen;

public record AccountId(string Value);
