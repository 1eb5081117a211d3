/*
 * Drives the licence check through the services the program wires together, against a KeygenServer
 * and a settings folder made for each test. Start builds a fresh container over one shared folder,
 * configuration and listener, so a second Start reads whatever the first one saved.
 * LockAfterStartWindow runs the lock verification and waits out its startup period, so
 * LockVerified then follows the licence state and not the start window. The tests cover a missing
 * key, a refused key that is entered or saved, a refused key at an offline restart, and the start
 * page's New and Import actions while the program is locked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Seldavio.DeltaDoc;
using Seldavio.Document.Model.Schema;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Licenses;
using Seldavio.Licensing;
using Seldavio.Licensing.Keygen;
using Seldavio.Services;
using Seldavio.Services.FileSystem;
using Seldavio.Services.License;
using Seldavio.Settings;
using Seldavio.Tests.Documents;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.UserFunctions;
using Xunit;

namespace Seldavio.Tests.Licensing
{
    // The licence check as the program joins it (KeygenLicenseServiceV2, its settings in settingsdata.json,
    // LockVerificationService, the start page's New/Import menu), with config.txt's KEYGEN_API_URL at the stand-in server.
    [Collection(nameof(KeygenClientTests))]
    public sealed class LicenceCheckTests : IDisposable
    {
        /// <summary>
        /// Every gated start-page action must return exactly this message, and the final test
        /// compares each result against it.
        /// </summary>
        private const string REFUSED = "Den här funktionen är inte tillgänglig utan giltig licens. Kontakta Seldavio för att uppdatera din licensinformation.¤";
        /// <summary>
        /// Every directory type maps to the one test folder, so settings and any saved document
        /// land where Dispose deletes them.
        /// </summary>
        private sealed record SettingsFolder(string Dir) : IPathService { public string GetDirectoryName(DirectoryType directory) => Dir; }

        // Where RegisterWindowHandler (WPF, not run here) is told, and pushes the registration page on a missing key.
        private sealed class Listener : ILicenseStateChangeListner
        {
            public readonly List<(bool, LicenseCheckState)> Calls = new();
            public void LicenseStateChanged(bool lockVerified, LicenseCheckState state) => Calls.Add((lockVerified, state));
        }

        // Answers no question: runs the operation once, as the menu action hands it over.
        private sealed class NoQuestions : IQueryService
        {
            public readonly List<OperationResult> Results = new();
            /// <summary>
            /// The results are stored so the tests can count and inspect them. Each one is then
            /// wrapped in a deferred that is already finished.
            /// </summary>
            public IDeferred<OperationResult<T>> TryCompleteOperation<T>(Func<IAnswerCollection, OperationResult<T>> operation)
            {
                var result = operation(new AnswerCollection(Array.Empty<Answer>(), true));
                Results.Add(result);
                return new Deferred<OperationResult<T>>(result);
            }
        }

        private sealed class Program : ObjectContainerBase
        {
            /// <summary>
            /// Registers the given instances first, then the settings, configuration and licence
            /// services that the tests resolve.
            /// </summary>
            public Program(params object[] instances) : base(false)
            {
                foreach (var instance in instances)
                {
                    RegisterInstance(instance);
                }
                Register<FileSettingsData>();
                Register<LicenseSettingsService>();
                Register<RuntimeConfigFromMeta>();
                Register<KeygenLicenseServiceV2>();
                Register<LockVerificationService>();
            }
        }

        private readonly KeygenServer.KeygenServer server = new();
        /// <summary>
        /// Format "n" gives a name without hyphens. A new folder for each test keeps saved settings
        /// from carrying over into other tests.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("n"));
        private readonly Listener listener = new();
        private readonly RuntimeConfigurationManager config;

        public LicenceCheckTests()
        {
            Directory.CreateDirectory(dir);
            // Only the API address provider is given, and it answers no key other than
            // KEYGEN_API_URL.
            config = new RuntimeConfigurationManager(new IRuntimeConfigurationProvider[] { new KeygenClientTests.ApiUrl(server.Address) });
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(dir, true);
        }

        private Program Start() => new(config, new SettingsFolder(dir), listener);

        // As the program's background services: the lock verification's first run, then the wait past its start window.
        private static ILockVerificationService LockAfterStartWindow(Program program, bool init = true)
        {
            var lockVerification = program.Get<ILockVerificationService>();
            // The call is skipped when the caller has already run InitBackgroundService itself.
            if (init)
            {
                ((IBackgroundService)lockVerification).InitBackgroundService();
            }
            // Reads the private static field STARTUP_TIME by reflection. If that field is renamed,
            // GetField returns null and this line throws. Example: a start 2 s ago gives a wait of
            // 3.1 s, while a start 6 s ago gives a negative wait and no sleep.
            var startedAt = (DateTime)typeof(LockVerificationService).GetField("STARTUP_TIME", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var wait = startedAt.AddSeconds(5.1) - DateTime.Now;
            if (wait > TimeSpan.Zero)
            {
                Assert.True(lockVerification.LockVerified); // the start window
                Thread.Sleep(wait);
            }
            return lockVerification;
        }

        [Fact]
        public void WithoutAKeyTheStateIsMissingLicenseKeyAndTheProgramLocks()
        {
            using var program = Start();
            var licence = program.Get<ILicenseService>();
            var lockVerification = (IBackgroundService)program.Get<ILockVerificationService>();
            lockVerification.InitBackgroundService(); // before any validation: the empty state

            // RefreshLicenseInfo reports failure by throwing a plain Exception with this message.
            // The state it leaves behind still says MissingLicenseKey.
            Assert.Equal("Failed to validate license during initialization", Assert.Throws<Exception>(() => licence.RefreshLicenseInfo(false)).Message);
            Assert.Equal(LicenseValidationStatus.MissingLicenseKey, licence.GetState().LicenseStatus);

            lockVerification.ExecuteBackgroundService();
            // By this point the listener has been called twice, and only the last call is checked.
            Assert.Equal(2, listener.Calls.Count);
            var (lockVerified, state) = listener.Calls.Last();
            Assert.False(lockVerified);
            Assert.Equal(LicenseValidationStatus.MissingLicenseKey, state.LicenseStatus); // with HasBeenOnboarded false: the registration page
            Assert.False(state.HasBeenOnboarded);
            Assert.False(LockAfterStartWindow(program, init: false).LockVerified);
        }

        [Fact]
        public void AnEnteredKeyIsRefusedAndNotSaved()
        {
            using var program = Start();
            var licence = program.Get<ILicenseService>();

            Assert.False(licence.UpdateLicenseKey(new LicenseKey("A1B2C3-D4E5F6-G7H8I9")));
            Assert.False(licence.GetState().LicenseOk());
            // The refused key is not written, so the saved serial number is still the empty
            // string.
            Assert.Equal(string.Empty, program.Get<ILicenseSettingsService>().GetLicenseSettings().SerialNumber);
        }

        [Fact]
        public void AKeyRefusedOnlineGivesNoOfflinePeriodAtTheNextStart()
        {
            using (var program = Start())
            {
                // Stores the key in the settings, which the next Start in this test reads back
                // from the same folder.
                program.Get<ILicenseSettingsEditService>().UpdateSettings(new LicenseSettings("A1B2C3-D4E5F6-G7H8I9", true, KeygenLicenseServiceV2.LICENSEKEY));
                Assert.Throws<Exception>(() => program.Get<ILicenseService>().RefreshLicenseInfo(false));
                Assert.Equal(LicenseValidationStatus.Invalid, program.Get<ILicenseService>().GetState().LicenseStatus);
            }
            // With the server gone, the second program cannot reach it. The earlier online refusal
            // still leaves it unlicensed, and it stays locked once the start window ends.
            server.Dispose();

            using var offline = Start();
            Assert.Throws<Exception>(() => offline.Get<ILicenseService>().RefreshLicenseInfo(false));
            Assert.False(offline.Get<ILicenseService>().GetState().LicenseOk());
            Assert.False(LockAfterStartWindow(offline).LockVerified);
        }

        [Fact]
        public void NewAndImportOnTheStartPageAreRefusedWhileLocked()
        {
            using var program = Start();
            using var documents = new DocumentsContainer();
            var lockVerification = LockAfterStartWindow(program);
            var questions = new NoQuestions();
            IWpfMenuProvider<DocumentHandle> menu = new DeltaDocumentMenuProvider(new C<IQueryService>(questions), documents.GetContainer<IDocumentService>(),
                new C<IEditorWindowService>(null), documents.GetContainer<IRiskItemsSchemaManager>(), new C<ILockVerificationService>(lockVerification),
                documents.GetContainer<IRiskItemTypeManager>(), config, program.Get<ILicenseSettingsService>(), program.Get<ILicenseService>());

            var gated = menu.GetItems(CommonApplicationContext.START_PAGE)
                .Where(x => x.GroupId.Equals(CommonMenuGroups.FILE_IMPORT.Id) || (x.GroupId.Equals(CommonMenuGroups.NEW.Id) && x.Text.Value != "Guide¤")).ToList();
            foreach (var item in gated)
            {
                // Each action that asks NoQuestions adds one result to its list.
                item.GetAction(null).Value.Execute();
            }

            // Expects one refused result for each creatable schema plus one more. For example,
            // three creatable schemas means four results.
            Assert.Equal(documents.Get<IRiskItemsSchemaManager>().GetCreatable().Count + 1, questions.Results.Count);
            Assert.All(questions.Results, x => Assert.Equal(REFUSED, x.Message.Value));
            // Searching the whole test folder confirms that no refused action wrote a document
            // file.
            Assert.Empty(Directory.GetFiles(dir, "*.seldavio", SearchOption.AllDirectories));
        }
    }
}
