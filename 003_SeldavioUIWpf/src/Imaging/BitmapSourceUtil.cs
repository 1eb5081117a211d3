/*
 * Extension helpers for WPF bitmaps: matching a file name against the known image extensions,
 * resizing by rendering into a bitmap of a given pixel size, and turning images in quarter turns.
 * A tiled chess board background shows where an image is transparent. Resized and rotated bitmaps
 * are frozen, so other threads can use them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio.UI.Wpf.Imaging
{
    /// <summary>
    /// Storlek och skalning av bilder, och vilka bildfiler som kan läsas.
    /// </summary>
    public static class BitmapSourceUtil
    {
        public static readonly IReadOnlyList<string> KnownImageExtensions = new[] { ".png", ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff" };

        public static bool IsKnownImageFormat(this string filename)
        {
            // A null file name is treated as empty, and its empty extension matches nothing in the
            // list. The compare ignores case, so "photo.PNG" counts as known.
            return KnownImageExtensions.Contains(Path.GetExtension(filename ?? string.Empty), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gives the size in pixels, so the source's DPI plays no part.
        /// </summary>
        public static Size GetSize(this BitmapSource source) => new(source.PixelWidth, source.PixelHeight);

        public static BitmapSource ResizeImage(this BitmapSource source, Size size, double dpi)
        {
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                RenderOptions.SetBitmapScalingMode(visual, BitmapScalingMode.HighQuality);
                // Drawing is in device-independent units of 1/96 inch, so the pixel size is scaled
                // by 96/dpi: 200 pixels at 192 dpi are drawn as 100 units, which the 192-dpi
                // target below turns back into 200 pixels.
                context.DrawImage(source, new Rect(0, 0, size.Width * 96 / dpi, size.Height * 96 / dpi));
            }

            // The int cast truncates a fractional size, so a width of 99.7 gives 99 pixels.
            var target = new RenderTargetBitmap((int)size.Width, (int)size.Height, dpi, dpi, PixelFormats.Pbgra32);
            target.Render(visual);
            target.Freeze();
            return target;
        }
    }

    /// <summary>
    /// Vridning av bilder: Left90 är ett kvarts varv moturs.
    /// </summary>
    public static class ImageRotationExtensions
    {
        public static BitmapSource Rotate(this BitmapSource source, ImageRotationEnum rotation)
        {
            if (rotation == ImageRotationEnum.None)
            {
                return source;
            }

            // The enum values are taken as degrees. RotateTransform turns clockwise for a positive
            // angle, so 360 minus the value turns counterclockwise: a value of 90 rotates by 270
            // degrees clockwise, a quarter turn counterclockwise.
            var rotated = new TransformedBitmap(source, new RotateTransform(360 - (int)rotation));
            rotated.Freeze();
            return rotated;
        }

        /// <summary>
        /// Adds 90 degrees and wraps at 360, so 270 becomes 0.
        /// </summary>
        public static ImageRotationEnum NextCounterClockwise(this ImageRotationEnum rotation) => (ImageRotationEnum)(((int)rotation + 90) % 360);

        /// <summary>
        /// Adding 270 modulo 360 subtracts 90 without going negative, so 0 becomes 270.
        /// </summary>
        public static ImageRotationEnum NextClockwise(this ImageRotationEnum rotation) => (ImageRotationEnum)(((int)rotation + 270) % 360);
    }

    /// <summary>
    /// A chess board pattern behind transparent images.
    /// </summary>
    public sealed class ChessBoardBackground : Border
    {
        public ChessBoardBackground()
        {
            var squares = new GeometryGroup();
            // Two 8x8 squares on one diagonal of a 16x16 tile. The tile repeats in absolute units,
            // so the squares keep their size however large the border is.
            squares.Children.Add(new RectangleGeometry(new Rect(0, 0, 8, 8)));
            squares.Children.Add(new RectangleGeometry(new Rect(8, 8, 8, 8)));
            Background = new DrawingBrush(new GeometryDrawing(Brushes.LightGray, null, squares))
            {
                TileMode = TileMode.Tile,
                Viewport = new Rect(0, 0, 16, 16),
                ViewportUnits = BrushMappingMode.Absolute
            };
        }
    }
}
