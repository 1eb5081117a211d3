/*
 * Merges the groups of every registered IMenuGroupProvider into one dictionary keyed by group id,
 * built lazily on first use and reused afterwards. ResolvePathToTop follows ParentId links upward
 * to collect a group and all its ancestors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.UserFunctions;

/// <summary>
/// Kombinerar alla MenuGroupProvider till en enda mängd med MenuGroups.
/// </summary>
[AutoRegister]
public sealed class MenuGroupManager : IMenuGroupManager
{
	private readonly Lazy<IReadOnlyDictionary<MenuGroupId, WpfMenuGroup>> allGroups;
	public MenuGroupManager(IReadOnlyList<IMenuGroupProvider> groupProviders)
	{
		this.allGroups = new Lazy<IReadOnlyDictionary<MenuGroupId, WpfMenuGroup>>(() =>
		{
			// ToDictionary throws if two providers supply the same group id.
			return groupProviders.SelectMany(x => x.GetMenuGroups()).ToDictionary(x => x.Id, x => x, IdComparer<MenuGroupId>.Instance);
		});
	}

	ITryResult<WpfMenuGroup> IMenuGroupManager.GetMenuGroup(MenuGroupId groupId) => allGroups.Value.TryGetResult(groupId);
	IReadOnlyDictionary<MenuGroupId, WpfMenuGroup> IMenuGroupManager.ResolvePathToTop(MenuGroupId groupId)
	{
		var target = new Dictionary<MenuGroupId, WpfMenuGroup>(IdComparer<MenuGroupId>.Instance);
		this.ResolveRecursive(groupId, allGroups.Value, target, 0);
		return target;
	}

	private void ResolveRecursive(MenuGroupId groupId, IReadOnlyDictionary<MenuGroupId, WpfMenuGroup> all, Dictionary<MenuGroupId, WpfMenuGroup> target, int stack)
	{
		// Stops at an empty parent, at an unknown id, or after 100 levels, so a parent cycle
		// cannot recurse forever; e.g. Import resolves to {Import, File} and then stops at File's
		// empty parent.
		if (stack < 100 && !groupId.IsNullOrEmpty() && all.TryGetValue(groupId, out var group))
		{
			target[groupId] = group;
			ResolveRecursive(group.ParentId, all, target, stack + 1);
		}
	}
}
