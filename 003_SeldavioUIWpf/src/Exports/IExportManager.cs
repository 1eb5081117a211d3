/*
 * A singleton that lists the exports available for the given editor content. The list can be
 * empty.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.IOC;
using System.Collections.Generic;

namespace Seldavio.UI.Wpf.Exports
{
    [SingletonService]
    public interface IExportManager
    {
        IReadOnlyList<IExport> GetAvailableExports(IEditorContent editorContent);
    }
}
