/*
 * Menu item whose action and visibility ignore the data context. GetAction always succeeds with
 * the action given at construction, and GetVisibility asks the optional callback on each call or
 * else returns the fixed visibility.
 */
using System;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class WpfMenuItemNoDataContext<TDataContext> : WpfMenuItemBase<TDataContext>
{
	public WpfMenuItemNoDataContext(TString text, MenuGroupId groupId, int sortOrder, WpfMenuVisibilityEnum visibility, IWpfMenuAction? action, TString description, Func<WpfMenuVisibilityEnum>? getVisibility = null) : base(text, groupId, sortOrder, description)
	{
		this.visibility = visibility;
		this.action = action;
		this.GetVisibilityFunc = getVisibility;
	}

	private Func<WpfMenuVisibilityEnum>? GetVisibilityFunc { get; }

	private WpfMenuVisibilityEnum visibility;
	private IWpfMenuAction? action;
	public override bool IsDataContextSensitive => false;
	public override ITryResult<IWpfMenuAction> GetAction(TDataContext dataContext)
	{
		return TryResult<IWpfMenuAction>.GetSuccess(this.action!);
	}

	public override WpfMenuVisibilityEnum GetVisibility(TDataContext dataContext)
	{
		// The callback, when given, takes precedence over the fixed visibility value.
		if (GetVisibilityFunc != null)
		{
			return GetVisibilityFunc() ;
		}
		else
		{
			return visibility;
		}
	}
}
