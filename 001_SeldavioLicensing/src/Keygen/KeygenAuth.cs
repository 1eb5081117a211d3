/*
 * Holds one HTTP header name and value used to authenticate Keygen API calls. A license key or a
 * token becomes an Authorization header with a License or Bearer prefix.
 */
using System.Net;

namespace Seldavio.Licensing.Keygen;

// See https://keygen.sh/docs/api/authentication/
public class KeygenAuth
{
    private readonly HttpRequestHeader headerType;
    private readonly string headerValue;

    public KeygenAuth(HttpRequestHeader headerType, string headerValue)
    {
        this.headerType = headerType;
        this.headerValue = headerValue;
    }

    public KeygenAuth(LicenseKey licenseKey) : this(HttpRequestHeader.Authorization, $"License {licenseKey.Value}")
    {
    }

    public KeygenAuth(Token token) : this(HttpRequestHeader.Authorization, $"Bearer {token.Value}")
    {
    }

    public HttpRequestHeader HeaderType => headerType;

    public string HeaderValue => headerValue;
}
