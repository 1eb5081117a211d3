namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a control that supports undo functionality.
    /// </summary>
    public interface ICeUndoControl
    {
        /// <summary>
        /// Resets the undo stack.
        /// </summary>
        void ResetUndoStack();
    }
}
