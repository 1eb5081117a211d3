/*
 * Immutable menu group description holding id, text, optional icon, parent and sort order.
 * Construction rejects an empty id and a group set as its own parent; a null text or parent
 * becomes empty.
 */
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class WpfMenuGroup
{
	public WpfMenuGroup(MenuGroupId id, TString text, object? icon, MenuGroupId parentId, int sortOrder)
	{
		if (id.IsNullOrEmpty())
		{
			throw new System.Exception("Not a valid menu group id");
		}

		this.Id = id;
		this.Text = text ?? TString.Empty;
		this.Icon = icon;
		this.ParentId = parentId ?? MenuGroupId.Empty;
		this.SortOrder = sortOrder;

		if (IdComparer<MenuGroupId>.Instance.Equals(id, parentId))
		{
			throw new System.Exception("Group cannot be its own parent " + parentId.ItemId);
		}
	}

	public MenuGroupId Id { get; }
	public TString Text { get; }
	public object? Icon { get; }
	public MenuGroupId ParentId { get; }
	public int SortOrder { get; }

}
