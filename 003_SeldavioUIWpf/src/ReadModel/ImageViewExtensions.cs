/*
 * Turns stored image references into WPF bitmaps or raw bytes, reading data through
 * IImmutableDataManager and applying each view's rotation. GetImageOrNull passes its loading to
 * GetImages with a single id.
 */
using System.Collections.Generic;
using System.Linq;
using Seldavio.Data.Contract;
using System.Windows.Media.Imaging;
using Seldavio.UI.Wpf.Controls;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf.ReadModel
{
    public static class ImageViewExtensions
    {
        /// <summary>
        /// A view counts as empty when it is null or its DataId.IsNullOrEmpty() is true. The other
        /// per-view helpers check this first.
        /// </summary>
        public static bool IsNullOrEmpty(this IImageView imageView) =>
            imageView == null || imageView.DataId.IsNullOrEmpty();

        /// <summary>
        /// Returns null for an empty view, a null manager or a failed read. Otherwise it returns
        /// the first loaded bitmap rotated by the view's Rotation.
        /// </summary>
        public static BitmapSource GetImageOrNull(this IImageView imageView, IImmutableDataManager immutableDataManager) 
        {
            if (!imageView.IsNullOrEmpty() &&
                immutableDataManager != null)
            {
                var image = GetImages(
                    imageView.DataId.ToSingleElementArray(), 
                    immutableDataManager).FirstOrDefault();

                if (image != null)
                {
                    return image.Rotate(imageView.Rotation);
                }
            }

            return null;
        }

        /// <summary>
        /// With Rotation None, the stored bytes come back unchanged. Any other rotation decodes,
        /// rotates and re-encodes them as PNG, so the format can differ from what was stored.
        /// </summary>
        public static byte [] GetImageDataOrNull(this IImageView imageView, IImmutableDataManager immutableDataManager)
        {
            if (!imageView.IsNullOrEmpty() &&
                immutableDataManager != null)
            {
                var result = immutableDataManager.TryGetReader(imageView.DataId);

                if (result.Success)
                {
                    var data = result.Value.ToByteArray();

                    if(imageView.Rotation != ImageRotationEnum.None) 
                    {
                        data = ImageEncoderService.ImageToPngBytes(ImageEncoderService.BitmapSourceFromBytes(data).Rotate(imageView.Rotation));
                    }

                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// LogoImages are checked in order before the single LogoImage, which is appended last. The
        /// first non-empty view wins; if none qualifies, the result is null.
        /// </summary>
        public static IImageView GetLogo(this ISeldavioDocument document)
        {
            var images = document.LogoImages.EnsureList().Append(document.LogoImage);

            foreach(var imageView in images)
            {
                if(!imageView.IsNullOrEmpty())
                {
                    return imageView;
                }
            }

            return null;
        }

        /// <summary>
        /// Ids whose read fails are skipped, so the list can be shorter than the input and
        /// positions need not match. Null or empty input gives an empty list without resolving the
        /// encoder service.
        /// </summary>
        public static IReadOnlyList<BitmapSource> GetImages(this IEnumerable<ImmutableDataId> ids, IImmutableDataManager immutableDataManager) 
        {
            var result = new List<BitmapSource>();

            if(!ids.IsNullOrEmpty()) 
            {
                var ims = SeldavioServices.Get<IImageEncoderService>();
                foreach(var id in ids) 
                {
                    var r = immutableDataManager.TryGetReader(id);
                    if(r.Success)
                    {
                        result.Add(ims.FromBytes(r.Value.ToByteArray()));
                    }
                }
            }

            return result;
        }
    }
}
