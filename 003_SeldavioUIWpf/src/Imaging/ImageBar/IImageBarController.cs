/*
 * Configures an image bar: its observable image collection, its data and image services, and its
 * layout options.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Document.Model.FileFormat;
using Seldavio.Toolbox;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.Imaging.ImageBar
{
    public interface IImageBarController
    {
        bool AllowLazyPopulation { get; }
        IObservableCollection<IImageView> Images { get; }
        IImmutableDataManager ImmutableDataManager { get; }
        IImageService ImageService { get; }
        /// <summary>
        /// A null max width sets no limit from the controller.
        /// </summary>
        double? ImageMaxWidth { get; }
        bool SingleImageMode { get; }
        /// <summary>
        /// The layout options are orientation, single-image mode and whether a drop zone is shown.
        /// </summary>
        Orientation Orientation { get; }
        bool ShowDropZone { get; }
    }
}
