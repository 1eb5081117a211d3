using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a container holding stored UI states of controls.
    /// </summary>
    public interface IControlUIStateContainer
    {
        /// <summary>
        /// Returns false when no state is stored under the key.
        /// </summary>
        bool TryGetUIState(string key, out ControlUIState state);
        void SetFocusTo(FrameworkElement element);
    }
}
