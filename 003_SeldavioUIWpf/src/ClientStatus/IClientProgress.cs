using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents a status message with an associated progress percentage.
    /// </summary>
    public interface IClientProgress
    {
        /// <summary>
        /// Gets the document handle associated with the progress.
        /// </summary>
        DocumentHandle? Handle { get; }
        /// <summary>
        /// Gets the progress percentage.
        /// </summary>
        double GetPercentProgress();

        /// <summary>
        /// Gets the status message text.
        /// </summary>
        TString? Text { get; }
        /// <summary>
        /// Gets a value indicating whether the object is disposed.
        /// </summary>
        bool IsDisposed { get; }
    }
}
