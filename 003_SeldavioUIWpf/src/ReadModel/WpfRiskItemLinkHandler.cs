/*
 * Handles links whose provider id is the risk item id by decoding the link through
 * RiskItemLinkHelper and asking the content lookup service to focus that risk item in the given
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
public sealed class WpfRiskItemLinkHandler : IWpfApplicationLinkHandler
{
	private readonly IC<IWpfDataToContentLookupService> _contentLookupService;

	public WpfRiskItemLinkHandler(IC<IWpfDataToContentLookupService> contentLookupService)
	{
		_contentLookupService = contentLookupService;
	}

	string IProvider.ProviderId => RiskItemLinkHelper.ID;

	/// <summary>
	/// The focus request is made before returning, so the deferred is created already complete.
	/// </summary>
	IDeferred<ZenonEmpty> IWpfApplicationLinkHandler.HandleLink(ApplicationLink applicationLink)
	{
		RiskItemLinkHelper.Model model = RiskItemLinkHelper.Resolve(applicationLink);
		_contentLookupService.Instance.SetFocus(model.Handle, model.RiskItemId);
		return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
	}
}
