/*
 * Base for context-menu items whose action runs with the data context given to GetAction; such
 * items are always data-context sensitive.
 */
using System;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.UserFunctions;

public abstract class WpfContextMenuItemBase<TDataContext> : WpfMenuItemBase<TDataContext>
{
	private Action<TDataContext> action;

	protected WpfContextMenuItemBase(TString text, MenuGroupId groupId, int sortOrder, TString description, Action<TDataContext> action) : base(text, groupId, sortOrder, description)
	{
		this.action = action;
	}

	public override bool IsDataContextSensitive => true;
	public override ITryResult<IWpfMenuAction> GetAction(TDataContext dataContext)
	{
		return TryResult<IWpfMenuAction>.GetSuccess(new WpfMenuAction(() =>
		{
			// The Deferred is completed synchronously after the action runs, so the caller gets an
			// already finished result; a null action just completes.
			var result = new Deferred<ZenonEmpty>();
			action?.Invoke(dataContext);
			result.Complete(ZenonEmpty.Empty);
			return result;
		}));
	}
}
