using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.ApplicationLinking;

namespace Seldavio.UI.Wpf.Bindings;

/// <summary>
/// Hanterar länkar som pekar ut innehåll i gränssnittet med hjälp av ett DataId.
/// </summary>
[AutoRegister]
public sealed class WpfDataIdToUIApplicationLinkHandler : IWpfApplicationLinkHandler
{
    private readonly IC<IWpfDataToContentLookupService> contentLookupService;

    /// <summary>
    /// Skapar en instans.
    /// </summary>
    /// <param name="contentLookupService">
    /// För att kolla upp innehåll som passar det som ska göras med
    /// länken.
    /// </param>
    public WpfDataIdToUIApplicationLinkHandler(IC<IWpfDataToContentLookupService> contentLookupService) =>
        this.contentLookupService = contentLookupService;

    /// <inheritdoc />
    string IProvider.ProviderId => DataIdToUIApplicationLinkHelper.ID;

    /// <inheritdoc />
    IDeferred<ZenonEmpty> IWpfApplicationLinkHandler.HandleLink(ApplicationLink applicationLink)
    {
        var helperModel = DataIdToUIApplicationLinkHelper.Resolve(applicationLink);

        // Actions other than Highlight and SetFocus do nothing. The same deferred is returned in
        // every case, whether or not any content was found.
        switch (helperModel.Action)
        {
            case DataIdToUIApplicationLinkHelper.ContentAction.Highlight:
                contentLookupService.Instance.Highlight(helperModel.Handle, helperModel.DataId,
                    helperModel.ContentHighlightInformation);
                break;
            case DataIdToUIApplicationLinkHelper.ContentAction.SetFocus:
                contentLookupService.Instance.SetFocus(helperModel.Handle, helperModel.DataId);
                break;
        }

        return new Deferred<ZenonEmpty>(ZenonEmpty.Empty);
    }
}
