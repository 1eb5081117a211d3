/*
 * Constructor of the nested logo collection: the base starts with the document's logo as its only
 * image, or with an empty list when LogoImage.IsNullOrEmpty() is true, and the document is kept.
 */
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ReadModel;

namespace Seldavio;

public partial class MainDataControl
{
    private sealed partial class LogoImageCollection
    {
        public LogoImageCollection(IDispatcher dispatcher, ISeldavioDocument seldavioDocument)
            : base(dispatcher, null, seldavioDocument.LogoImage.IsNullOrEmpty() ? EmptyList<IImageView>.Value : new[] { seldavioDocument.LogoImage })
        {
            this.seldavioDocument = seldavioDocument;
        }
    }
}
