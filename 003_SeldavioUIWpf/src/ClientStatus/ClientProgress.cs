/*
 * A progress entry that holds a text, a document handle and a percentage that callers set and
 * IClientProgress reads back. Disposing it only sets a flag, either at once or by handing
 * DisposeNow to Async.DoWithDelay.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;
using System.Threading;

namespace Seldavio.UI.Wpf.ClientStatus
{
    public sealed record ClientProgress(TString Text, DocumentHandle Handle) : IClientProgress
    {
        public void DisposeNow()
        {
            IsDisposed = true;
        }

        public void DisposeWithDelay(int millisecondsTimeout = 600)
        {
            Async.DoWithDelay(millisecondsTimeout, DisposeNow, ThreadPriority.Normal);
        }

        /// <summary>
        /// Only DisposeNow sets this, and nothing clears it again.
        /// </summary>
        public bool IsDisposed { get; private set; }

        public double PercentProgress { get; set; }

        double IClientProgress.GetPercentProgress()
        {
            return PercentProgress;
        }
    }
}
