using System;
using System.Collections.Generic;
using System.Linq;

namespace Seldavio.Toolbox
{
    /// <summary>
    /// Added in case we need things to run when the process exits
    /// </summary>
    public static class ProcessMonitor
    {
        #region Fields
        private record Container(Action Action, int Order);

        private readonly static List<Container> actions = new List<Container>();
        #endregion

        #region Properties
        /// <summary>
        /// True if program has already exited
        /// </summary>
        public static bool HasExit
        {
            get => hasExit;
        }
        static bool hasExit = false;
        #endregion

        #region Methods
        /// <summary>
        /// Add a task to be run on exit
        /// </summary>
        /// <param name="action"></param>
        public static void AddOnExitAction(Action action, int order)
        {
            lock (actions)
            {
                actions.Add(new Container(action, order));
            }
        }

        /// <summary>
        /// Run all OnExit actions sorted by their order
        /// </summary>
        public static void Exit()
        {
            // A second call throws, so the registered actions are run at most once through here.
            if (hasExit) { throw new Exception("Exit can only be called once"); }
            hasExit = true;
            Action[] toCall;
            lock (actions)
            {
                // OrderBy is stable, so actions with equal order run in the order they were added.
                // Actions are copied and cleared under the lock, then run outside it.
                toCall = actions.OrderBy(x => x.Order).Select(x => x.Action).ToArray();
                actions.Clear();
            }
            foreach (var action in toCall)
            {
                // An exception from one action is swallowed so that later actions still run.
                try { action?.Invoke(); } catch { }
            }
        }
        #endregion
    }
}
