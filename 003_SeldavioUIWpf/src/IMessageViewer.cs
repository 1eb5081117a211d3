using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Shows a message to the user; completes when the user has closed it.
    /// </summary>
    public interface IMessageViewer
    {
        /// <summary>
        /// The deferred result carries no value, only completion.
        /// </summary>
        IDeferred<ZenonEmpty> ShowMessage(TString message);
    }
}
