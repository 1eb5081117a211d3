/*
 * Converts between PNG byte arrays and WPF bitmaps. Decoding goes through BitmapSourceFromBytes.
 * Encoding in ToBytes first asks the injected quality service for the maximum size and the DPI. If
 * the image is larger, it shrinks it with its aspect ratio kept, then writes a single PNG frame
 * through ImageToPngBytes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Imaging
{
    [RefactorNote("Det finns bara denna implementation av denna, och den används\r\n" +
                  "                    med statisk referens på ett par ställen. Jag tycker vi borde slå ihop denna med\r\n" +
                  "                    IImageQualityService till en statisk klass som blir wrapper runt PngBitmapEncoder")]
    [AutoRegister]
    public sealed class ImageEncoderService : IImageEncoderService
    {
        /// <summary>
        /// Supplies the maximum image size and the DPI used when ToBytes shrinks an image.
        /// </summary>
        IImageQualityService rx;
        public ImageEncoderService(IImageQualityService imageQualityService)
        {
            rx = imageQualityService;
        }

        /// <summary>
        /// A new encoder is made for each call because an encoder's frames are filled in and saved
        /// once.
        /// </summary>
        static BitmapEncoder GetEncoder() => new PngBitmapEncoder();

        public BitmapSource FromBytes(byte[] bytes) =>
            BitmapSourceFromBytes(bytes);
        

        /// <summary>
        /// Null or empty input gives null, not an exception. OnLoad caching reads the whole stream
        /// during EndInit, so the MemoryStream can be disposed on return. Freeze makes the bitmap
        /// read-only and usable from other threads.
        /// </summary>
        public static BitmapSource BitmapSourceFromBytes(byte[] bytes)
        {
            if (CollectionUtil.IsNullOrEmpty(bytes))
                return null!;

            using (var ms = new MemoryStream(bytes))
            {
                var res = new BitmapImage();
                res.BeginInit();
                res.CacheOption = BitmapCacheOption.OnLoad;
                res.StreamSource = ms;
                res.EndInit();
                res.Freeze();
                return res;
            }
        }        

        /// <summary>
        /// Scales by the smaller of the two ratios so that both sides fit. For example, 2000x1000
        /// into 1024x600 gives ratios 0.512 and 0.6, so the result is 1024x512. Casting to int
        /// rounds down.
        /// </summary>
        private static Size ResizeProportionally(Size originalSize, Size targetSize)
        {
            if (originalSize.Width <= targetSize.Width &&
                originalSize.Height <= targetSize.Height)
            {
                return originalSize;
            }

            var prop1 = targetSize.Width / (double)originalSize.Width;
            var prop2 = targetSize.Height / (double)originalSize.Height;
            var prop = Math.Min(prop1, prop2);
            return new(
                (int)(originalSize.Width * prop),
                (int)(originalSize.Height * prop));
        }

        /// <summary>
        /// Null gives an empty array. Images within the limit are encoded unchanged, so this method
        /// only ever shrinks an image.
        /// </summary>
        public byte[] ToBytes(BitmapSource source)
        {
            if (source is null)
                return new byte[0];

            var maxsize = rx.GetImageMaxSize();

            if (source.Width > maxsize.Width ||
                source.Height > maxsize.Height)
            {
                var resizedSize = ResizeProportionally(source.GetSize(), maxsize);
                source = source.ResizeImage(resizedSize, rx.GetDPI());
            }

            return ImageToPngBytes(source);
        }

        /// <summary>
        /// Encodes the source at its current size, with no limit applied.
        /// </summary>
        public static byte[] ImageToPngBytes(BitmapSource source)
        {
            var encoder = GetEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);
                return ms.ToArray();
            }
        }
    }
}
