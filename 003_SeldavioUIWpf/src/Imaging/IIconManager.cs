namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Manages icons.
    /// </summary>
    public interface IIconManager
    {
        /// <summary>
        /// Returns an IIcon directly, whereas IIconProvider.GetIcon returns an ITryResult.
        /// </summary>
        IIcon GetIcon(IconId id);
    }
}
