using System.Collections.Generic;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a control whose UI state can be stored and restored.
    /// </summary>
    public interface IControlWithUIState
    {
        IReadOnlyList<ControlUIState> GetControlUIState();
        /// <summary>
        /// Restores from a container holding states captured earlier through GetControlUIState.
        /// </summary>
        void RestoreState(IControlUIStateContainer stateContainer);
    }
}
