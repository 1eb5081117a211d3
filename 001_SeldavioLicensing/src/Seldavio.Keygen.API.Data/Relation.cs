using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Seldavio.Keygen.API.Data;

/// <summary>
/// A link within the Keygen API to proceed and validate a <see cref="License"/> using a <see cref="Key"/>.
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate">Validating a License</see>.
/// </remarks>
/// <param name="Related">
/// The actual link, when a <see cref="RelationData"/> is present on a <see cref="Document{T}.Data">Document</see>.<br />
/// Used to proceed to the next <see cref="Document{T}"/>.
/// </param>
public record RelationLinks(Uri Related)
{
}
/// <summary>
/// A type and id provided if a relation data is offered within a <see cref="Document{T}"/>.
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
public record RelationData(string Type, string Id)
{
}
/// <summary>
/// Some <see href="https://app.keygen.sh/docs/api/#responses-meta">meta data</see> that can be provided and indicated within a relation.
/// </summary>
/// <remarks>
/// Used in: <see cref="License.Relationships"/> and their (e.g.) <see cref="LicenseRelationships.entitlements"/>.
/// </remarks>
public record RelationMeta(int? Count)
{
}
/// <summary>
/// Holds a <see cref="RelationLinks"/> to proceed and fetch a certain resource.
/// </summary>
/// <remarks>
/// Note: <b>Instead of appending actions to the key itself, we use <see cref="RelationLinks"/> in the API to provide a URI to each action</b>.
/// </remarks>
/// <remarks>
/// Used in: <see cref="License.Relationships"/> and their (e.g.) <see cref="LicenseRelationships.entitlements"/>.
/// </remarks>
public record Relation
{
	/// <summary>
	/// Provide a <see cref="RelationLinks"/> target object.
	/// </summary>
	public RelationLinks? Links { get; init; }
	/// <summary>
	/// Provide a <see cref="RelationData"/> target object.
	/// </summary>
	public RelationData? Data { get; init; }
	/// <summary>
	/// Provide <see cref="RelationMeta"/> with all the <see cref="Relation"/> target objects.
	/// </summary>
	public RelationMeta? Meta { get; init; }


	// Quick accessors for a better way of handling relations
	private Uri? LinkUri => Links?.Related;
	/// <summary>
	/// Links, Data and Meta are all optional, so each accessor yields null instead of throwing when
	/// its parent object is missing. A null DataId means either that Data was absent or that it had
	/// no id.
	/// </summary>
	private string? DataId => this.Data?.Id;
	/// <summary>
	/// Null both when Meta is absent and when Meta carries no count, so the two cases cannot be
	/// told apart from this value. A returned 0 is a real count, not a missing one.
	/// </summary>
	private int? MetaCount => Meta?.Count;
}
