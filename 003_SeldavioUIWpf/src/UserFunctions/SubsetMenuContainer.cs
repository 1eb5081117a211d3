/*
 * Wraps a menu container and exposes only a chosen subset of its items, together with just the
 * groups those items refer to.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class SubsetMenuContainer<TDataContext> : IWpfMenuContainer<TDataContext>
{
	private readonly IWpfMenuContainer<TDataContext> source;
	private readonly IReadOnlyList<IWpfMenuItem<TDataContext>> items;
	private readonly Dictionary<MenuGroupId, ITryResult<WpfMenuGroup>> groups = new(IdComparer<MenuGroupId>.Instance);
	public SubsetMenuContainer(IWpfMenuContainer<TDataContext> source, IReadOnlyList<IWpfMenuItem<TDataContext>> subset)
	{
		this.source = source;
		this.items = subset;
		// Groups are looked up in the source once, here; later changes in the source are not seen,
		// and a failed lookup is cached as a failure too.
		foreach (var item in subset)
		{
			if (!item.GroupId.IsNullOrEmpty() && !groups.ContainsKey(item.GroupId))
			{
				groups[item.GroupId] = source.GetGroup(item.GroupId);
			}
		}

	}

	IReadOnlyList<IWpfMenuItem<TDataContext>> IWpfMenuContainer<TDataContext>.Items => items;
	IReadOnlyList<WpfMenuGroup> IWpfMenuContainer<TDataContext>.AllReferredGroups => groups.Values.Where(x => x.Success).Select(x => x.Value).ToList();

	ITryResult<WpfMenuGroup> IWpfMenuContainer<TDataContext>.GetGroup(MenuGroupId groupId)
	{
		if (this.groups.TryGetValue(groupId, out var result))
		{
			return result;
		}
		else
		{
			// A group that no item of the subset uses fails, even if the source knows it.
			return TryResult<WpfMenuGroup>.Fail;
		}
	}
}
