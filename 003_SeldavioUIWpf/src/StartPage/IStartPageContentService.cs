using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Provides services for managing start page content.
    /// </summary>
    public interface IStartPageContentService
    {
        /// <summary>
        /// Both operations are asynchronous; completion is signalled through the deferred.
        /// </summary>
        IDeferred<ZenonEmpty> Refresh();
        IDeferred<ZenonEmpty> AddToStack(IStartPageStackableContent content);
    }
}
