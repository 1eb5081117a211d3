using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data;

/// <summary>
/// Holds meta data with a specific code, to see if a license is valid.
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate">Validating a License</see>.
/// </remarks>
/// <param name="Ts">The UTC timestamp, this document was generated at.</param>
/// <param name="Valid">
/// For the latter, if this license gets validated against a certain key, will tell us about, if the license is on any state that <b>breakes license compliance</b>.
/// </param>
/// <param name="Detail">Additional data to explain why a license might be considered invalid.</param>
/// <param name="Code">
/// Additional information as a code to determine the correct action to qeue.
/// </param>
public record ValidationMeta(string Ts, bool Valid, string Detail, ValidationCode Code)
{
}
