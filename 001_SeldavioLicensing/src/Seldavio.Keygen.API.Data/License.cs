using System;
using System.Linq;
using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data;

/// <summary>
/// A cryptographic license we implemented relationships to both virtual and actual licenses in use within a system.<br />
/// Note: <b>There is a amount of <see cref="Relation"/>s which we did not implement (as in the JSON Bodies which returned at the time of development), they exist, but are not implemented as of now!</b>
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate">Validating a License</see>.
/// </remarks>
/// <param name="Type">
/// The type of the relationship.
/// Will usally describe a certain object (and therefore a type, e.g.: <c>policies</c>) within Keygen.
/// App this type can be treated as a object identifier, which Keygen can parse relations between objects from.
/// </param>
/// <param name="Id">A identification by uuid to reference the type.</param>
/// <param name="Attributes">Additional data for any key of any object, the <see href="https://app.keygen.sh/docs/api/schemes/#schemes-license">key</see> itself being our license token.</param>
/// <param name="Relationships">Additional relation metadata for a <see cref="License"/> object.</param>
public record License(string Type, string Id, LicenseAttributes Attributes, LicenseRelationships Relationships)
{
}

/// <summary>
/// The relational characteristics of a <see cref="License"/>, used to proceed to the next <see cref="Document{T}"/>.
/// </summary>
/// <remarks>
/// Used in: <see cref="License.Relationships"/>.
/// </remarks>
/// <param name="account">The <see cref="Relation"/> of an account the key is related to.</param>
/// <param name="group">The <see cref="Relation"/> of a group within the key's account.</param>
/// <param name="policy">The <see cref="Relation"/> to the <see href="https://app.keygen.sh/docs/api/policies/">Keygen policies</see> the key's bound to.</param>
/// <param name="entitlements">The <see cref="Relation"/> to the <see cref="Entitlements"/> the key holds entitlements to. These may be extended with unknown <see cref="Schemes.Resource"/>s.</param>
/// <param name="product">The <see cref="Relation"/> to the <see href="https://app.keygen.sh/docs/api/products/"/> a key beongs to.</param>
/// <param name="user">The <see cref="Relation"/> to the <see href="https://app.keygen.sh/docs/api/users/">user</see> this license is bound to/used by.</param>
/// <param name="machines">The <see cref="Relation"/> to the <see href="https://app.keygen.sh/docs/api/machines/">machines</see> this license is bound to/used by.</param>
/// <param name="tokens">The <see cref="Relation"/> to the <see href="https://app.keygen.sh/docs/api/tokens/#tokens">tokens</see> this license is bound to/used by.</param>
public record LicenseRelationships(Relation account, Relation product, Relation policy, Relation group, Relation user, Relation machines, Relation tokens, Relation entitlements)
{
}
