using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a search text box.
    /// </summary>
    public interface ISearchTextBox
    {
        FrameworkElement Element { get; }
        void Clear();
        void SetText(string text);
        /// <summary>
        /// Returns whether focus could be set.
        /// </summary>
        bool SetFocus();
        string GetText();
    }
}
