using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf.ClientStatus
{

    /// <summary>
    /// Represents a service that manages client status.
    /// </summary>
    public interface IClientStatusService
    {
        /// <summary>
        /// Registers a callback for a specific document.
        /// </summary>
        /// <param name="callback">The callback to register.</param>
        void RegisterCallback(IClientStatusCallback callback);

        /// <summary>
        /// Unregisters a specific callback.
        /// </summary>
        /// <param name="callback">The callback to unregister.</param>
        void UnregisterCallback(IClientStatusCallback callback);

        /// <summary>
        /// Unregisters all callbacks for a specific document.
        /// </summary>
        /// <param name="handle">The document handle.</param>
        void UnregisterAll(DocumentHandle? handle);

        /// <summary>
        /// Sets the progress for a specific client.
        /// </summary>
        /// <param name="progress">The progress information.</param>
        void SetProgress(IClientProgress progress);

        /// <summary>
        /// Sets the status for a specific client.
        /// </summary>
        /// <param name="status">The status information.</param>
        void SetStatus(IClientStatus status);
    }
}
