/*
 * Record for a license file, holding three strings read from the JSON keys enc, sig and alg.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data;

[DebuggerDisplay("Keygen License File")]
public record LicenseFile(
    // Base64 encoded ciphertext
    [property: JsonPropertyName(name: "enc")] string enc,

    // Base64 encoded signature
    [property: JsonPropertyName(name: "sig")]
    string sig,

    [property: JsonPropertyName(name: "alg")]
    string alg);
