/*
 * Caches completed HTTP responses by request and looks them up again.
 */
using Seldavio.Toolbox;

namespace Seldavio.Licensing.JsonApi;

public interface IHttpCache
{
    void Set(HttpRequest key, CompletedHttpResponse value);

    OperationResult<CompletedHttpResponse> TryGet(HttpRequest key);
}
