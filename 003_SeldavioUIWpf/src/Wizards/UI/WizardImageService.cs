/*
 * Removes images from an in-memory collection for the wizard, with no file storage involved.
 */
#nullable enable

using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Wizards.UI;

public class WizardInMemoryImageService : Seldavio.Document.Model.FileFormat.IImageService
{
    public OperationResult<ZenonEmpty> RemoveImage(IImageView image, Seldavio.Toolbox.IObservableCollection<IImageView> images)
    {
        ((System.Collections.Generic.ICollection<IImageView>)images).Remove(image);
        // Reports success whether or not the image was in the collection, because the result of
        // Remove is ignored.
        return ZenonEmpty.Empty.AsSuccess();
    }
}
