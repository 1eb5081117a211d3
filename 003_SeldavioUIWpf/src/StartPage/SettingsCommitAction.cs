/*
 * Wraps delegates as an ISettingsCommitAction: Commit returns the commit delegate's result, while
 * Rollback and PostCommit invoke their delegates, and PostCommit does nothing when none was given.
 */
using System;

namespace Seldavio.UI.Wpf.StartPage
{
    public sealed class SettingsCommitAction : ISettingsCommitAction
    {
        private Func<bool> commit;
        private Action rollback;
        private Action postCommit;
        public SettingsCommitAction(Func<bool> commit, Action rollback, Action? postCommit = null)
        {
            this.commit = commit;
            this.rollback = rollback;
            this.postCommit = postCommit;
        }

        public void PostCommit()
        {
            postCommit?.Invoke();
        }

        bool ISettingsCommitAction.Commit() => commit();

        void ISettingsCommitAction.Rollback()
        {
            rollback?.Invoke();
        }
    }
}
