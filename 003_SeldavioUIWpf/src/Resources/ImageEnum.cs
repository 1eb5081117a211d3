namespace Seldavio.UI.Wpf.Resources
{
    /// <summary>
    /// Represents an enumeration of images.
    /// </summary>
    public enum ImageEnum
    {
        /// <summary>
        /// No image.
        /// </summary>
        None,

        /// <summary>
        /// Seldavio logo image.
        /// </summary>
        SeldavioLogo,
    }
}
