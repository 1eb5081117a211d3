/*
 * Init-only values for updating a machine, fixed once the object initializer completes; Metadata
 * begins as an empty dictionary.
 */
using System.Collections.Generic;

namespace Seldavio.Keygen.API.Data
{
  public record MachineUpdateAttributes
  {
    public string? Fingerprint { get; init; }
    public int? Cores { get; init; }
    string? Name { get; init; }
    string? Ip { get; init; }
    string? Hostname { get; init; }
    string? Platform { get; init; }
    Dictionary<string, string> Metadata { get; init; } = new();
  };
}
