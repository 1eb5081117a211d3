/*
 * Collects the exports that every registered provider offers for an editor content and returns
 * them as one list ordered by SortOrder.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Document.Model;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;

namespace Seldavio.UI.Wpf.Exports;

[AutoRegister]
public sealed class ExportManager : IExportManager
{
    private readonly IReadOnlyList<IExportProvider> providers;

    public ExportManager(IReadOnlyList<IExportProvider> providers)
    {
        this.providers = providers;
    }

    IReadOnlyList<IExport> IExportManager.GetAvailableExports(SeldavioDocument.IEditorContent editorContent)
    {
        // OrderBy is stable, so exports with equal SortOrder keep provider order first and then
        // each provider's own order.
        return this.providers.SelectMany(x => x.GetAvailableExports(editorContent)).OrderBy(x => x.SortOrder).EnsureList();
    }
}
