using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Represents an icon provider.
    /// </summary>
    public interface IIconProvider : IProvider
    {
        /// <summary>
        /// Gets the icon ID.
        /// </summary>
        ITryResult<IIcon> GetIcon(IconId id);
    }
}
