/*
 * Shows a bitmap enlarged in a single shared, scaled window that closes itself as soon as it loses
 * activation. The static Show creates the window on first use and applies the scale transform from
 * the scale transform service. It then sizes the window to the image's aspect ratio within 800 by
 * 700 and shows it. Window_Closed clears the shared field, so the next call builds a new window.
 */
using Seldavio.UI.Wpf.Layout;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.Toolbox.Logging;
using Seldavio.Toolbox.Threads;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.QuestionResolvers;

namespace Seldavio
{
    public partial class ImageZoomWindow : Window
    {
        public ImageZoomWindow()
        {
            InitializeComponent();
        }

        private static ImageZoomWindow window;

        public static void Show(ImageWithChessBoardBackground img)
        {
            if (window == null)
            {
                window = new ImageZoomWindow();
                window.rootBorder.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
            }

            // Example: a 2000 by 1000 image gives a factor of 0.5 and a starting size of 1024 by
            // 512. ResizeProportionally then scales by min(800/1024, 700/512) = 0.78125, giving
            // 800 by 400.
            double imageFactor = (double)img.Source.Height / img.Source.Width;
            var newSize = new Size(1024, 1024 * imageFactor);
            newSize = ResizeProportionally(newSize, new Size(800, 700));

            window.Width = newSize.Width;
            window.Height = newSize.Height;
            window.img.Source = img.Source;
            window.Show();
        }

        public static Size ResizeProportionally(Size originalSize, Size targetSize)
        {
            var original = originalSize;
            var target = targetSize;

            // No resizing needed if original size is within bounds
            if (original.Width <= target.Width && original.Height <= target.Height)
            {
                return original;
            }

            // Calculate scale factors for width and height
            double widthScale = (double)target.Width / original.Width;
            double heightScale = (double)target.Height / original.Height;

            // Use the smaller scale factor to avoid cropping or distortion
            double scale = Math.Min(widthScale, heightScale);

            // Calculate new dimensions
            int newWidth = (int)(original.Width * scale);
            // Both sides are truncated to int, so each can come out up to one unit below the exact
            // scaled value.
            int newHeight = (int)(original.Height * scale);

            return new Size(newWidth, newHeight);
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            if (Visibility == Visibility.Visible)
            {
                try
                {
                    Close();
                }
                catch { }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            window = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }

}
