namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the parameters for exiting the application.
    /// </summary>
    public interface IApplicationExitParameters
    {
        /// <summary>
        /// Gets a value indicating whether the shutdown should be forced.
        /// </summary>
        bool ForceShutdown { get; }
    }
}
