using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using System.Collections.Generic;

namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents a service that provides access to the editor window.
    /// </summary>
    [SingletonService]
    public interface IEditorWindowService
    {
        /// <summary>
        /// Gets the editor if open.
        /// </summary>
        /// <param name="handle">The document handle.</param>
        /// <returns>
        /// ITryResult
        /// that contains the editor window if it is open, otherwise the result return not OK.
        /// </returns>
        ITryResult<IEditorWindow> GetIfOpen(DocumentHandle? handle);

        /// <summary>
        /// Creates and shows the editor window using the provided document as content.
        /// </summary>
        /// <param name="docContainer">The document content container.</param>
        /// <returns>A deffered operation resulting in ITryResult
        /// that contains the created editor window. If the operation fails, the result is not OK.</returns>
        IDeferred<ITryResult<IEditorWindow>> CreateAndShow(IEditorContent docContainer);

        /// <summary>
        /// Replaces the content of the current editor window with the provided document.
        /// </summary>
        /// <param name="currentContent">The current content container.</param>
        /// <param name="newContent">The document to set in the editor window.</param>
        /// <param name="preserveUIState">Preserve the UI state of the documents (expanded states in risklist, etc...).</param>
        /// <returns>
        /// A deffered operation resulting in ITryResult
        /// that contains the editor window after the replacement.
        /// If the operation fails, the operation return not OK.</returns>
        IDeferred<ITryResult<IEditorWindow>> ReplaceContent(IEditorContent currentContent, IEditorContent newContent, bool preserveUIState);

        /// <summary>
        /// Focuses or opens editor windows for the provided document handles.
        /// </summary>
        /// <param name="handles">The list of document handles.</param>
        void FocusOrOpen(IReadOnlyList<DocumentHandle?> handles);
    }
}
