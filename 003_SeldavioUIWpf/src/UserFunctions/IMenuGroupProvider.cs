using System.Collections.Generic;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.UserFunctions
{
    /// <summary>
    /// Represents a provider for menu groups.
    /// </summary>
    public interface IMenuGroupProvider : IProvider
    {
        /// <summary>
        /// Retrieves the list of menu groups.
        /// </summary>
        /// <returns>A read-only list of menu groups.</returns>
        IReadOnlyList<WpfMenuGroup> GetMenuGroups();
    }
}
