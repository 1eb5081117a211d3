/*
 * Runs registered work items over and over on a background thread that the constructor starts; it
 * polls every 0.1 seconds until ProcessMonitor reports exit. Each pass drops disposed items and
 * picks those not running whose MinInterval has passed since their last completion. SingleThread
 * items run on the thread pool; the rest run inline on the polling thread, so a slow inline item
 * delays the items after it. The works lock guards both the map and each container's counter and
 * completion time.
 */
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Objects;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Seldavio.Toolbox.Threads
{
    [AutoRegister]
    public sealed class WorkManager : IWorkManager
    {
        #region Variables
        private readonly Dictionary<IWork, WorkContainer> works = new(InstanceComparer<IWork>.Instance);
        private static readonly TimeSpan SLEEP_INTERVAL = TimeSpan.FromSeconds(0.1);
        private static readonly ILogger logger = Logger.GetLogger<WorkManager>();
        private sealed record WorkContainer(IWork Work)
        {
            /// <summary>
            /// Counts runs in progress; an item is picked only at zero, so the same item never
            /// overlaps itself.
            /// </summary>
            public int executingStack = 0;
            /// <summary>
            /// MinValue makes a newly added item due on the first pass.
            /// </summary>
            public DateTime lastCompletion = DateTime.MinValue;
        }
        #endregion

        #region Constructor
        public WorkManager()
        {
            new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = true;
                Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
                DoUntilProcessExit();
            }).Start();
        }
        #endregion

        #region Methods
        public void Add(IWork work)
        {
            // A duplicate add keeps the existing container, so its completion time and counter are
            // kept.
            if (work is null || work.IsDisposed)
                return;
            lock (works)
            {
                if (!works.ContainsKey(work))
                    works[work] = new WorkContainer(work);
            }
        }
        private IReadOnlyList<WorkContainer> GetBatchToExecute()
        {
            List<WorkContainer> batch = [];
            // Read once so that every item in the pass is judged against the same instant; a run
            // that completed at 10:00:00 with a 5 s MinInterval is due from 10:00:05.
            DateTime now = DateTime.Now;
            lock (works)
            {
                // Removal is deferred because the dictionary can't change while its Values are
                // being enumerated.
                List<IWork> remove = [];
                foreach (WorkContainer Item in works.Values)
                {
                    if (Item.Work.IsDisposed)
                        remove.Add(Item.Work);
                    else if (Item.executingStack == 0 && Item.lastCompletion.Add(Item.Work.MinInterval) <= now)
                        batch.Add(Item);
                }
                foreach (IWork item in remove)
                    works.Remove(item);
            }
            return batch;
        }
        private void DoUntilProcessExit()
        {
            while (!ProcessMonitor.HasExit)
            {
                Thread.Sleep(SLEEP_INTERVAL);
                // Checked again after the sleep so that no work starts once exit has begun.
                if (ProcessMonitor.HasExit)
                    continue;
                
                foreach (WorkContainer Item in GetBatchToExecute())
                {
                    // Raised before dispatch, so the next pass skips the item while its task is
                    // still queued.
                    lock (works)
                        Item.executingStack++;
                    if (Item.Work.WorkThreadHandling == WorkThreadHandling.SingleThread)
                    {
                        Task.Run(() =>
                        {
                            try
                            {
                                Item.Work.Execute();
                            }
                            catch (Exception ex)
                            {
                                logger.Error(ex);
                            }
                            // Runs even when Execute throws, so the interval counts from the end
                            // of each run and a failed item is retried.
                            lock (works)
                            {
                                Item.lastCompletion = DateTime.Now;
                                Item.executingStack--;
                            }
                        });
                    }
                    else
                    {
                        try
                        {
                            Item.Work.Execute();
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex);
                        }
                        lock (works)
                        {
                            Item.lastCompletion = DateTime.Now;
                            Item.executingStack--;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
