using System.Collections.Generic;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the startup parameters for an application.
    /// </summary>
    public interface IApplicationStartupParameters
    {
        /// <summary>
        /// Gets the list of command line files.
        /// </summary>
        IReadOnlyList<string> CommandLineFiles { get; }

        /// <summary>
        /// Exits the application.
        /// </summary>
        void Exit();
    }
}
