/*
 * One export option with a sort order and a title. Export runs it as a deferred operation that
 * carries no result value.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.Exports
{
    public interface IExport
    {
        int SortOrder { get; }
        TString Title { get; }
        IDeferred<ZenonEmpty> Export();
    }
}
