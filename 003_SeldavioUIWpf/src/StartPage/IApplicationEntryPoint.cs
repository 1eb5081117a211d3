using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the entry point for the application.
    /// </summary>
    [SingletonService]
    public interface IApplicationEntryPoint
    {
        /// <summary>
        /// Starts the application with the specified parameters.
        /// </summary>
        /// <param name="parameters">The application startup parameters.</param>
        void StartApplication(IApplicationStartupParameters parameters);
    }
}
