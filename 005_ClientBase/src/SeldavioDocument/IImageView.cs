using Seldavio.Data.Contract;
using Seldavio.Toolbox.Serialization;

namespace Seldavio.Document.Model.SeldavioDocument
{
	/// <summary>
	/// Image in the document
	/// </summary>
	[BinarySerializerImplementation(typeof(ImageView))]
	public interface IImageView
	{
		/// <summary>
		/// Image data
		/// </summary>
		[Services.Meta.Attributes.PropertyName("Bilddata")]
		ImmutableDataId DataId { get; set; }

		/// <summary>
		/// Image rotation
		/// </summary>
		[Services.Meta.Attributes.PropertyName("Bildrotation")]
		ImageRotationEnum Rotation { get; set; }
	}
}
