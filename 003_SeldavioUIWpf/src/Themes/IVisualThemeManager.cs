using System.Collections.Generic;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Manages WPF visual themes.
    /// </summary>
    [SingletonService]
    public interface IVisualThemeManager
    {
        /// <summary>
        /// Gets the available visual themes.
        /// </summary>
        /// <returns>A read-only list of visual themes.</returns>
        IReadOnlyList<VisualTheme> GetThemes();

        /// <summary>
        /// Gets the current visual theme.
        /// </summary>
        /// <returns>The current visual theme ID.</returns>
        VisualThemeID GetCurrent();

        /// <summary>
        /// Sets the current visual theme.
        /// </summary>
        /// <param name="visualThemeID">The visual theme ID to set.</param>
        void SetCurrent(VisualThemeID visualThemeID);
    }
}
