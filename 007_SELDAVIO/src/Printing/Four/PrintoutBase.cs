/*
 * Turns print settings into a PDF and opens it in a viewer, showing a progress indicator while the
 * work runs. The generic base asks the subclass for settings through a deferred, then builds the
 * template data from them and passes it to the PDF factory. On success the result goes to the
 * viewer manager, and on failure its message is shown. The deferred returned by Print completes
 * only after the viewer or the message finishes, so callers can wait on it. The non-generic base
 * holds just the title and sort order.
 */
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
namespace Seldavio.Printing.Four;

public abstract class PrintoutBase<TData, TSettings>
(
    TString title,
    int sortOrder,
    IPdfFactory pdfFactory,
    IMessageViewer messageViewer,
    IWpfBinaryPrintDocumentViewerManager pdfViewerManager,
    IDispatcher dispatcher,
    IClientStatusService clientStatusService,
    SeldavioDocument.DocumentHandle documentHandle
) : PrintoutBase(title, sortOrder)
    where TData : IPrintTemplateData
{
    protected abstract OperationResult<TData> GetDocumentData(TSettings settings);

    protected abstract IDeferred<ITryResult<TSettings>> GetSettings();

    /// <summary>
    /// This runs the same data-then-PDF steps as Print, but synchronously and without showing
    /// progress or a viewer. If the data step fails, As re-types that failed result, so the factory
    /// is never called.
    /// </summary>
    internal OperationResult<BinaryPrintDocument> GeneratePrintDocument(TSettings settings)
    {
        var documentDataResult = GetDocumentData(settings);
        return
            documentDataResult
                ? pdfFactory.CreatePdf(documentDataResult.Value)
                : documentDataResult.As<BinaryPrintDocument>();
    }

    /// <summary>
    /// The returned deferred is created up front and completed later from callbacks, so Print
    /// itself returns at once.
    /// </summary>
    public override IDeferred<ZenonEmpty> Print()
    {
        var finalDeferred = new Deferred<ZenonEmpty>();
        GetSettings().AddCallback
        (
            settingsResult =>
            {
                // If settings fail, the deferred is completed with no print, progress or message.
                if (!settingsResult.Success)
                {
                    finalDeferred.Complete(ZenonEmpty.Empty);
                    return;
                }

                // The progress starts at 5 percent and is tied to the document handle, so the
                // client status can show it for that document.
                var progress = new ClientProgress
                (
                    TString
                        .Join
                        (
                            string.Empty,
                            new[]
                            {
                                "Skapar utskrift¤".ToTranslatable(),
                                "...".DontTranslate()
                            }
                        ),
                    documentHandle
                )
                {
                    PercentProgress = 5d
                };
                clientStatusService.SetProgress(progress);

                // Every 200 to 699 ms this adds 1 to 8 percent until the value passes 80 or the
                // progress is disposed. For example, 5 plus a step of 8 gives 13, and a step from
                // 79 can end at 87. At exactly 80 it neither adds nor stops, and waits for
                // disposal.
                Async.FireAndForget
                (
                    () =>
                    {
                        var r = new Random();
                        // Fake progress
                        while (!progress.IsDisposed)
                        {
                            Thread.Sleep(r.Next(200, 700));
                            if (progress.IsDisposed || progress.PercentProgress > 80d)
                            {
                                break;
                            }

                            if (progress.PercentProgress < 80d)
                            {
                                progress.PercentProgress += 1d + (r.NextDouble() * 7d);
                            }
                        }
                    },
                    ThreadPriority.Normal
                );

                // Perform background work in a conventional asynchronous method.
                Async.Do
                (
                    () =>
                    {
                        var documentDataResult = GetDocumentData(settingsResult.Value);
                        return
                            documentDataResult
                                ? pdfFactory.CreatePdf(documentDataResult.Value)
                                : documentDataResult.As<BinaryPrintDocument>();
                    },
                    res =>
                    {
                        // Completion is sent through the dispatcher because both branches open WPF
                        // windows.
                        dispatcher.Invoke
                        (
                            () =>
                            {
                                if (res)
                                {
                                    // Done!
                                    progress.PercentProgress = 99d;
                                    // Disposal after the delay also ends the progress loop above,
                                    // since that loop checks IsDisposed.
                                    progress.DisposeWithDelay(600);

                                    // The deferred follows the viewer's deferred, which completes
                                    // when the viewer window closes.
                                    finalDeferred.Follow(pdfViewerManager.ViewDocument(res.Value, title));
                                }
                                else
                                {
                                    // On failure the progress is dropped at once, and the caller
                                    // waits until the message is done.
                                    progress.DisposeNow();
                                    finalDeferred.Follow(messageViewer.ShowMessage(res.Message));
                                }
                            }
                        );
                    },
                    null,
                    ThreadPriority.Normal
                );
            }
        );
        return finalDeferred;
    }
}

/// <summary>
/// Keeps the constructor's title and sort order for IPrintout, and leaves Print abstract.
/// </summary>
public abstract class PrintoutBase
(
    TString title,
    int sortOrder
)
    : IPrintout
{
    public abstract IDeferred<ZenonEmpty> Print();

    public TString Title => title;
    public int SortOrder => sortOrder;
}
