/*
 * Manages the application's license through the Keygen API. It validates the stored license key
 * for this machine and activates the machine when validation reports it is missing, then keeps the
 * machine alive with heartbeats. When the API cannot be reached, it falls back to an offline mode
 * backed by a locally stored, HMAC-signed validation record. The background-service host calls
 * InitBackgroundService for the first check, then ExecuteBackgroundService on each interval; both
 * lead into ValidateLicenseKey, usually through RefreshLicenseData. State notifies registered
 * callbacks when it changes, while successful validations re-sign and persist the last valid date
 * and notify the injected listeners.
 */
using Seldavio.Keygen.API.Data;
using Seldavio.Licensing;
using Seldavio.Licensing.JsonApi;
using Seldavio.Licensing.Keygen;
using Seldavio.Services;
using Seldavio.Settings;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Configuration;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using Seldavio.Toolbox.Threads;
using Seldavio.Services.Settings;
using Seldavio.UI.Wpf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Seldavio.Licenses;
using License = Seldavio.Keygen.API.Data.License; // Seldavio.License (den gamla HMAC-klassen) skymmer annars Keygens License

[AutoRegister]
public sealed class KeygenLicenseServiceV2 : ILicenseService, IDisposable, IBackgroundService
{
    private static readonly ILogger logger = Logger.GetLogger<KeygenLicenseServiceV2>();
    
    /// <summary>
    /// Account ID passed to both the HTTP client and the KeygenClient built in the constructor;
    /// every Keygen call made by this class is scoped to it.
    /// </summary>
    private const string ACCOUNT_ID = "YOUR_KEYGEN_ACCOUNT_ID"; // NOTE: Public account ID, used to access the Keygen API
    
    /// <summary>
    /// Maps each policy ID to an actual license type.
    /// </summary>
    private Dictionary<string, string> KeygenPolicies = new()
    {
        { "YOUR_LICENSEKEY_POLICY_ID", LICENSEKEY },
        { "YOUR_TRIAL_POLICY_ID", TRIAL }
    };
    
    /// <summary>
    /// Single client for Ping, ValidateLicense, RetrieveMachine, ActivateMachine and PingHeartbeat;
    /// it is created once and never replaced.
    /// </summary>
    private KeygenClient keygen;
    /// <summary>
    /// Backing field for State. The constructor writes it directly, so the initial Empty value
    /// notifies no callbacks. ValidateLicenseKey declares a local named state that shadows this
    /// field.
    /// </summary>
    private LicenseCheckState state;
    /// <summary>
    /// Key passed to RefreshLicenseData by RefreshLicenseInfo. A null value makes
    /// ValidateLicenseKey fall back to the serial number currently in settings. It is updated only
    /// after a successful online validation.
    /// </summary>
    private LicenseKey lastSeenLicenseKey;

    /// <summary>
    /// Serializes RefreshLicenseInfo only; ExecuteBackgroundService and UpdateLicenseKey do not
    /// take this lock.
    /// </summary>
    private readonly object lockObject = new object();
    private readonly IWorkManager workManager;
    private readonly ILicenseSettingsService licenseSettings;
    private readonly ILicenseSettingsEditService licenseSettingsEditService;
    private readonly IC<IRuntimeConfigFromLicenseMetadata> runtimeConfigFromLicenseMetadata;
    private readonly IReadOnlyList<ILicenseStateChangedListner> listners;
    private readonly IC<ISettingsDataService> settingsDataService;
    private IHttpClient httpClient;
    private bool isDisposed;
    private bool lastSeenOnboardingStatus;
    private string? lastSeenOnboardedTo;

    /// <summary>
    /// All timing values are in seconds (86400 per day). They are readonly but assigned twice in
    /// the constructor, once for defaults and again when debug licensing is on.
    /// </summary>
    private readonly int VALIDATION_PERIOD_SECONDS;
    private readonly int GRACE_PERIOD_SECONDS;
    private readonly int SUSPENDED_TIMEOUT_SECONDS;
    private readonly int REVALIDATE_TIMEOUT_SECONDS;
    private readonly int WORKER_INTERVAL_SECONDS;

    /// <summary>
    /// Compares entries by instance, so the same object is stored once even if its type overrides
    /// Equals. The set also serves as its own lock object.
    /// </summary>
    private readonly HashSet<ILicenseServiceStateCallback> callbacks = new(InstanceComparer<ILicenseServiceStateCallback>.Instance);
    /// <summary>
    /// License types that the policy map translates Keygen policy IDs into; ValidateLicenseKey
    /// compares the resulting onboardedTo against TRIAL case-insensitively.
    /// </summary>
    public const string LICENSEKEY = "licensekey";
    public const string TRIAL = "trial";
    public const string VIEWER = "viewer";
    
