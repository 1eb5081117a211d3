/*
 * Describes an HTTP request: method, URI, headers, separate query parameters and optional body
 * text. It is the input to an IHttpClient and the lookup key for cached responses. The JSON
 * constructor takes every field, and the shorter constructors fill in empty headers and query and
 * an empty-string body. Equality and hashing treat headers and query as unordered pair sets.
 */
using System.Text.Json.Serialization;

namespace Seldavio.Licensing.JsonApi;

public class HttpRequest : IEquatable<HttpRequest>
{
    private readonly HttpMethod method;
    private readonly Uri uri;
    private readonly string? content;

    public HttpMethod Method => method;

    public Uri Uri => uri;

    public Dictionary<string, string> Headers => headers;

    public Dictionary<string, string> Query => query;

    public string? Content => content;

    /// <summary>
    /// Appends the query entries unescaped; e.g. path /v1/licenses with {product=p1, machine=m1}
    /// gives /v1/licenses?product=p1&amp;machine=m1, and with no entries just uri.PathAndQuery.
    /// </summary>
    public string ToPathAndQuery => query.Count == 0 ? uri.PathAndQuery : uri.PathAndQuery + "?" + string.Join("&", Query.Select(kvp => $"{kvp.Key}={kvp.Value}"));


    private readonly Dictionary<string, string> headers = new Dictionary<string, string>(new Dictionary<string, string>());
    private readonly Dictionary<string, string> query = new Dictionary<string, string>(new Dictionary<string, string>());

    /// <summary>
    /// System.Text.Json binds this constructor's parameters to the properties by name when
    /// deserialising.
    /// </summary>
    [JsonConstructor]
    public HttpRequest(HttpMethod method, Uri uri, Dictionary<string, string> headers, Dictionary<string, string> query, string? content)
    {
        this.method = method;
        this.uri = uri;
        // Copies both dictionaries so the request shares no state with the caller's collections.
        this.headers = new Dictionary<string, string>(headers);
        this.query = new Dictionary<string, string>(query);
        this.content = content;
    }

    public HttpRequest(HttpMethod method, Uri uri, Dictionary<string, string> headers, string? content) : this(method, uri, headers, new Dictionary<string, string>(), content)
    { }

    /// <summary>
    /// Sets Content to "" rather than null, which matters to equality ("" differs from null) and to
    /// senders that test Content for null.
    /// </summary>
    public HttpRequest(HttpMethod method, Uri uri, Dictionary<string, string> headers) : this(method, uri, headers, new Dictionary<string, string>(), "")
    { }

    public HttpRequest(HttpMethod method, Uri uri) : this(method, uri, new Dictionary<string, string>(), new Dictionary<string, string>(), "")
    { }

    public override bool Equals(object? obj)
    {
        if (obj is null || obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((HttpRequest)obj);
    }

    public bool Equals(HttpRequest? other)
    {
        if (other is null)
        {
            return false;
        }

        // Same count and no missing pair means identical pair sets, independent of insertion
        // order.
        var headerEquals = (Headers.Count == other.Headers.Count && !Headers.Except(other.Headers).Any());
        var queryEquals = (Query.Count == other.Query.Count && !Query.Except(other.Query).Any());

        return this.method.Equals(other.method) && this.Uri.Equals(other.Uri) && headerEquals && queryEquals && this.Content == other.Content;
    }

    public override int GetHashCode()
    {
        // Header and query pairs are XORed in so that hashing, like Equals, ignores dictionary
        // order.
        var result = (method, Uri, Content).GetHashCode();

        foreach (var key in Headers.Keys)
        {
            result ^= key.GetHashCode() ^ Headers[key].GetHashCode();
        }

        foreach (var key in Query.Keys)
        {
            result ^= key.GetHashCode() ^ Query[key].GetHashCode();
        }

        return result;
    }

    public static bool operator ==(HttpRequest? request1, HttpRequest? request2)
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

    public static bool operator !=(HttpRequest? request1, HttpRequest? request2)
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
