// Stand-in for MdXaml.MarkdownScrollViewer (MdXaml is served by no registry): the members SELDAVIO uses,
// the text turned into a FlowDocument by Markdig.Wpf.
using System.Windows.Controls;

namespace MdXaml
{
    public class MarkdownScrollViewer : FlowDocumentScrollViewer
    {
        private string markdown = string.Empty;

        public string Markdown
        {
            get => markdown;
            set
            {
                markdown = value ?? string.Empty;
                Document = Markdig.Wpf.Markdown.ToFlowDocument(markdown);
            }
        }

        public string HereMarkdown
        {
            get => Markdown;
            set => Markdown = value;
        }
    }
}
