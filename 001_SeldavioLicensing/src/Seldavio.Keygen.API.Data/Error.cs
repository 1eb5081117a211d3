using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data;

/// <summary>
/// Some meta data to describe, why a error occured.<br />
/// <b>Use this on your endpoint and log these, when a error occurs.</b>
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/machines/#machines-actions-create">Headless Error</see>.
/// </remarks>
/// <param name="Title">A single, format'able sentence.</param>
/// <param name="Detail">Some kind of description, for every error, which raised that exception.</param>
/// <param name="Code">
/// Some kind of identifier, which refers to a certain error (e.g.: <c>INACTIVE</c>).
/// <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate"/>.
/// </param>
public record Error(string Title, string Detail, string Code)
{
}
