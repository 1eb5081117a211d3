using System.Collections.Generic;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents a WPF visual theme provider.
    /// </summary>
    public interface IVisualThemeProvider : IProvider
    {
        /// <summary>
        /// Activates the specified theme.
        /// </summary>
        /// <param name="themeId">The ID of the theme to activate.</param>
        void Activate(VisualThemeID themeId);

        /// <summary>
        /// Gets the available themes.
        /// </summary>
        /// <returns>A read-only list of available themes.</returns>
        IReadOnlyList<VisualTheme> GetThemes();
    }
}
