using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents information about the status of a client.
    /// </summary>
    public interface IClientStatusInfo
    {
        /// <summary>
        /// Gets the text status.
        /// </summary>
        TString? Text { get; }

        /// <summary>
        /// Gets the percent progress.
        /// </summary>
        /// <remarks>
        /// If null, the client is in an indeterminate state.
        /// </remarks>
        double? PercentProgress { get; }
    }
}
