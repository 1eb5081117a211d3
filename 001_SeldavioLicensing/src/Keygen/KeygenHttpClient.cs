/*
 * Sends HttpRequest values through one HttpClient rooted at the account base address and turns the
 * replies into CompletedHttpResponse objects. ConvertRequest builds the HttpRequestMessage, adding
 * the query string, the body and the headers. Send runs it synchronously and stores each completed
 * response in the optional cache. On any exception it returns a cached response for an equal
 * request if one exists, and otherwise rethrows. SendAsync does the same conversion without
 * logging or caching.
 */
using Seldavio.Licensing.JsonApi;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Logging;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Seldavio.Licensing.Keygen;

public class KeygenHttpClient : IHttpClient
{
    private readonly HttpClient client;
    private readonly IHttpCache? cache;

    private static readonly ILogger logger = Logger.GetLogger<KeygenHttpClient>();

    public KeygenHttpClient(AccountId accountId, IHttpCache? cache)
    {
        // The trailing slash keeps the account segment when relative URIs are resolved, e.g.
        // "machines" becomes …/v1/accounts/<id>/machines; absolute URIs ignore it.
        client = new HttpClient
        {
            BaseAddress = new Uri($"{KeygenClient.ApiAddress}/v1/accounts/{accountId.Value}/"),
        };
        this.cache = cache;
    }


    private HttpRequestMessage ConvertRequest(HttpRequest request)
    {

        var uri = request.Uri;

        // Build the Uri
        if (request.Query.Count > 0)
        {
            // A query already present in the URI together with dictionary entries raises an
            // exception instead of being merged.
            if (!string.IsNullOrEmpty(request.Uri.Query))
            {
                throw new Exception("Combining two request query parameters not supported");
            }

            // Setting Query replaces the URI's query; entries are joined unescaped, e.g. {a=1,b=2}
            // gives ?a=1&b=2.
            var uriBuilder = new UriBuilder(uri)
            {
                Query = string.Join("&", request.Query.Select(kvp => $"{kvp.Key}={kvp.Value}"))
            };

            uri = uriBuilder.Uri;
        }

        // Build the request with query and method and add headers/content
        var message = new HttpRequestMessage(request.Method, uri);
        if (request.Content is not null)
        {
            // The media type is read from Headers under HttpRequestHeader.ContentType.ToString(),
            // i.e. "ContentType"; a non-null Content without that entry throws
            // KeyNotFoundException.
            message.Content = new StringContent(request.Content, Encoding.UTF8, request.Headers[HttpRequestHeader.ContentType.ToString()]);
        }

        // Add keygen headers
        foreach (var header in request.Headers)
        {
            message.Headers.Add(header.Key, header.Value);
        }

        return message;
    }

    public async Task<CompletedHttpResponse> SendAsync(HttpRequest request)
    {
        var httpResponse = await client.SendAsync(ConvertRequest(request));

        var responseContent = await httpResponse.Content.ReadAsStringAsync();

        var responseHeaders = new Dictionary<string, string>();
        // Only HttpResponseMessage.Headers are copied; content headers such as Content-Type live
        // on Content.Headers and are left out.
        foreach (var header in httpResponse.Headers)
        {
            // Join multiple header values with a comma as per HTTP spec
            responseHeaders.Add(header.Key, string.Join(", ", header.Value));
        }

        return new CompletedHttpResponse(request, httpResponse.StatusCode, responseContent, responseHeaders);
    }

    public CompletedHttpResponse Send(HttpRequest request, bool useCacheFallback = false, bool validateSignature = true, CancellationToken cancellationToken = default)
    {
        try
        {
            logger.Debug($"Send license related http request: {request.Method} {request.Uri}");

            // The token only prevents the send if it is cancelled before the task starts; Wait
            // then blocks the calling thread until the reply arrives.
            var sendTask = Task.Run(() => client.SendAsync(ConvertRequest(request)), cancellationToken);

            sendTask.Wait();

            if (sendTask.IsFaulted && sendTask.Exception is not null)
            {
                throw sendTask.Exception.InnerException!;
            }
            var httpResponse = sendTask.Result;

            var responseContent = httpResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            var responseHeaders = new Dictionary<string, string>();
            foreach (var header in httpResponse.Headers)
            {
                // Join multiple header values with a comma as per HTTP spec
                responseHeaders.Add(header.Key, string.Join(", ", header.Value));
            }

            var validResponse = new CompletedHttpResponse(request, httpResponse.StatusCode, responseContent, responseHeaders);

            // Every completed response is cached, whatever its status code, so later failures can
            // fall back to it.
            cache?.Set(request, validResponse);

            return validResponse;
        }
        catch (Exception exp)
        {
            // See if we can fetch the key in cache and use as a short term offline fallback solution
            if (cache is not null)
            {
                // Looks up by request equality; on a miss the original exception is rethrown
                // below.
                var cachedLicenseResult = cache.TryGet(request);

                if (cachedLicenseResult.IsSuccess())
                {
                    return cachedLicenseResult.Value!;
                }
            }

            throw exp;
        }
    }


    private string EncodeBase64UrlSafe(byte[] toEncodeAsBytes)
    {
        string returnValue = Convert.ToBase64String(toEncodeAsBytes);

        //Replace the standard Base64 URL unsafe chars with safer substitutes
        returnValue = returnValue.TrimEnd('=').Replace('+', '-').Replace('/', '_');

        return returnValue;
    }

    private static byte[] Sha256(string s)
    {
        using var sha256 = SHA256.Create();
        return sha256.ComputeHash(Encoding.UTF8.GetBytes(s));
    }


    public Dictionary<string, string> GetDefaultRequestHeaders()
    {
        // Builds a fresh dictionary per call so callers can add headers without sharing them; this
        // entry asks the server to sign responses with Ed25519.
        var defaultHeaders = new Dictionary<string, string>
        {
            { "Keygen-Accept-Signature", "algorithm=\"ed25519\"" },
        };

        return defaultHeaders;
    }
}
