using System.Collections.Generic;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.UserFunctions
{
    /// <summary>
    /// Manages menu groups. Identifies if a group is a leaf node and calculates what branches need to be
    /// "activated".
    /// </summary>
    [SingletonService]
    public interface IMenuGroupManager
    {
        /// <summary>
        /// Retrieves the menu group with the specified group ID.
        /// </summary>
        /// <param name="groupId">The ID of the menu group to retrieve.</param>
        /// <returns>A result that contains the retrieved menu group if it was found.</returns>
        ITryResult<WpfMenuGroup> GetMenuGroup(MenuGroupId groupId);

        /// <summary>
        /// Resolves the path to the top-level menu group based on the specified group ID.
        /// </summary>
        /// <param name="groupId">The ID of the menu group.</param>
        /// <returns>A dictionary containing the IDs and corresponding menu groups of the resolved path.</returns>
        IReadOnlyDictionary<MenuGroupId, WpfMenuGroup> ResolvePathToTop(MenuGroupId groupId);
    }
}
