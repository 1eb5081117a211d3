/*
 * One API call's outcome: status, parsed value, or failure details.
 */
using Seldavio.Keygen.API.Data;
using System.Net;

namespace Seldavio.Licensing.JsonApi;

public sealed record JsonApiResponse<T>(bool Success, HttpStatusCode? HttpCode, T? Value, Exception? Exception, Error? Error);
