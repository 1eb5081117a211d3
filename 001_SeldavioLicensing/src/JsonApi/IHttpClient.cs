/*
 * Sends an HTTP request and returns its completed response, and gives a dictionary of default
 * request headers.
 */
namespace Seldavio.Licensing.JsonApi;

public interface IHttpClient
{
    CompletedHttpResponse Send(HttpRequest request, bool useCacheFallback = false, bool validateSignature = true, CancellationToken cancellationToken = default);

    Dictionary<string, string> GetDefaultRequestHeaders();
}
