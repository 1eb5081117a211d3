using Seldavio.Toolbox.IOC;
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Threads
{
    /// <summary>
    /// Startar alla <see cref="IBackgroundService"/> när programmet startar: <see cref="IWorkManager"/> initierar varje tjänst
    /// en gång och kör den sedan med sitt intervall, i UI-tråden för de tjänster som kräver det.
    /// </summary>
    [AutoRegister]
    public sealed class BackgroundServiceManager : IStartup
    {
        /// <summary>
        /// Each service gets its own BackgroundWork, so the initialised flag is kept per service.
        /// </summary>
        private readonly IReadOnlyList<IBackgroundService> services;
        private readonly IC<IWorkManager> workManager;
        private readonly IC<IDispatcher> dispatcher;

        public BackgroundServiceManager(IReadOnlyList<IBackgroundService> services, IC<IWorkManager> workManager, IC<IDispatcher> dispatcher)
        {
            this.services = services;
            this.workManager = workManager;
            this.dispatcher = dispatcher;
        }

        StartupThreadingType IStartup.ThreadingType => StartupThreadingType.Sequential;

        /// <summary>
        /// int.MaxValue is the largest order value a startup can give.
        /// </summary>
        int IStartup.StartupOrder => int.MaxValue;

        void IStartup.Start()
        {
            // Start only registers the work; InitBackgroundService runs later, on the first
            // Execute of each work.
            foreach (var service in services)
                workManager.Instance.Add(new BackgroundWork(service, dispatcher));
        }

        private sealed class BackgroundWork : IWork
        {
            private readonly IBackgroundService service;
            private readonly IC<IDispatcher> dispatcher;

            public BackgroundWork(IBackgroundService service, IC<IDispatcher> dispatcher)
            {
                this.service = service;
                this.dispatcher = dispatcher;
            }

            private bool initialised;

            /// <summary>
            /// Always false: the work never reports itself disposed.
            /// </summary>
            public bool IsDisposed => false;

            /// <summary>
            /// Read from the service on every access.
            /// </summary>
            public TimeSpan MinInterval => service.Interval;

            // Varje tjänst i en egen uppgift: en långsam tjänst (t.ex. licenskontrollen utan nät) håller inte upp start eller andra tjänster.
            public WorkThreadHandling WorkThreadHandling => WorkThreadHandling.SingleThread;

            /// <summary>
            /// The first call only initialises and returns, so ExecuteBackgroundService first runs
            /// on the second call.
            /// </summary>
            public void Execute()
            {
                if (!initialised)
                {
                    initialised = true; // also when it fails: the WorkManager logs it, and the service runs on
                    service.InitBackgroundService();
                    return;
                }
                // In_UI_thread services go through the dispatcher; all others run on the calling
                // thread.
                if (service.ThreadHandling == WorkThreadHandling.In_UI_thread)
                    dispatcher.Instance.Invoke(service.ExecuteBackgroundService);
                else
                    service.ExecuteBackgroundService();
            }
        }
    }
}
