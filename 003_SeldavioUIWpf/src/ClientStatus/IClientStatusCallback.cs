using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf.ClientStatus
{

    /// <summary>
    /// Represents a client that receives status updates.
    /// </summary>
    public interface IClientStatusCallback
    {
        /// <summary>
        /// Gets the document handle associated with the status update.
        /// </summary>
        DocumentHandle? Handle { get; }

        /// <summary>
        /// Gets a value indicating whether the status update is disposed.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Sets the status of a client.
        /// </summary>
        /// <param name="status">The status information.</param>
        void SetStatus(IClientStatusInfo status);
    }
}
