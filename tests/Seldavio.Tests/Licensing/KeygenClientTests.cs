/*
 * Runs KeygenClient against a KeygenServer started for each test. The client's API address comes
 * in through a configuration provider. The constructor makes a RuntimeConfigurationManager that
 * answers KEYGEN_API_URL with the server's address and then builds the client. The tests check how
 * pings, validation and machine calls report what the server answers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Seldavio.Keygen.API.Data;
using Seldavio.Licensing.Keygen;
using Seldavio.Toolbox.Configuration;
using Xunit;

namespace Seldavio.Tests.Licensing
{
    // Runs alone: it sets RuntimeConfigurationManager.Instance, which other tests set too.
    [CollectionDefinition(nameof(KeygenClientTests), DisableParallelization = true)]
    public sealed class KeygenServerCollection { }

    // The licence client against the stand-in licence server (stubs/KeygenServer), which refuses every key.
    [Collection(nameof(KeygenClientTests))]
    public sealed class KeygenClientTests : IDisposable
    {
        // KEYGEN_API_URL as config.txt would hold it, with the stand-in's port.
        internal sealed class ApiUrl(string address) : IRuntimeConfigurationProvider
        {
            public int SortOrder => 0;
            public int Generation => 1;
            /// <summary>
            /// Only KEYGEN_API_URL is answered. For any other key it returns false and leaves the
            /// lookup to the file provider listed after it.
            /// </summary>
            public bool TryGet(string key, out string value)
            {
                value = address;
                return key == "KEYGEN_API_URL";
            }
        }

        private readonly KeygenServer.KeygenServer server = new();
        private readonly KeygenClient keygen;
        private readonly LicenseKey key = new("A1B2C3-D4E5F6-G7H8I9");
        private readonly MachineFingerprint fingerprint = new("A1B2C3-D4E5F6-G7H8I9|anna");

        public KeygenClientTests()
        {
            // The manager is not kept in a field, because only constructing it matters here.
            new RuntimeConfigurationManager(new IRuntimeConfigurationProvider[] { new ApiUrl(server.Address), FileRuntimeConfigurationProvider.Instance });
            var account = new AccountId("YOUR_KEYGEN_ACCOUNT_ID");
            keygen = new KeygenClient(account, new KeygenHttpClient(account, null));
        }

        public void Dispose() => server.Dispose();

        [Fact]
        public void PingAnswersWhileTheServerRuns()
        {
            Assert.True(keygen.Ping());
            // Disposing the server here stops it partway through the test. The fixture's Dispose
            // runs again after the test ends.
            server.Dispose();
            Assert.False(keygen.Ping());
        }

        [Fact]
        public void ValidatingAKeyComesBackNotValidWithTheServersCode()
        {
            var result = keygen.ValidateLicense(key, fingerprint);

            // Success means the call itself went through. The key's verdict is in Meta, which here
            // says not valid with the code NOT_FOUND. If the call fails, the error detail becomes
            // the assertion's failure text.
            Assert.True(result.Success, result.Error?.Detail);
            Assert.False(result.Value.Meta.Valid);
            Assert.Equal(ValidationCode.NOT_FOUND, result.Value.Meta.Code);
        }

        [Fact]
        public void ActivatingAMachineIsRefusedWithTheServersError()
        {
            var refused = Assert.Throws<KeygenException>(() => keygen.RetrieveMachine(new MachineIdOrFingerprint(fingerprint), new KeygenAuth(key)).GetOrThrow());
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.Equal("LICENSE_INVALID", refused.Error.Code);

            var activated = keygen.ActivateMachine(new LicenseId("lic-1"), key, fingerprint, "anna", "anna-pc", "Windows", new Dictionary<string, string>());
            // ActivateMachine returns a value that converts to false on refusal. Its message is
            // the same error title that the retrieve call threw with.
            Assert.False(activated);
            Assert.Equal(refused.Error.Title, activated.Message.ToString());
        }
    }
}
