/*
 * Supplies the exports that apply to the given editor content.
 */
using Seldavio.Document.Model.SeldavioDocument;
using System.Collections.Generic;

namespace Seldavio.UI.Wpf.Exports
{
    public interface IExportProvider
    {
        IReadOnlyList<IExport> GetAvailableExports(IEditorContent editorContent);
    }
}
