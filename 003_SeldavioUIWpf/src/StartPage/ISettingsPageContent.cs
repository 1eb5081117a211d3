using System;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the content of a settings page.
    /// </summary>
    public interface ISettingsPageContent : IDisposable
    {
        /// <summary>
        /// Gets the control associated with the settings page content.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Gets a value indicating whether the content is dirty.
        /// </summary>
        bool IsDirty { get; }

        /// <summary>
        /// Validates the data in the settings page content.
        /// </summary>
        /// <param name="transaction">The settings edit transaction.</param>
        /// <returns><c>true</c> if the data is valid; otherwise, <c>false</c>.</returns>
        bool ValidateData(ISettingsEditTransaction transaction);

        /// <summary>
        /// Appends the changes made to the settings page content to the specified transaction.
        /// </summary>
        /// <param name="transaction">The settings edit transaction.</param>
        void AppendTransaction(ISettingsEditTransaction transaction);
    }
}
