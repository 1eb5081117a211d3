/*
 * Compound provider-and-item id of a menu group; Empty, with both parts empty, stands for the top
 * level.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class MenuGroupId : CompoundIdBase
{
	public MenuGroupId(string providerId, string itemId) : base(providerId, itemId) { }

	public static readonly MenuGroupId Empty = new MenuGroupId(string.Empty, string.Empty);
}
