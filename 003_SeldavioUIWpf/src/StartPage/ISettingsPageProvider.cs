using System.Collections.Generic;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a provider for settings pages.
    /// </summary>
    public interface ISettingsPageProvider
    {
        /// <summary>
        /// Gets the available settings pages.
        /// </summary>
        /// <returns>A collection of settings pages.</returns>
        IReadOnlyList<ISettingsPage> GetPages();
    }
}
