using System;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a transaction for editing settings.
    /// </summary>
    public interface ISettingsEditTransaction
    {
        /// <summary>
        /// Sets the value of a setting with the specified key.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting.</param>
        object? Set(string key, object value);

        /// <summary>
        /// Gets the value of a setting with the specified key, or adds a new setting if it doesn't exist.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="func">The function to retrieve or generate the value of the setting.</param>
        /// <returns>The value of the setting.</returns>
        object? GetOrAdd(string key, Func<object> func);

        /// <summary>
        /// Checks if a setting with the specified key exists.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <returns>True if the setting exists, false otherwise.</returns>
        bool Contains(string key);

        /// <summary>
        /// Removes a setting with the specified key.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        void Remove(string key);

        /// <summary>
        /// Tries to get the value of a setting with the specified key.
        /// </summary>
        /// <param name="key">The key of the setting.</param>
        /// <param name="value">The value of the setting, or null if the setting doesn't exist.</param>
        /// <returns>True if the setting exists, false otherwise.</returns>
        bool TryGet(string key, out object? value);

        /// <summary>
        /// Adds a commit action to the transaction.
        /// </summary>
        /// <param name="action">The commit action to add.</param>
        void AddCommitAction(ISettingsCommitAction action);
    }
}
