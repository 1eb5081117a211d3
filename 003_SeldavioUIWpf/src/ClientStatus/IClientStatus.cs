using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents the status of a client.
    /// </summary>
    public interface IClientStatus
    {
        /// <summary>
        /// Gets the document handle associated with the client status.
        /// </summary>
        DocumentHandle? Handle { get; }
        /// <summary>
        /// Gets a value indicating whether the client status is disposed.
        /// </summary>
        bool IsDisposed { get; }
        /// <summary>
        /// Gets the text associated with the client status.
        /// </summary>
        TString? Text { get; }
    }
}
