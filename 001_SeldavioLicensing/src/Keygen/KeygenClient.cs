using Seldavio.Keygen.API.Data;
using Seldavio.Licensing.JsonApi;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using System.Net;

namespace Seldavio.Licensing.Keygen;

/// <summary>
/// Wrapper for https://api.keygen.sh/v1/accounts/&lt;AccountId&gt;/
/// </summary>
public class KeygenClient : JsonApiBase
{
    private readonly Uri _baseAddress;

    /// <summary>
    /// The Keygen API server; in a Debug build (the tests) KEYGEN_API_URL in config.txt (e.g. http://127.0.0.1:5000, no trailing slash) points the client at one on this machine (loopback only).
    /// A Release build always asks api.keygen.sh: a setting beside the program must not let a local server answer the licence check.
    /// </summary>
#if DEBUG
    internal static string ApiAddress => RuntimeConfigurationManager.Instance.TryGetValue("KEYGEN_API_URL", out var address) && Uri.TryCreate(address, UriKind.Absolute, out var uri) && uri.IsLoopback ? address : "https://api.keygen.sh";
#else
    internal static string ApiAddress => "https://api.keygen.sh";
#endif

    public KeygenClient(AccountId accountId, IHttpClient httpClient) : base(httpClient)
    {
        _baseAddress = new Uri(ApiAddress + "/v1/accounts/" + accountId.Value + "/");
    }

    public Uri BaseAddress => _baseAddress;

    public JsonApiResponse<ValidationDocument<License>> ValidateLicense(LicenseKey licenseKey, bool allowUseCacheFallback = false)
    {
        var requestBody = new
        {
            meta = new
            {
                key = licenseKey.Value
            }
        };

        var request = BuildRequest(_baseAddress?.ToString() + "licenses/actions/validate-key", HttpMethod.Post, null, requestBody, null);
        var response = client.Send(request, allowUseCacheFallback, true, CancellationToken.None);

        return HandleResponse<ValidationDocument<License>, License>(response);
    }

    public JsonApiResponse<ValidationDocument<License>> ValidateLicense(LicenseKey licenseKey, MachineFingerprint deviceFingerprint, bool allowUseCacheFallback = false)
    {
        var requestBody = new
        {
            meta = new
            {
                key = licenseKey.Value,
                scope = new { fingerprint = deviceFingerprint.Value },
            }
        };

        var request = BuildRequest(_baseAddress?.ToString() + "licenses/actions/validate-key", HttpMethod.Post, null, requestBody, null);
        var response = client.Send(request, allowUseCacheFallback, true, CancellationToken.None);

        return HandleResponse<ValidationDocument<License>, License>(response);
    }

    public IList<Entitlement> ListEntitlements(KeygenAuth auth)
    {
        return GetJsonAll<Entitlement>(_baseAddress + "entitlements", null, auth);
    }

    public IList<Machine> ListMachines(KeygenAuth auth)
    {
        return GetJsonAll<Machine>(_baseAddress + "machines", null, auth);
    }

    public IList<Machine> ListMachinesForLicense(License license, KeygenAuth auth)
    {
        return GetJsonAll<Machine>(license.Relationships.machines.Links.Related.ToString(), null, auth);
    }

    public IList<Policy> ListPolicies(KeygenAuth auth)
    {
        return GetJsonAll<Policy>(_baseAddress + "policies", null, auth);
    }

    public IList<License> ListLicenses(ProductId? productId, MachineId? machineId, KeygenAuth auth)
    {
        var getParameters = new Dictionary<string, string>(); ;
        if (productId is not null)
        {
            getParameters["product"] = productId.Value;
        }

        if (machineId is not null)
        {
            getParameters["machine"] = machineId.Value;
        }

        return GetJsonAll<License>(_baseAddress + "licenses", getParameters, auth);
    }

    public IList<Policy> ListPolicies(ProductId? productIdToFilterBy, KeygenAuth auth)
    {
        var getParameters = new Dictionary<string, string>();
        if (productIdToFilterBy is not null)
        {
            getParameters["product"] = productIdToFilterBy.Value;
        }

        return GetJsonAll<Policy>(_baseAddress + "policies", getParameters, auth);
    }

    public JsonApiResponse<Document<License>> RetrieveLicense(LicenseKeyOrId keyOrId, KeygenAuth auth)
    {
        return GetJson<Document<License>, License>(_baseAddress + "licenses/" + keyOrId.Value, null, auth);
    }


    public JsonApiResponse<Document<Machine>> RetrieveMachine(MachineIdOrFingerprint idOrFingerprint, KeygenAuth auth, bool allowUseCacheFallback = false)
    {
        var request = BuildRequest(_baseAddress?.ToString() + "machines/" + idOrFingerprint.Value, HttpMethod.Get, null, null, auth);
        var response = client.Send(request, allowUseCacheFallback, true, CancellationToken.None);

        return HandleResponse<Document<Machine>, Machine>(response);
    }

    public void DeactivateMachine(MachineIdOrFingerprint idOrFingerprint, KeygenAuth auth)
    {
        Delete(_baseAddress?.ToString() + "machines/" + idOrFingerprint.Value, auth);
    }

    public JsonApiResponse<Document<Machine>> PingHeartbeat(MachineIdOrFingerprint idOrFingerprint, KeygenAuth auth)
    {
        return PostJson<Document<Machine>, Machine>(
            _baseAddress + "machines/" + idOrFingerprint.Value + "/actions/ping",
            null,
            null,
            auth);
    }

    public bool Ping(CancellationToken cancellationToken = default)
    {
        try
        {
            var response = client.Send(new HttpRequest(HttpMethod.Get, new Uri(ApiAddress + "/v1/ping"), new Dictionary<string, string>(), null), false, false, cancellationToken);

            return response.StatusCode == HttpStatusCode.OK;
        }
        catch (Exception)
        {
            return false;
        }
    }

    public OperationResult<Document<Machine>> ActivateMachine(LicenseId licenseId, LicenseKey licenseKey, MachineFingerprint fingerprint, string name, string hostname, string platform, Dictionary<string, string> metadata)
    {
        var requestBody =
            new
            {
                data = new
                {
                    type = "machine",
                    attributes = new
                    {
                        fingerprint = fingerprint.Value,
                        name = name,
                        hostname = hostname,
                        platform = platform,
                        metadata = metadata
                    },
                    relationships = new
                    {
                        license = new
                        {
                            data = new
                            {
                                type = "license",
                                id = licenseId.Value
                            }
                        }
                    }
                }
            };

        var response = PostJson<Machine>(_baseAddress + "machines", null, requestBody, new KeygenAuth(licenseKey));

        return response.ToOperationResult(x => x);
    }
}
