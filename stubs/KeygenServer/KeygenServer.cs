// Stand-in for the Keygen licence server (https://api.keygen.sh/v1, the JSON:API web service that the
// 001 KeygenClient/KeygenHttpClient and 007 KeygenLicenseServiceV2 call). No licence server can be had
// here, so this one listens on a free loopback port and ALWAYS REFUSES: no key is ever valid, no machine
// is ever activated, whatever it is sent. It makes no key and has no setting that makes it accept one.
//   GET  /v1/ping                                           -> 200
//   POST /v1/accounts/{a}/licenses/actions/validate-key     -> 200, meta.valid false, code NOT_FOUND
//   /v1/accounts/{a}/machines[/{id}[/actions/ping]], /licenses/{id} -> 401, error LICENSE_INVALID
// A body it cannot read as JSON:API (Content-Type application/vnd.api+json, a JSON object) gets 400.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace KeygenServer;

public sealed class KeygenServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();

    /// <summary>The server's address, e.g. http://127.0.0.1:50123 (the KEYGEN_API_URL setting).</summary>
    public string Address { get; }

    public KeygenServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        listener.Prefixes.Add(Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            var (status, body) = Answer(context.Request);
            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/vnd.api+json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    private static (int, string) Answer(HttpListenerRequest request)
    {
        var path = request.Url.AbsolutePath;
        if (path == "/v1/ping")
        {
            return (200, "{\"meta\":{\"pong\":true}}");
        }
        if (request.HasEntityBody && !ReadsAsJsonApi(request))
        {
            return Error(400, "Bad request", "The request body is not JSON:API (Content-Type application/vnd.api+json)", "BAD_REQUEST");
        }
        if (!path.StartsWith("/v1/accounts/"))
        {
            return Error(404, "Not found", "The requested endpoint was not found", "NOT_FOUND");
        }
        if (request.HttpMethod == "POST" && path.EndsWith("/licenses/actions/validate-key"))
        {
            return (200, "{\"data\":null,\"meta\":{\"ts\":\"" + DateTime.UtcNow.ToString("o") + "\",\"valid\":false,\"detail\":\"does not exist\",\"code\":\"NOT_FOUND\"}}");
        }
        return Error(401, "Unauthorized", "License key is not valid", "LICENSE_INVALID");
    }

    private static bool ReadsAsJsonApi(HttpListenerRequest request)
    {
        if (request.ContentType == null || !request.ContentType.StartsWith("application/vnd.api+json"))
        {
            return false;
        }
        try
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            using var document = JsonDocument.Parse(reader.ReadToEnd());
            return document.RootElement.ValueKind == JsonValueKind.Object;
        }
        catch (JsonException)
        {
            return false;
        }
    }

    private static (int, string) Error(int status, string title, string detail, string code)
    {
        return (status, "{\"errors\":[{\"title\":\"" + title + "\",\"detail\":\"" + detail + "\",\"code\":\"" + code + "\"}]}");
    }

    public void Dispose()
    {
        listener.Close();
    }
}
