/*
 * Loads embedded image resources by ImageEnum, caching the raw bytes per resource name. The images
 * are exposed either as a decoded BitmapSource or wrapped as an IIcon. Decoded bitmaps are not
 * cached, so each GetBitmap call, and each IIcon.GetBitmap call, decodes the bytes again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Seldavio.Toolbox;
using Seldavio.Toolbox.Binary;
using Seldavio.UI.Wpf.Imaging;

using BitmapSource = System.Windows.Media.Imaging.BitmapSource;
using Color = System.Windows.Media.Color;

namespace Seldavio.UI.Wpf.Resources
{
    public static class ImageResources
    {
        #region Static

        /// <summary>
        /// Only SeldavioLogo has an entry, so any other value besides None throws
        /// KeyNotFoundException in GetImageData.
        /// </summary>
        private static readonly IReadOnlyDictionary<ImageEnum, string> imageResources = new Dictionary<ImageEnum, string>
        {
            { ImageEnum.SeldavioLogo,  "Images.Seldavio_Symbol_1.png" },
        };
    
        private static readonly ConcurrentDictionary<string, byte[]> loadedData = new();

    

        #endregion // Static

    
        #region  Methods

        private static byte[] GetImageData(ImageEnum image)
        {
            if (image == ImageEnum.None)
            {
                return Array.Empty<byte>();
            }

            var resourceName = imageResources[image];
            // Looks up the manifest name as namespace + "." + resource name, for example
            // "Seldavio.UI.Wpf.Resources.Images.Seldavio_Symbol_1.png". A missing resource caches
            // an empty array.
            return loadedData.GetOrAdd(resourceName, (n) =>
            {
                Type t = typeof(ImageResources);
                var resourceStream = t.Assembly.GetManifestResourceStream(t.Namespace + "." + resourceName);
                if (resourceStream != null)
                {
                    var data = BinaryUtil.ReadAllBytes(resourceStream);
                    resourceStream.Close();
                    resourceStream.Dispose();
            
                    return data;
                }

                return Array.Empty<byte>();
            });

        }

        #endregion // Methods

        #region Resource

        public static BitmapSource GetBitmap(ImageEnum image)
        {
            return ImageEncoderService.BitmapSourceFromBytes(GetImageData(image));
        }

        public static IIcon GetImageAsIcon(ImageEnum image)
        {
            // A new wrapper is made on every call; it holds only the enum value, and the bytes
            // stay shared through loadedData.
            return new ImageContainer(image); 
        }
        
        private sealed class ImageContainer : IIcon
        {
            private ImageEnum image;
            
            public ImageContainer(ImageEnum imageEnum)
            {
                image = imageEnum;
            }

            /// <summary>
            /// Both size and color are ignored, so the image comes back at its natural size and
            /// colors, unlike icons from IconResources.
            /// </summary>
            BitmapSource IIcon.GetBitmap(int size, Color? color)
            {
                return ImageEncoderService.BitmapSourceFromBytes(GetImageData(image));
            }
        }

        #endregion
    }
}
