namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the application exit point.
    /// </summary>
    public interface IApplicationExitPoint
    {
        /// <summary>
        /// Exits the application.
        /// </summary>
        /// <param name="parameters">The exit parameters.</param>
        /// <returns>True if the application exited successfully, false otherwise.</returns>
        bool Exit(IApplicationExitParameters parameters);
    }
}
