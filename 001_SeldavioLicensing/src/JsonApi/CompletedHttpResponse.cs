/*
 * Holds one finished HTTP exchange: the request that produced it, the status code, the body text
 * and a copy of the response headers. Equality compares all four, with header dictionaries
 * compared as unordered sets of key/value pairs.
 */
using System.Net;

namespace Seldavio.Licensing.JsonApi;

public class CompletedHttpResponse : IEquatable<CompletedHttpResponse>
{
    private readonly HttpStatusCode statusCode;
    private readonly string data;
    private readonly Dictionary<string, string> headers = new Dictionary<string, string>(new Dictionary<string, string>());
    private readonly HttpRequest request;

    public CompletedHttpResponse(HttpRequest request, HttpStatusCode statusCode, string data, Dictionary<string, string> headers)
    {
        this.request = request;
        this.statusCode = statusCode;
        this.data = data;
        // Copies the caller's dictionary so later changes to it don't alter this response.
        this.headers = new Dictionary<string, string>(headers);
    }

    public HttpStatusCode StatusCode => statusCode;

    public string Data => data;
    public Dictionary<string, string> Headers => headers;

    public HttpRequest Request => request;

    public override bool Equals(object? obj)
    {
        if (obj is null || obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((CompletedHttpResponse)obj);
    }

    public bool Equals(CompletedHttpResponse? other)
    {
        if (other is null)
        {
            return false;
        }

        // Equal counts and no pair of ours missing from theirs mean the same pair set in any
        // insertion order; e.g. {a:1,b:2} equals {b:2,a:1} but not {a:1,b:3}.
        var headerEquals = Headers.Count == other.Headers.Count && !Headers.Except(other.Headers).Any();
        return this.statusCode.Equals(other.statusCode) && Data.Equals(other.Data) && headerEquals && this.request.Equals(other.request);
    }

    public override int GetHashCode()
    {
        var result = (Request, StatusCode, Data).GetHashCode();

        foreach (var key in Headers.Keys)
        {
            // XOR is order-independent, so dictionaries that are equal under Equals hash alike
            // whatever their enumeration order.
            result ^= key.GetHashCode() ^ Headers[key].GetHashCode();
        }

        return result;
    }

    public static bool operator ==(CompletedHttpResponse? request1, CompletedHttpResponse? request2)
    {
        if (request1 is null && request2 is null)
        {
            return true;
        }

        if (request1 is null || request2 is null)
        {
            return false;
        }

        return request1.Equals(request2);
    }

    public static bool operator !=(CompletedHttpResponse? request1, CompletedHttpResponse? request2)
    {
        if (request1 is null && request2 is null)
        {
            return false;
        }

        if (request1 is null || request2 is null)
        {
            return true;
        }

        return !request1.Equals(request2);
    }
}
