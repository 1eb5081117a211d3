/*
 * A status entry that holds a text and a document handle but no progress value. Disposing it only
 * raises IsDisposed, either at once or through Async.DoWithDelay, which waits 600 milliseconds by
 * default.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using System.Threading;

namespace Seldavio.UI.Wpf.ClientStatus
{
    public sealed record ClientStatus(
        TString Text,
        DocumentHandle Handle) : IClientStatus
    {
        public void DisposeNow()
        {
            IsDisposed = true;
        }

        public void DisposeWithDelay(int millisecondsTimeout = 600)
        {
            Async.DoWithDelay(millisecondsTimeout, DisposeNow, ThreadPriority.Normal);
        }

        public bool IsDisposed { get; private set; }
    }
}