    /// <summary>
    /// The setter compares with !=, so assigning an equal state notifies nobody. Callbacks are
    /// copied under the lock and invoked outside it, which lets a callback register or unregister
    /// without altering the set during enumeration; they run on whichever thread assigns State.
    /// </summary>
    public LicenseCheckState State
    {
        get
        {
            return state;
        }
        private set
        {
            if (state != value)
            {
                state = value;
                ILicenseServiceStateCallback[] stateCallbacks;
                lock (callbacks)
                {
                    stateCallbacks = callbacks.ToArray();
                }
                foreach (var callbackVar in stateCallbacks)
                {
                    callbackVar.OnStateChanged(state);
                }
            }
        }
    }

    public bool IsDisposed
    {
        get
        {
            return isDisposed;
        }
    }
    
    /// <summary>
    /// Builds the Keygen clients, starts from an Empty state and reads the current key from
    /// settings. No network call happens here.
    /// </summary>
    public KeygenLicenseServiceV2(IRuntimeConfigurationManager runtimeConfigurationManager, ILicenseSettingsService licenseSettings,  ILicenseSettingsEditService licenseSettingsEditService, IC<IRuntimeConfigFromLicenseMetadata> runtimeConfigFromLicenseMetadata, IReadOnlyList<ILicenseStateChangedListner> listners, IC<ISettingsDataService> settingsDataService)
    {
        this.licenseSettings = licenseSettings;
        this.licenseSettingsEditService = licenseSettingsEditService;
        this.runtimeConfigFromLicenseMetadata = runtimeConfigFromLicenseMetadata;
        this.listners = listners;
        this.settingsDataService = settingsDataService;
        httpClient = new KeygenHttpClient(new AccountId(ACCOUNT_ID), null);
        keygen = new KeygenClient(new AccountId(ACCOUNT_ID), httpClient);
        state = LicenseCheckState.Empty;
        // Seeding from settings means the first RefreshLicenseInfo(false) validates the key that
        // was stored when the service was created.
        lastSeenLicenseKey = GetLicenseKey();

        // Defaults: 30 days of offline use after the last online validation (2,592,000 s), then 5
        // days of grace, 20 minutes of suspension, hourly forced revalidation and a 4-minute
        // worker tick.
        VALIDATION_PERIOD_SECONDS = 30 * 86400;
        GRACE_PERIOD_SECONDS = 5 * 86400; // Grace is used to 2 things. The grace period after validation period is reached, and the grace period after a license is found invalid. When license is found invalid, we may be unable to verify with internet. In that case set to offline mode and the grace period.
        SUSPENDED_TIMEOUT_SECONDS = 20 * 60; // Timeout before again allowing a license validation when suspended.
        // ExecuteBackgroundService forces a full validation instead of a heartbeat once the last
        // valid date is older than this.
        REVALIDATE_TIMEOUT_SECONDS = 60 * 60;
        WORKER_INTERVAL_SECONDS = 4 * 60;

        // DEBUG_LICENSING shrinks every period to seconds or a minute, so a whole cycle of
        // validation, offline grace and suspension plays out within minutes.
        if (runtimeConfigurationManager.ExistsAndIsTrue("DEBUG_LICENSING"))
        {
            VALIDATION_PERIOD_SECONDS = 1 * 60;
            GRACE_PERIOD_SECONDS = 1 * 60; 
            SUSPENDED_TIMEOUT_SECONDS = 20; 
            WORKER_INTERVAL_SECONDS = 10;
            REVALIDATE_TIMEOUT_SECONDS = 20;
        }
    }

    /// <summary>
    /// The background work, including its Ping and Keygen calls, runs on the UI thread.
    /// </summary>
    WorkThreadHandling IBackgroundService.ThreadHandling => WorkThreadHandling.In_UI_thread;
    /// <summary>
    /// The tick interval comes from WORKER_INTERVAL_SECONDS: 240 s by default, or 10 s with debug
    /// licensing.
    /// </summary>
    TimeSpan IBackgroundService.Interval => TimeSpan.FromSeconds(WORKER_INTERVAL_SECONDS);

    /// <summary>
    /// Goes through the State setter, so callbacks fire unless the state was already Empty.
    /// </summary>
    void ILicenseService.ResetState()
    {
        State = LicenseCheckState.Empty;
    }

    /// <summary>
    /// First full license check. It validates online when Ping answers within the 5 s token,
    /// otherwise evaluates offline mode from the signed settings, then throws if the resulting
    /// State is not OK.
    /// </summary>
    void ILicenseService.RefreshLicenseInfo(bool reset)
    {
        lock (lockObject)
        {
            var settings = licenseSettings.GetLicenseSettings(); // Grab the latest settings.

            //reset forces getting a new validation json object.
            if (reset)
            {
                // With lastSeenLicenseKey null, RefreshLicenseData validates whatever serial
                // number is now in settings.
                lastSeenLicenseKey = null;
            }

            var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5)); // It can take 2 seconds or more for the Ping() to timeout when no internet connectivity.

