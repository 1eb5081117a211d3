using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Imaging.ImageBar
{
    /// <summary>
    /// The arguments supplied when constructing the <see cref="ImageBar"/> 
    /// via the <c>ImageBar(IImageBarController)</c> constructor.
    /// </summary>
    public sealed record ImageBarController(
        bool AllowLazyPopulation,
        IObservableCollection<IImageView> Images,
        IImmutableDataManager ImmutableDataManager,
        IImageService ImageService,
        double? ImageMaxWidth = null,
        bool SingleImageMode = false,
        Orientation Orientation = Orientation.Horizontal,
        bool ShowDropZone = false) : IImageBarController;
}
