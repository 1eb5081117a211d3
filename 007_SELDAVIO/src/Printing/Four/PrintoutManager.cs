/*
 * Merges the printouts of all registered providers into one list, in provider order, for a given
 * editor content. It hands the actual printing of a chosen set of printouts to the print service
 * unchanged.
 */
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;
namespace Seldavio.Printing.Four;

[AutoRegister]
public sealed class PrintoutManager
(
    IReadOnlyList<IPrintoutProvider> providers,
    IPrintService printService
)
    : IPrintoutManager
{
    IReadOnlyList<IPrintout> IPrintoutManager.GetAvailablePrintouts(SeldavioDocument.IEditorContent editorContent)
    {
        return providers.SelectMany(x=> x.GetAvailablePrintouts(editorContent)).EnsureList();
    }

    IDeferred<ZenonEmpty> IPrintoutManager.Print
    (
        SeldavioDocument.IEditorContent editorContent,
        IReadOnlyList<IPrintout> printoutsToPrint
    )
    {
        return printService.Print(editorContent, printoutsToPrint);
    }
}