            if (keygen.Ping(cancellationTokenSource.Token))
            {
                logger.Info("Initial license check has internet connectivity");
                RefreshLicenseData(lastSeenLicenseKey, settings);
            }
            else
            {
                logger.Info("Initial license check has NO internet connectivity");
                // A MissingValidSignature result matches neither branch below, so State keeps its
                // previous value and the final check decides whether this throws.
                var offlineStatus = this.CheckLicenseOfflineModeStatus(settings, out var graceDaysLeft);

                if (offlineStatus == LicenseOfflineSubstatus.Valid)
                {
                    State = state with { LicenseStatus = LicenseValidationStatus.Offline, GraceDaysLeft = graceDaysLeft };
                    logger.Info("Initial license check has valid offlinemode");
                }
                else if (offlineStatus == LicenseOfflineSubstatus.Expired)
                {
                    State = state with { LicenseStatus = LicenseValidationStatus.OfflineExpired, GraceDaysLeft = default(int?) };
                    logger.Info("Initial license check has expired offlinemode");
                }
            }

            // Final verification. There are situations where we need to pass for instance offline mode because of missing connectivity. Without any validation state done we therefore throw an exception here.
            if (!State.LicenseOk())
            {
                // This is the only failure signal to the caller; State has already been updated
                // with whatever the check produced.
                throw new Exception("Failed to validate license during initialization");
            }
        }
    }

    void IBackgroundService.InitBackgroundService()
    {
        // Runs the initial check through Async.RetryWithBackoff, with reset false, so the key seen
        // at construction is validated.
        Async.RetryWithBackoff(() => ((ILicenseService)this).RefreshLicenseInfo(false), 4, 120000, 5000);
    }

    /// <summary>
    /// Per-tick sequence: skip while locked and still inside the suspension window. With internet,
    /// force a full validation once the last valid date is over an hour old, otherwise send a
    /// heartbeat and fall back to a full validation unless it succeeded while Valid. Without
    /// internet, re-evaluate offline mode for an OK state.
    /// </summary>
    void IBackgroundService.ExecuteBackgroundService()
    {
        var currentKey = GetLicenseKey();
        var currentSettings = licenseSettings.GetLicenseSettings();
        lastSeenOnboardingStatus = currentSettings.HasBeenOnboarded;
        lastSeenOnboardedTo = currentSettings.OnboardedTo;
       
        // A missing validation record yields DateTime.MinValue, which puts the suspension window
        // in the past and always forces the full refresh below.
        var lastValidDate = currentSettings.LicenseValidation?.LastValidLicenseDate ?? DateTime.MinValue;
        var suspendedUntilDate = lastValidDate.AddSeconds(SUSPENDED_TIMEOUT_SECONDS);

        // If we are already locked down do not check any more until the suspended timeout has passed.
        if (state.LicenseLocked() && suspendedUntilDate > DateTime.Now)
        {
            // Example: last valid at 10:00 with the 20-minute timeout gives no new check before
            // 10:20. The window counts from the last valid date, not from when the lock happened.
            logger.Debug($"License locked and will not validate again until {suspendedUntilDate}");
            return;
        }
        
        // This Ping gets no cancellation token, unlike the one in RefreshLicenseInfo.
        var hasInternet = keygen.Ping();
        if (hasInternet)
        {
            // Example: last valid at 09:00 with the 3600 s default forces a full validation on the
            // first tick after 10:00 instead of a heartbeat.
            if (lastValidDate.AddSeconds(REVALIDATE_TIMEOUT_SECONDS) < DateTime.Now) // Force a refresh to ensure we reset in case heartbeat gets screwed up
            {
                logger.Debug($"Forcing refresh to much time has passed since last validation {lastValidDate}");
                
                RefreshLicenseData(currentKey, currentSettings); // Will also reset offline mode check if we have internet access and validation was succesful
                return;
            }
            
            // Check heartbeat and reset the heartbeat count so we do not go offline mode
            var heartbeatResult = IssueHeartBeat(currentKey, state.LicenseId!);
           
            // No problems with heartbeat, so license seems good, but we can check if we are back from offline mode IF license status says is valid.
            if (heartbeatResult && state.LicenseStatus == LicenseValidationStatus.Valid)
            {
                logger.Debug("License heartbeat in a valid state");
                    
                return;
            }
                
            // Reaching here means the heartbeat failed or the state is not Valid, for example
            // Offline after connectivity returned. Both cases go to a full validation below, which
            // can clear offline mode.
            if (heartbeatResult && state.LicenseStatus == LicenseValidationStatus.Offline)
            {
                logger.Debug("License heartbeat in a valid state. Seems to have regained connectivity from offline mode.");
            }
                
            RefreshLicenseData(currentKey, currentSettings); // Will also reset offline mode check if we have internet access and validation was succesful
        
            return;
        }
            
        // fail safe mode - no internet, so check the time thresholds and activate offline check if needed.
        if (!hasInternet && state.LicenseOk())
        {
            // Only a state that is currently OK moves into Offline or OfflineExpired. A non-OK
            // state stays unchanged while there is no internet, and a MissingValidSignature result
            // changes nothing.
            var offlineStatus = this.CheckLicenseOfflineModeStatus(currentSettings, out var graceDaysLeft);

            if (offlineStatus == LicenseOfflineSubstatus.Valid)
            {
                State = state with { LicenseStatus = LicenseValidationStatus.Offline, GraceDaysLeft = graceDaysLeft };
            }
            else if (offlineStatus == LicenseOfflineSubstatus.Expired)
            {
                State = state with { LicenseStatus = LicenseValidationStatus.OfflineExpired, GraceDaysLeft = default(int?) };
            }
        }
    }

    /// <summary>
    /// Assigns State from the result value even on failure, so failed validations reach callbacks
    /// too. Only a successful, non-offline result re-stamps the validation date
    /// (ValidateLicenseKey's valid path has already stamped it once) and records the key as last
    /// seen.
    /// </summary>
    private void RefreshLicenseData(LicenseKey currentLicenseKey, LicenseSettings settings)
    {
        var checkStateResult = ValidateLicenseKey(currentLicenseKey);
        State = checkStateResult.Value; // Set to respective result state

        if (checkStateResult.Success && State.LicenseStatus != LicenseValidationStatus.Offline && State.LicenseStatus != LicenseValidationStatus.OfflineExpired) // only a successful validation starts a new offline period
        {
            logger.Debug("License validated online");
            
            UpdateLastValidationDate(settings);
            lastSeenLicenseKey = currentLicenseKey;
        }
    }
    
    /// <summary>
    /// Order matters: the signature check comes first, so a missing or altered record fails before
    /// any date is trusted. Example: last valid 31 days ago with no grace start yields Valid with 5
    /// grace days and persists a re-signed record holding the grace start.
    /// </summary>
    private LicenseOfflineSubstatus CheckLicenseOfflineModeStatus(LicenseSettings settings, out int? graceDaysLeft)
    {
        graceDaysLeft = null;
        
        // Without a record, the default date lies exactly one validation period back, but
        // VerifySignature then returns false for the null record, so this default is never reached
        // by the period checks.
        var lastValidDate = settings.LicenseValidation?.LastValidLicenseDate ?? DateTime.Now.AddSeconds((-1) * VALIDATION_PERIOD_SECONDS);
        var lastValidSeconds = (int)(DateTime.Now - lastValidDate).TotalSeconds;

        if (!VerifySignature(settings.LicenseValidation, settings.LicenseSignature, settings.SerialNumber))
        {
            logger.Debug("License offline signature verification failed");
            return LicenseOfflineSubstatus.MissingValidSignature;
        }
        
        if (lastValidSeconds < VALIDATION_PERIOD_SECONDS)
        {
            logger.Debug("License set to offline mode");
            return LicenseOfflineSubstatus.Valid;
        }

        // validation period is reached, start grace check
        if (lastValidSeconds >= VALIDATION_PERIOD_SECONDS && settings.LicenseValidation.StartGracePeriodForValidLicense is null)
        {
            logger.Debug("License set to offline mode. Start grace period.");
            
            var gracePeriodStartDate = DateTime.Now;

            var newValidationData = settings.LicenseValidation with
            {
                StartGracePeriodForValidLicense = gracePeriodStartDate
            };
            
            settings = settings with { LicenseValidation = newValidationData, LicenseSignature = GenerateSignature(newValidationData, settings.SerialNumber) };
            
            licenseSettingsEditService.UpdateSettings(settings);
            
            graceDaysLeft = GRACE_PERIOD_SECONDS / 86400; // set grace days left to max and wait for new cycle to set the correct value

            return LicenseOfflineSubstatus.Valid;
        }

        // Example: grace started 2.5 days ago, so 216000 s is below 432000 s and (432000 − 216000)
        // / 86400 = 2 days left, because integer division truncates.
        if (settings.LicenseValidation.StartGracePeriodForValidLicense.HasValue && (int)(DateTime.Now - settings.LicenseValidation.StartGracePeriodForValidLicense.Value).TotalSeconds < GRACE_PERIOD_SECONDS)
        {
            logger.Debug("License set to offline mode. Within grace period.");
            graceDaysLeft = (GRACE_PERIOD_SECONDS - (int)(DateTime.Now - settings.LicenseValidation.StartGracePeriodForValidLicense.Value).TotalSeconds) / 86400; // set grace days left to max minus seconds used to calculates days left.
            return LicenseOfflineSubstatus.Valid;
        }

        logger.Debug("License offline mode expired pass validation and grace period");
        logger.Debug($"days since validation {lastValidSeconds} validationperiod {VALIDATION_PERIOD_SECONDS}");
        logger.Debug($"last validation {settings.LicenseValidation.LastValidLicenseDate}");
        logger.Debug($"grace period {settings.LicenseValidation.StartGracePeriodForValidLicense}");
        
        // Past the validation period and at least GRACE_PERIOD_SECONDS after the stored grace
        // start.
        return LicenseOfflineSubstatus.Expired;
    }
    
    /// <summary>
    /// Validates a key, or the stored serial number when it is null or empty, and returns the
    /// resulting state without assigning State; callers decide whether to apply it. Onboarding
    /// fields and trial history are copied in first, so even early failures carry them.
    /// </summary>
    public OperationResult<LicenseCheckState> ValidateLicenseKey(LicenseKey? key = null)
    {
        if (key is null || string.IsNullOrEmpty(key?.Value))
        {
            key = this.GetLicenseKey();
        }
        var settings = licenseSettings.GetLicenseSettings();
        
        var state = this.State with 
        { 
            HasBeenOnboarded = settings.HasBeenOnboarded,
            OnboardedTo = settings.OnboardedTo,
            HasHadTrial = !string.IsNullOrEmpty(this.GetTrialHistory())
        };
        
        // ACTIVE and EXPIRING both count as Valid; a null license or any unlisted status maps to
        // Invalid.
        static LicenseValidationStatus GetLicenseStatus(License? license)
        {
            switch (license?.Attributes.Status)
            {
                case LicenseStatus.ACTIVE:
                    return LicenseValidationStatus.Valid;
                case LicenseStatus.EXPIRING:
                    return LicenseValidationStatus.Valid;
                case LicenseStatus.EXPIRED:
                    return LicenseValidationStatus.Expired;
                case LicenseStatus.SUSPENDED:
                    return LicenseValidationStatus.Suspended;
                default:
                    return LicenseValidationStatus.Invalid;
            }
        }
        
        // TimeSpan.Days truncates before the +1. For example, an expiry 36 hours ahead gives Days
        // 1 and returns 2. A missing or unparseable expiry returns null.
        static int? GetDaysLeftToExpiry(License? license)
        {
            if (!DateTime.TryParse(license?.Attributes.Expiry, out var expiryDate))
            {
                return null;
            }
            
            return expiryDate.Subtract(DateTime.Now).Days + 1;
        }

        // Wraps RetrieveOrActivateMachine for the current OS user and turns its result into a
        // plain success or failure.
        OperationResult ActivateMachine(LicenseKey licenseKey, MachineFingerprint fingerprint, License license)
        {
            if (RetrieveOrActivateMachine(new LicenseId(license.Id), licenseKey, fingerprint, GetUserName()))
            {
                return OperationResult.Success;
            }

            logger.Error("Could not retrieve or activate machine for license ID: " + license.Id);
            return OperationResult.GetFail("".ToTranslatable());
        }

        // Only possible when settings also hold no serial number, since empty keys were replaced
        // above.
        if (string.IsNullOrEmpty(key?.Value))
        {
            logger.Debug("Licensekey missing");
            state = state with { LicenseStatus = LicenseValidationStatus.MissingLicenseKey, GraceDaysLeft = default(int?) };
            return new OperationResult<LicenseCheckState>(ResultTypeEnum.Fail, Question.Empty, TString.Empty, state);
        }

        // The fingerprint joins the key and the OS user name, so each user account on one computer
        // registers as a separate Keygen machine.
        var fingerPrint = new MachineFingerprint(GetMachineFingerprint(key));
        var result = ValidateLicenseKey(key, fingerPrint);
        if (result)
        {
            var (license, validity, onboardedTo) = result.Value;

            this.runtimeConfigFromLicenseMetadata.Instance.SetMetadata(license.Attributes?.Metadata);
            
            // Invalid still returns a failure, but the state carries the server's status, expiry
            // days, licensee and license ID for display.
            if (validity == LicenseValidity.Invalid)
            {
                state = state with 
                { 
                    LicenseStatus = GetLicenseStatus(license),
                    EvaluationDaysLeft = GetDaysLeftToExpiry(license),
                    LicenseeInfo = GetLicenseeInfo(license),
                    LicenseId = license?.Id,
                    GraceDaysLeft = default(int?),
                    OnboardedTo = onboardedTo
                };
                
                logger.Info("License considered invalid");
                return new OperationResult<LicenseCheckState>(ResultTypeEnum.Fail, Question.Empty, TString.Empty, state);
            }

            if (validity == LicenseValidity.Valid)
            {
                // The first valid trial onboarding stores a UTC round-trip timestamp once.
                // HasHadTrial is recomputed afterwards so it reflects that write.
                string? trialBootstrapped = GetTrialHistory();
                // Trial check, save if this was his first time using it
                if (string.Equals(onboardedTo, TRIAL, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(trialBootstrapped))
                {
                    settingsDataService.Instance.SetObject("TrialOnboardedAt", DateTime.UtcNow.ToString("o"));
                }
                
                state = state with 
                { 
                    LicenseStatus = GetLicenseStatus(license),
                    EvaluationDaysLeft = GetDaysLeftToExpiry(license),
                    LicenseeInfo = GetLicenseeInfo(license),
                    LicenseId = license.Id,
                    GraceDaysLeft = default(int?),
                    OnboardedTo = onboardedTo,
                    HasHadTrial = !string.IsNullOrEmpty(this.GetTrialHistory())
                };
                
                logger.Info("License successfully validated");
                UpdateLastValidationDate(settings); // For every successful validations, update the counter which generates new signature
                return state.AsSuccess();
            }
        
            // The machine is activated, then validated exactly once more; anything but Valid on
            // that second pass is a failure that keeps the earlier state.
            if (validity == LicenseValidity.RequiresAdditionalMachineValidation)
            {
                if (!ActivateMachine(key, fingerPrint, license))
                {
                    return new OperationResult<LicenseCheckState>(ResultTypeEnum.Fail, Question.Empty, TString.Empty, state);
                }

                (license, validity, onboardedTo) = this.ValidateLicenseKey(key, fingerPrint).Value;

                if (validity != LicenseValidity.Valid)
                {
                    return new OperationResult<LicenseCheckState>(ResultTypeEnum.Fail, Question.Empty, TString.Empty, state);
                }
                
                state = state with 
                { 
                    LicenseStatus = GetLicenseStatus(license),
                    EvaluationDaysLeft = GetDaysLeftToExpiry(license),
                    LicenseeInfo = GetLicenseeInfo(license),
                    LicenseId = license.Id,
                    GraceDaysLeft = default(int?),
                    OnboardedTo = onboardedTo
                };
                
                logger.Info("License successfully validated");
                return state.AsSuccess();
            }
        }
        
        // Reached when the validation call itself failed, either through an exception or a failed
        // API result.
        this.runtimeConfigFromLicenseMetadata.Instance.SetMetadata(null);

        state = state with { LicenseStatus = LicenseValidationStatus.Invalid, GraceDaysLeft = default(int?) };
        return new OperationResult<LicenseCheckState>(ResultTypeEnum.Fail, Question.Empty, TString.Empty, state);
    }

    private string? GetTrialHistory()
    {
        return settingsDataService.Instance.GetObject<string>("TrialOnboardedAt").GetValueOrDefault();
    }

    /// <summary>
    /// One retry: if the first heartbeat fails, the machine is retrieved or re-activated (its
    /// result is ignored) and the heartbeat is sent again, and that second result is returned. The
    /// caller passes State.LicenseId with a null-forgiving operator.
    /// </summary>
    private OperationResult IssueHeartBeat(LicenseKey currentLicenseKey, string licenseId)
    {
        var fingerPrint = GetMachineFingerprint(currentLicenseKey);
        var result = this.PingHeartbeat(currentLicenseKey, new MachineIdOrFingerprint(fingerPrint));
            
        // check if heartbeat had problems because it isnt in existance for this machine, we can simply reactivate this machine in that case to register heartbeat again
        if (result)
        {
            return result;
        }
        
        // connection seems dropped, reestablish and retry
        this.RetrieveOrActivateMachine(new LicenseId(licenseId), currentLicenseKey, new MachineFingerprint(fingerPrint), GetUserName());
        result = this.PingHeartbeat(currentLicenseKey, new MachineIdOrFingerprint(fingerPrint));
        return result;
    }

    /// <summary>
    /// Stamps now as the last valid date and clears any grace start, which restarts the offline
    /// period. It re-signs and persists the record together with State.OnboardedTo as it stands at
    /// call time, then notifies every listener.
    /// </summary>
    private void UpdateLastValidationDate(LicenseSettings settings)
    {
        var dateTime = DateTime.Now;
        
        var newValidationData = (settings.LicenseValidation ?? LicenseValidation.Empty) with 
        {
            LastValidLicenseDate = dateTime,
            StartGracePeriodForValidLicense = default(DateTime?)
        };
            
        settings = settings with { LicenseValidation = newValidationData, LicenseSignature = GenerateSignature(newValidationData, settings.SerialNumber), OnboardedTo = State.OnboardedTo };
            
        licenseSettingsEditService.UpdateSettings(settings);
        
        foreach (var listner in this.listners)
        {
            listner.LicenseStateChanged();
        }
    }
    
    /// <summary>
    /// HMAC-SHA256 keyed with the UTF-8 serial number over the decimal text of the record's
    /// GetHashCode, with a null record hashing as "0"; the 32-byte result is returned as Base64.
    /// </summary>
    private string GenerateSignature(LicenseValidation? licenseValidation, string licenseKey)
    {
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(licenseKey)))
        {
            var hashSource = Encoding.UTF8.GetBytes((licenseValidation?.GetHashCode() ?? 0).ToString());
            var computeHash = hmac.ComputeHash(hashSource);
            return Convert.ToBase64String(computeHash);
        }
    }

    /// <summary>
    /// Recomputes the signature and compares it with ordinal string equality; a null record always
    /// fails.
    /// </summary>
    private bool VerifySignature(LicenseValidation? licenseValidation, string licenseSignature, string licenseKey)
    {
        if (licenseValidation is null)
        {
            return false;
        }

        var inputSignature = this.GenerateSignature(licenseValidation, licenseKey);
        return inputSignature == licenseSignature;
    }
    
    /// <summary>
    /// Returns the backing field directly without taking any lock.
    /// </summary>
    LicenseCheckState ILicenseService.GetState()
    {
        return state;
    }

    /// <summary>
    /// Only sets the IsDisposed flag.
    /// </summary>
    void IDisposable.Dispose()
    {
        isDisposed = true;
    }

    /// <summary>
    /// First looks the machine up uncached by fingerprint. An HTTP error other than 404 that
    /// carries an error body fails with its title. A 404, or no code or error at all, leads to
    /// activation with username and app version metadata. Keygen errors fail with the error title
    /// and any other exception with its message.
    /// </summary>
    private OperationResult<Machine?> RetrieveOrActivateMachine(LicenseId licenseId, LicenseKey licenseKey, MachineFingerprint fingerprint, string username, string? platform = null)
    {
        try
        {
            var retrieveResult = keygen.RetrieveMachine(new MachineIdOrFingerprint(fingerprint), new KeygenAuth(licenseKey), allowUseCacheFallback: false); // Should not be cached, since we know we need to retrieve machine to ensure correct heartbeat count
            if (retrieveResult.Success)
            {
                // the machine was found, we are done
                return retrieveResult.ToOperationResult(x => x.Data);
            }

            // If the machine could not be found (404) then either the machine id was bad or the fingerprint was bad, so we try to activate it.
            if (retrieveResult.HttpCode.HasValue && retrieveResult.HttpCode.Value != System.Net.HttpStatusCode.NotFound && retrieveResult.Error != null)
            {
                return retrieveResult.Error.Title.AsFail<Machine>();
            }

            try
            {
                var metadata = new Dictionary<string, string>();
                metadata["username"] = username;
                metadata["appversion"] = ApplicationConstants.APPLICATION_VERSION;
                var activateResult = keygen.ActivateMachine(licenseId, licenseKey, fingerprint, username, null, platform, metadata);
                if (activateResult)
                {
                    return activateResult.Value.Data.AsSuccess();
                }
                return activateResult.As<Machine>();
            }
            catch (KeygenException e)
            {
                return e.Error.Title.AsFail<Machine>();
            }
        }
        catch (Exception e)
        {
            return e.Message.AsFail<Machine>();
        }
    }

        
    /// <summary>
    /// This method can be used to check if a machine has been registered and keepalive. If there are issues with licensekey or machine, a failure with the keygen error code is returned.
    /// </summary>
    /// <param name="licenseKey">The current registered licensekey to be used for fetching. The key has to already be activated</param>
    /// <param name="idOrFingerprint">The idOrfprint as registred in keygen</param>
    /// <returns></returns>
    private OperationResult<Machine?> PingHeartbeat(LicenseKey licenseKey, MachineIdOrFingerprint idOrFingerprint)
    {
        try
        {
            // Keygen errors are reduced to their error code and other exceptions to
            // "unexpectederror", so callers see a failure rather than an exception.
            return keygen.PingHeartbeat(idOrFingerprint, new KeygenAuth(licenseKey)).ToOperationResult(x => x.Data);
        }
        catch (KeygenException e)
        {
            logger.Debug(e.Message);
            return e.Error.Code.AsFail<Machine>();
        }
        catch (Exception e)
        {
            logger.Debug(e.Message);
            return "unexpectederror".AsFail<Machine>();
        }
    }

    /// <summary>
    /// General method for validating a license key either when activating a license key, or on a regular basis
    /// </summary>
    /// <param name="licenseKey">The unique licensekey</param>
    /// <param name="fingerprint">The unique machine fingerprint, obtained by calling GetMachineFingerprint(licenseKey)</param>
    /// <returns>Returns the license, its validity and the license type of its policy</returns>
    private OperationResult<(License license, LicenseValidity validity, string onboardedTo)> ValidateLicenseKey(LicenseKey licenseKey, MachineFingerprint fingerprint)
    {
        try
        {
            var validationResult = keygen.ValidateLicense(licenseKey, fingerprint, false);
            // Starts as Invalid, so any invalid response whose code is not one of the five machine
            // or fingerprint codes below stays Invalid.
            var licenseValidity = LicenseValidity.Invalid;
            
            // If the license is not valid due to its fingerprint, we'll need to activate it.
            if (!validationResult.Value.Meta.Valid && (
                    validationResult.Value.Meta.Code == ValidationCode.NO_MACHINE ||
                    validationResult.Value.Meta.Code == ValidationCode.NO_MACHINES ||
                    validationResult.Value.Meta.Code == ValidationCode.FINGERPRINT_SCOPE_MISMATCH ||
                    validationResult.Value.Meta.Code == ValidationCode.FINGERPRINT_SCOPE_EMPTY ||
                    validationResult.Value.Meta.Code == ValidationCode.FINGERPRINT_SCOPE_REQUIRED))
            {
                logger.Debug("License requires additional machine validation");
                licenseValidity = LicenseValidity.RequiresAdditionalMachineValidation;
                
            }

            if (validationResult.Value.Meta.Valid)
            {
                logger.Debug("License valid");
                licenseValidity = LicenseValidity.Valid;
            }

            // A policy ID missing from the map yields an empty license type, so onboardedTo is
            // empty and the trial check in ValidateLicenseKey never matches.
            var licenseType = this.KeygenPolicies.TryGetValue(validationResult.Value.Data.Relationships.policy.Data.Id, out var type) ? type : string.Empty;

            // The tuple succeeds or fails together with the underlying Keygen result.
            return validationResult.ToOperationResult(x => (x.Data, licenseValidity, licenseType));
        }
        catch (KeygenException e)
        {
            logger.Error($"Could not validate license", e);
        }
        catch (Exception e)
        {
            logger.Error("Could not validate license. Please check the Internet connection.", e);
        }

        // Both exception paths are logged and end in the same failure with an empty message.
        return OperationResult<(License license, LicenseValidity validity, string onboardedTo)>.GetFail(TString.Empty);
    }

    private static string GetUserName()
    {
        return Environment.UserName;
    }
    
    /// <summary>
    /// Example: key ABC and user anna give "ABC|anna"; the fingerprint changes whenever either part
    /// changes.
    /// </summary>
    private static string GetMachineFingerprint(LicenseKey licenseKey)
    {
        return $"{licenseKey.Value}|{GetUserName()}";
    }

    /// <summary>
    /// Missing settings or serial number yield a key with an empty value rather than null.
    /// </summary>
    public LicenseKey GetLicenseKey()
    {
        var serialNo = licenseSettings.GetLicenseSettings()?.SerialNumber ?? string.Empty;
        return new LicenseKey(serialNo);
    }
    
    /// <summary>
    /// Built only when the metadata holds at least one of the five keys. Missing values become
    /// "N/A", and a null MaxMachines becomes 0.
    /// </summary>
    private LicenseeInfo? GetLicenseeInfo(License license)
    {
        if (license is null)
        {
            return null;
        }

        var fields = new[]
        {
            "name",
            "email",
            "company",
            "licno",
            "lictype"
        };
        if (license.Attributes.Metadata.Any(x => fields.Contains(x.Key)))
        {

            license.Attributes.Metadata.TryGetValue("name", out var name);
            license.Attributes.Metadata.TryGetValue("email", out var email);
            license.Attributes.Metadata.TryGetValue("company", out var company);
            license.Attributes.Metadata.TryGetValue("licno", out var licno);
            license.Attributes.Metadata.TryGetValue("lictype", out var lictype);
            
            return new LicenseeInfo(licno ?? "N/A", name ?? "N/A", email ?? "N/A", company ?? "N/A", license.Attributes.MaxMachines ?? 0, lictype ?? "N/A");
        }

        return null;
    }

    /// <summary>
    /// Validates the supplied key, applies the resulting State, then persists the key with
    /// OnboardedTo and notifies listeners. If saving fails, State is already updated but the method
    /// still reports failure.
    /// </summary>
    public OperationResult<string> UpdateLicenseKey(LicenseKey key)
    {
        var result = this.ValidateLicenseKey(key);
        if (result)
        {
            State = result.Value;
            var settings = licenseSettings.GetLicenseSettings();
            var saveResult = licenseSettingsEditService.UpdateSettings(settings with { SerialNumber = key.Value, OnboardedTo = State.OnboardedTo });
            if (saveResult)
            {
                foreach (var listner in this.listners)
                {
                    listner.LicenseStateChanged();
                }
                
                return string.Empty.AsSuccess();
            }
        }
        return OperationResult<string>.GetFail(null!);
    }

    /// <summary>
    /// Duplicates by instance are ignored because of the instance comparer.
    /// </summary>
    void ILicenseService.RegisterCallback(ILicenseServiceStateCallback callback)
    {
        lock (callbacks)
        {
            callbacks.Add(callback);
        }
    }
    
    void ILicenseService.UnregisterCallback(ILicenseServiceStateCallback callback)
    {
        lock (callbacks)
        {
            callbacks.Remove(callback);
        }
    }

    /// <summary>
    /// Outcome of one Keygen validation call, deciding whether ValidateLicenseKey reports failure,
    /// success or first activates the machine.
    /// </summary>
    private enum LicenseValidity
    {
        Invalid,
        Valid,
        RequiresAdditionalMachineValidation
    }
}
