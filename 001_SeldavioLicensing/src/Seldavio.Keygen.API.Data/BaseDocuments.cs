#nullable enable

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Seldavio.Keygen.API.Data;

/// <summary>
/// Offers the number of pages for paging, and the total items.
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate">Validating a License</see>.
/// </remarks>
public class PaginationLinksMeta
{
	/// <summary>
	/// Not nullable, so a response without this field deserializes to 0, which reads the same as a
	/// result with no pages.
	/// </summary>
	public int Pages { get; set; }
	/// <summary>
	/// Like Pages, this is 0 when the field is absent, so 0 alone does not prove an empty result.
	/// </summary>
	public int Count { get; set; }
}

/// <summary>
/// Provides meta data about the available pages.
/// </summary>
/// <remarks>
/// Used in: <see href="https://app.keygen.sh/docs/api/cryptographic-licenses/#licenses-actions-validate">Validating a License</see>.
/// </remarks>
public class PaginationLinks
{
	/// <summary>
	/// There is no initializer, so this stays null when the response has no meta object, despite
	/// the non-nullable type. Check it before reading Pages or Count.
	/// </summary>
	public PaginationLinksMeta Meta { get; set; }
}

/// <summary>
/// A base document to share data that was returned directly by the server.
/// Used as a container for validations, custom error handling and general responses.
/// </summary>
/// <typeparam name="T">
/// The type of data the <see cref="Document{T}"/> object contains.
/// </typeparam>
public class Document<T>
{
	/// <summary>
	/// The actual payload, delivered by a endpoint.
	/// </summary>
	public T? Data { get; set; }

	/// <summary>
	/// A (issue-)collection of error(s) that might got raised or returned during the communication with the server.<br />
	/// Note: <b>Should be empty if everything worked out.</b>
	/// </summary>
	public List<Error> Errors { get; set; } = new();
}

/// <summary>
/// A <see cref="Document{T}"/> that is used to validate a license via key.
/// </summary>
/// <typeparam name="T">The type of data <see cref="Document{T}.Data"/> should reflect.</typeparam>
public class ValidationDocument<T> : Document<T>
{
	/// <summary>
	/// Some meta data in order to check if a license is <see cref="ValidationMeta.Valid"/>.
	/// </summary>
	public ValidationMeta? Meta { get; set; }
}

/// <summary>
/// A <see cref="Document{T}"/> that is made to recieve paginated responses from a endpoint.
/// </summary>
/// <typeparam name="T">
/// The type of data <see cref="Document{T}.Data"/> should reflect.
/// </typeparam>
public class PaginatedDocument<T> : Document<T>
{
	/// <summary>
	/// Provides the paging information of the response.
	/// </summary>
	public PaginationLinks? Links { get; set; }
}
