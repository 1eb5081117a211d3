/*
 * Checks the license state on a dedicated background thread and reports an interval of one second,
 * exposing whether the lock is verified. Each run reads the license service state, stores it
 * together with its ok flag under a lock, and notifies every registered listener when the flag or
 * the serialized state differs from the previous run, and always on the initial run. For the first
 * five seconds after the type's static fields are initialized, LockVerified returns true without
 * reading stored state. Exceptions during a run are logged and not rethrown.
 */
using Seldavio.Licenses;
using Seldavio.Services.License;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Serialization;
using Seldavio.Toolbox.Threads;
using Seldavio.Toolbox.WorkInProgress;
using System;
using System.Collections.Generic;

namespace Seldavio
{
    [AutoRegister]
    public sealed class LockVerificationService : ILockVerificationService, IBackgroundService
    {
        private static readonly TimeSpan interval = TimeSpan.FromSeconds(1);
        private static readonly ILogger logger = Logger.GetLogger<LockVerificationService>();
        private readonly IC<ILicenseService> licenseService;
        private readonly IReadOnlyList<ILicenseStateChangeListner> licenseStateChangeListners;
        private CheckerState checkerState;
        private readonly object lockObject;
        /// <summary>
        /// Captured when the static fields are initialized, that is on first use of this type,
        /// which marks the start of the grace window.
        /// </summary>
        private static readonly DateTime STARTUP_TIME = DateTime.Now;
        private static readonly TimeSpan LOCK_DELAY_FROM_STARTUP = TimeSpan.FromSeconds(5);

        public LockVerificationService(IC<ILicenseService> licenseService, IReadOnlyList<ILicenseStateChangeListner> licenseStateChangeListners)
        {
            this.licenseService = licenseService;
            this.licenseStateChangeListners = licenseStateChangeListners;
            // Starts as verified with no license state, so before the first run the property
            // returns true.
            this.checkerState = new CheckerState(true, null);
            this.lockObject = new object();
        }

        WorkThreadHandling IBackgroundService.ThreadHandling => WorkThreadHandling.DedicatedThread;

        TimeSpan IBackgroundService.Interval => interval;

        bool ILockVerificationService.LockVerified
        {
            get
            {
                // True only while now lies strictly between STARTUP_TIME and five seconds after
                // it: a query 3 s after startup returns true, one at 6 s reads checkerState, and a
                // clock earlier than startup also falls through to the stored state.
                if (DateTime.Now < STARTUP_TIME.Add(LOCK_DELAY_FROM_STARTUP) && DateTime.Now > STARTUP_TIME)
                {
                    return true;
                }

                lock (lockObject)
                {
                    return checkerState.LockVerified;
                }
            }
        }

        private void Execute(bool isFirstRun)
        {
            try
            {
                var licenseState = licenseService.Instance.GetState();
                bool lockVerified = licenseState.LicenseOk();
                // When the process is exiting, nothing is stored and no listener is called.
                if (ProcessMonitor.HasExit)
                {
                    return;
                }

                bool changedState = false;
                CheckerState localCheckerState = new CheckerState(lockVerified, licenseState);

                lock (lockObject)
                {
                    // A different flag is a change by itself; with the same flag, the binary
                    // serializations of the whole records are compared, so any difference in the
                    // license state detail also counts.
                    if (checkerState.LockVerified != lockVerified)
                    {
                        changedState = true;
                    }
                    else
                    {
                        FixLater.Optimze();
                        changedState = !ByteArrayComparer.Instance.Equals(BinarySerializer.ToBytes(localCheckerState), BinarySerializer.ToBytes(checkerState));
                    }

                    // The stored state is replaced on every run, even when it is unchanged.
                    checkerState = localCheckerState;
                }

                // Listeners run outside the lock, using the local record, so lockObject is not
                // held while they execute.
                if (changedState || isFirstRun)
                {
                    foreach (ILicenseStateChangeListner listner in licenseStateChangeListners)
                    {
                        listner.LicenseStateChanged(localCheckerState.LockVerified, localCheckerState.State);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception before the assignment keeps the previous state; one thrown by a
                // listener stops the remaining listeners for this run.
                logger.Error(ex);
            }
        }

        void IBackgroundService.InitBackgroundService()
        {
            // The first run always notifies listeners, even when the state matches the default set
            // in the constructor.
            Execute(true);
        }

        void IBackgroundService.ExecuteBackgroundService()
        {
            Execute(false);
        }

        private sealed record CheckerState(bool LockVerified, LicenseCheckState State);
    }
}
