/*
 * Sends a binary print document to the registered viewer provider whose handled type matches the
 * document's type. If no provider handles that type, a message naming the type is shown instead.
 */
namespace Seldavio.Printing.Four;

[AutoRegister]
public sealed class WpfBinaryPrintDocumentViewer
(
    IC<IMessageViewer> messageViewer,
    IReadOnlyList<IWpfBinaryPrintDocumentViewerProvider> providers

) : IWpfBinaryPrintDocumentViewerManager
{
    /// <summary>
    /// This lookup is built on the first ViewDocument call, not in the constructor. ToDictionary
    /// throws if two providers claim the same HandledType.
    /// </summary>
    private readonly Lazy<IReadOnlyDictionary<BinaryPrintDocumentType, IWpfBinaryPrintDocumentViewerProvider
        >> providerByType = new(() =>
            providers.ToDictionary(x => x.HandledType, x => x));

    IDeferred<ZenonEmpty> IWpfBinaryPrintDocumentViewerManager.ViewDocument
    (
        BinaryPrintDocument document,
        TString dialogTitle
    )
    {
        if (providerByType.Value.TryGetValue(document.Type, out var provider))
        {
            return provider.ViewDocument(document, dialogTitle);
        }

        return
            messageViewer.Instance.ShowMessage
            (
                $"Kan inte visa dokument av typen {document.Type}".DontTranslate()
            );
    }
}
