namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the application startup service.
    /// </summary>
    public interface IApplicationStartupService
    {
        /// <summary>
        /// Gets the sort order of the application startup service.
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// Called when the application has started.
        /// </summary>
        /// <param name="parameters">The parameters of the application startup.</param>
        void ApplicationStarted(IApplicationStartupParameters parameters);
    }
}
