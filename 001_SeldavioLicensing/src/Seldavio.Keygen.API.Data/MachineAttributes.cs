/*
 * Settable machine attributes, with timestamps kept as raw strings; System.Text.Json
 * deserialization throws if Cores or HeartbeatStatus is missing.
 */
using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data
{
  public record MachineAttributes
  {
    public string? Fingerprint { get; set; }
    /// <summary>
    /// The key must appear in the JSON, though a null value still passes because the type is
    /// nullable.
    /// </summary>
    [JsonRequired] public int? Cores { get; set; }
    public string? Ip { get; set; }
    public string? Hostname { get; set; }
    public string? Platform { get; set; }
    public string? Name { get; set; }
    public int? MaxProcesses { get; set; }
    public bool RequireHeartbeat { get; set; }
    [JsonRequired] public string HeartbeatStatus { get; set; } = "";
    public long? HeartbeatDuration { get; set; }
    public string? LastHeartbeat { get; set; }
    public string? NextHeartbeat { get; set; }
    public string? LastCheckOut { get; set; }
    public string? Created { get; set; }
    public string? Updated { get; set; }
  }
}
