/*
 * Handles links whose provider id is the risk item header id by decoding the link through
 * RiskItemHeaderLinkHelper and asking the content lookup service to focus that header in the given
 * document.
 */
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ApplicationLinking;
using Seldavio.UI.Wpf.Bindings;

namespace Seldavio.UI.Wpf.ReadModel;

[AutoRegister]
public sealed class WpfRiskItemHeaderLinkHandler : IWpfApplicationLinkHandler
{
	private readonly IC<IWpfDataToContentLookupService> contentLookupService;

	public WpfRiskItemHeaderLinkHandler(IC<IWpfDataToContentLookupService> contentLookupService)
	{
		this.contentLookupService = contentLookupService;
	}

	string IProvider.ProviderId => RiskItemHeaderLinkHelper.ID;

	/// <summary>
	/// Returns an already-completed deferred, since the focus call is made synchronously before
	/// returning.
	/// </summary>
	IDeferred<ZenonEmpty> IWpfApplicationLinkHandler.HandleLink(ApplicationLink applicationLink)
	{
		RiskItemHeaderLinkHelper.Model model = RiskItemHeaderLinkHelper.Resolve(applicationLink);
		contentLookupService.Instance.SetFocus(model.Handle, model.HeaderId);
		return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
	}
}
