namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a service that provides information for application exit.
    /// </summary>
    public interface IApplicationExitService
    {
        /// <summary>
        /// Gets the sort order of the service.
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// Queries whether the application can be closed down.
        /// </summary>
        /// <param name="parameters">The application exit parameters.</param>
        /// <returns>True if the application can be closed down, false otherwise.</returns>
        bool QueryApplicationCloseDown(IApplicationExitParameters parameters);

        /// <summary>
        /// Notifies that the application is closing down.
        /// </summary>
        /// <param name="parameters">The application exit parameters.</param>
        void ApplicationClosingDown(IApplicationExitParameters parameters);
    }
}
