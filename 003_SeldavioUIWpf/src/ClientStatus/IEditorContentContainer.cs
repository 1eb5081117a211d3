using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents a container for editor content.
    /// </summary>
    public interface IEditorContentContainer
    {
        /// <summary>
        /// Gets the editor content of the container.
        /// </summary>
        IEditorContent EditorContent { get; }
    }
}
