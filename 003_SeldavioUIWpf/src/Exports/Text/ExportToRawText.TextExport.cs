/*
 * Builds ExportToRawText's nested TextExport by storing the editor content and the dispatcher it
 * is given in the two fields that the class reads.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Threads;

namespace Seldavio.UI.Wpf.Exports.Text
{
    // The constructor of ExportToRawText.TextExport.
    public sealed partial class ExportToRawText
    {
        private sealed partial class TextExport
        {
            public TextExport(IEditorContent editorContent, IDispatcher dispatcher)
            {
                this.editorContent = editorContent;
                this.dispatcher = dispatcher;
            }
        }
    }
}
