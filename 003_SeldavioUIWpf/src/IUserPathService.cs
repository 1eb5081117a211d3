namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// The folders a file dialog starts in, one for each kind of file.
    /// </summary>
    public enum UserDirectoryType
    {
        Standard,
        Documents
    }

    /// <summary>
    /// Remembers the folder the user last chose for each <see cref="UserDirectoryType"/>.
    /// </summary>
    public interface IUserPathService
    {
        /// <summary>
        /// Gives the folder remembered for this kind of file.
        /// </summary>
        string GetCurrentDirectory(UserDirectoryType directoryType);

        /// <summary>
        /// Stores the folder to start in next time for this kind.
        /// </summary>
        void SetDirectory(UserDirectoryType directoryType, string directory);
    }
}
