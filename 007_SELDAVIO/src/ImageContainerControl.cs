/*
 * Holds a reference to an image bar and forwards clipboard pastes and the read-only flag to it
 * whenever one is present. It also exposes a two-way bindable SingleImage dependency property and
 * several plain layout and display flags. The constructor turns ShowImages on and subscribes to
 * DataContextChanged.
 */
using Seldavio.Document.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document;
using Seldavio.Globalization;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging.ImageBar;
using Seldavio.UI.Wpf.Themes;
using Seldavio.Toolbox;
using SeldavioDocument = Seldavio.Document.Model.SeldavioDocument;

namespace Seldavio
{
    public sealed partial class ImageContainerControl : ContentControl
    {
        /// <summary>
        /// May be null. PasteImage and the ReadOnly setter both check for null before using it.
        /// </summary>
        private IImageBar imageBar;
        public int? imageMaxSize;

        public ImageContainerControl()
        {
            // ShowImages starts out true, while the other plain flags keep their default of false.
            this.ShowImages = true;
            this.DataContextChanged += ImageContainerControl_DataContextChanged;
        }

        public void PasteImage()
        {
            // If there is no image bar or no paste target, the chained null checks make this call
            // do nothing.
            this.imageBar?.ImagePasteTarget?.PasteImageFromClipboard();
        }

        public void AddDropTarget(FrameworkElement e)
        {
        }

        private bool isReadonly = false;
        public bool ReadOnly
        {
            get => this.isReadonly;
            set
            {
                // The value is always stored in the field, but it is pushed to the image bar only
                // if one exists at the moment of the set.
                this.isReadonly = value;
                if (this.imageBar != null)
                {
                    this.imageBar.IsReadOnly = value;
                }
            }
        }

        public bool HideDropzone { get; set; }

        public Orientation Orientation { get; set; }

        public bool IsSingleImage { get; set; }

        /// <summary>
        /// BindsTwoWayByDefault makes a binding write changes back to its source without
        /// Mode=TwoWay. The SingleImage instance property below reads and writes this property.
        /// </summary>
        public static readonly DependencyProperty SingleImageProperty = DependencyProperty.RegisterAttached("SingleImage", typeof(SeldavioDocument.IImageView), typeof(ImageContainerControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SingleImagePropertyChanged));

        public bool ShowImages { get; set; }

        public SeldavioDocument.IImageView SingleImage
        {
            get => (SeldavioDocument.IImageView)this.GetValue(SingleImageProperty);
            set => this.SetValue(SingleImageProperty, value);
        }

        private static void SingleImagePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
        }
    }
}
