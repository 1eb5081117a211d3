/*
 * Runs a fixed list of actions on the dispatcher one at a time and reports how much of the list
 * has been taken as progress. The constructor copies the actions into a queue and starts
 * DequeueNext in the background. Once the queue is empty, the disposed flag is set after 500
 * milliseconds.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Seldavio.UI.Wpf.ClientStatus
{
    public sealed class TaskListClientProgress : IClientProgress
    {
        private readonly TString text;
        private readonly DocumentHandle handle;
        private readonly IDispatcher dispatcher;

        private bool isDisposed;
        private readonly Queue<Action> queue;
        private readonly int initialCount;

        public TaskListClientProgress(
            TString text, 
            DocumentHandle handle, 
            IReadOnlyList<Action> actions, 
            IDispatcher dispatcher)
        {
            this.text = text;
            this.handle = handle;
            this.dispatcher = dispatcher;
            this.queue = new Queue<Action>(actions);
            this.initialCount = actions.Count;
            Async.FireAndForget(DequeueNext, ThreadPriority.Normal);
        }

        private void DequeueNext()
        {
            Thread.Sleep(10);
            if (queue.TryDequeue(out var action))
            {
                dispatcher.Invoke(() => {
                    action();
                    // The next run starts only from inside the dispatched call, after the action
                    // returns, so two actions never overlap.
                    Async.FireAndForget(DequeueNext, ThreadPriority.Normal);
                });
            }
            else
            {
                Async.DoWithDelay(500, () =>
                {
                    this.isDisposed = true;
                }, ThreadPriority.Normal);
            }
        }

        DocumentHandle IClientProgress.Handle => handle;

        bool IClientProgress.IsDisposed => isDisposed;

        TString IClientProgress.Text => text;

        double IClientProgress.GetPercentProgress()
        {
            // An empty list counts as finished, which also avoids dividing by zero.
            if(initialCount == 0)
            {
                return 100;
            }
            // This counts actions already dequeued, so the value rises before the action has run.
            // With 4 actions and 1 still queued, the result is 100 * 3 / 4 = 75.
            return 100d * (initialCount - queue.Count) / initialCount;
        }
    }
}
