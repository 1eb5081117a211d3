using System.Collections.Generic;
using System.Linq;
using Seldavio.Services.ApplicationLinking;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.ApplicationLinking
{
    /// <summary>
    /// Opens the target of an <see cref="ApplicationLink"/> whose Id is its ProviderId.
    /// </summary>
    public interface IWpfApplicationLinkHandler : IProvider
    {
        IDeferred<ZenonEmpty> HandleLink(ApplicationLink applicationLink);
    }

    [SingletonService]
    public interface IWpfApplicationLinkManager
    {
        IDeferred<ZenonEmpty> HandleLink(ApplicationLink applicationLink);
    }

    /// <summary>
    /// Lämnar länken till den hanterare som känner dess typ; finns ingen visas länkens NotFoundText.
    /// </summary>
    [AutoRegister]
    public sealed class WpfApplicationLinkManager : IWpfApplicationLinkManager
    {
        private readonly IReadOnlyList<IWpfApplicationLinkHandler> handlers;
        private readonly IC<IMessageViewer> messageViewer;

        public WpfApplicationLinkManager(IReadOnlyList<IWpfApplicationLinkHandler> handlers, IC<IMessageViewer> messageViewer)
        {
            this.handlers = handlers;
            this.messageViewer = messageViewer;
        }

        IDeferred<ZenonEmpty> IWpfApplicationLinkManager.HandleLink(ApplicationLink applicationLink)
        {
            var handler = handlers.FirstOrDefault(x => x.ProviderId == applicationLink.Id);
            return handler != null ? handler.HandleLink(applicationLink) : messageViewer.Instance.ShowMessage(applicationLink.NotFoundText);
        }
    }
}
