using System;
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Shows the change history of a document.
    /// </summary>
    public interface IHistoryViewerService
    {
        /// <summary>
        /// The result is IDisposable, so the caller owns it and disposes it.
        /// </summary>
        IDisposable GetViewerControl(IEditorContent editorContent, IDocumentViewerCallback callback);

        void OpenViewer(IDocumentHistory history);
    }

    /// <summary>
    /// The editor that a history viewer shows a transaction in.
    /// </summary>
    public interface IDocumentViewerCallback
    {
        /// <summary>
        /// Takes the transaction the user picked in the history.
        /// </summary>
        void Inspect(IDataTransaction transaction);
    }
}
