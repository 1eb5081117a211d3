namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a settings page in the WPF user interface.
    /// </summary>
    public interface ISettingsPage
    {
        /// <summary>
        /// Gets the title of the settings page.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the sort order of the settings page.
        /// </summary>
        int SortOrder { get; }

        /// <summary>
        /// Gets the content of the settings page.
        /// </summary>
        ISettingsPageContent? GetContent();
    }
}
