namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents an action that can be performed when committing settings.
    /// </summary>
    public interface ISettingsCommitAction
    {
        /// <summary>
        /// Commits the action.
        /// </summary>
        /// <returns>True if the action was committed successfully, false otherwise.</returns>
        bool Commit();

        /// <summary>
        /// Rolls back the action.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Performs any post-commit actions.
        /// </summary>
        void PostCommit();
    }
}
