/*
 * Positional record pairing a policy's type and id with its attributes.
 */
namespace Seldavio.Keygen.API.Data
{
  public record Policy(
    string Type,
    string Id,
    PolicyAttributes Attributes
  );
}
