namespace Seldavio.UI.Wpf.Globalization
{
    /// <summary>
    /// Represents an interface for translatable content.
    /// </summary>
    public interface ITranslatableContent
    {
        /// <summary>
        /// Updates the language of the content.
        /// </summary>
        void UpdateLanguage();
    }
}
