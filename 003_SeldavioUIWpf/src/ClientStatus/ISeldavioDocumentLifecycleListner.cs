namespace Seldavio.UI.Wpf.ClientStatus
{
    /// <summary>
    /// Is told when an editor window opens or closes and when the list of recent projects changes.
    /// </summary>
    public interface ISeldavioDocumentLifecycleListner
    {
        void EditorWindowOpened(IEditorWindow editorWindow);

        /// <summary>
        /// Receives only the handle of the document whose window closed, not the window itself.
        /// </summary>
        void EditorWindowClosed(SeldavioDocument.DocumentHandle documentHandle);

        void RecentProjectsChanged();
    }
}
