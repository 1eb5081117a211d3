namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Represents an editor window.
    /// </summary>
    public interface IEditorWindow : IEditorContentContainer
    {
        /// <summary>
        /// Sets the focus to the plugin or the document
        /// </summary>
        void Focus();

        /// <summary>
        /// Saves and closes the session
        /// </summary>
        void Close();
    }
}
