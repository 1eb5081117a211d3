using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using System;
using System.Collections.Generic;

namespace Seldavio.Toolbox.Threads
{
    /// <summary>
    /// Startar alla <see cref="IBackgroundService"/> när programmet startar: varje tjänst initieras en gång
    /// och körs sedan av <see cref="IWorkManager"/> med sitt intervall och sin trådhantering.
    /// </summary>
    [AutoRegister]
    public sealed class BackgroundServiceManager : IStartup
    {
        private static readonly ILogger logger = Logger.GetLogger<BackgroundServiceManager>();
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

        int IStartup.StartupOrder => int.MaxValue;

        void IStartup.Start()
        {
            foreach (var service in services)
            {
                try
                {
                    service.InitBackgroundService();
                    workManager.Instance.Add(new BackgroundWork(service, dispatcher));
                }
                catch (Exception ex)
                {
                    logger.Error("Background service " + service.GetType().FullName + " could not start", ex);
                }
            }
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

            public bool IsDisposed => false;

            public TimeSpan MinInterval => service.Interval;

            public WorkThreadHandling WorkThreadHandling => service.ThreadHandling;

            public void Execute()
            {
                if (service.ThreadHandling == WorkThreadHandling.In_UI_thread)
                    dispatcher.Instance.Invoke(service.ExecuteBackgroundService);
                else
                    service.ExecuteBackgroundService();
            }
        }
    }
}
