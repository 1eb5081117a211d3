/*
 * Adapts a delegate that returns a deferred result to IWpfMenuAction; Execute calls the delegate
 * on each invocation.
 */
using System;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class WpfMenuAction : IWpfMenuAction
{
	private readonly Func<IDeferred<ZenonEmpty>> func;
	public WpfMenuAction(Func<IDeferred<ZenonEmpty>> func)
	{
		this.func = func;
	}

	IDeferred<ZenonEmpty> IWpfMenuAction.Execute() => func();
}
