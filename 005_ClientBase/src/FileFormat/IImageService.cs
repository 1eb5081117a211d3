using Seldavio.Toolbox;

namespace Seldavio.Document.Model.FileFormat;

using SeldavioDocument;

/// <summary>
/// Service to handle image related tasks
/// </summary>
public interface IImageService
{
	/// <summary>
	/// Remove image from an image collection
	/// </summary>
	/// <param name="image">the image</param>
	/// <param name="images">the collection the image should be removed from</param>
	/// <returns>success handle</returns>
	OperationResult<ZenonEmpty> RemoveImage(IImageView image, IObservableCollection<IImageView> images);
}
