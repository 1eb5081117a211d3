/*
 * Reload runs on every DataContext change. It tears down the previous bar, finds the nearest
 * ancestor that is an IEditorContentContainer, and creates a new bar through IImageBarFactory.
 * This happens only when images are shown, an editor content is found and the DataContext is an
 * IObservableCollection<IImageView>; otherwise the control stays empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Imaging.ImageBar;

namespace Seldavio
{
    /// <summary>
    /// The image bar of the images in the data context (a collection of images of the open document).
    /// </summary>
    public sealed partial class ImageContainerControl
    {
        private void ImageContainerControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) => Reload();

        public void Reload()
        {
            // Teardown comes first, so every early return below leaves no old bar on screen.
            imageBar?.Dispose();
            imageBar = null;
            Content = null;

            var editorContent = FindEditorContent();
            if (!ShowImages || editorContent is null || !this.TryGetCollectionDataContext<IImageView>(out var images))
                return;

            imageBar = SeldavioServices.Get<IImageBarFactory>().Create(new ImageBarController(false, images, editorContent.ImmutableDataManager, editorContent.ImageService,
                imageMaxSize, IsSingleImage, Orientation, !HideDropzone));
            imageBar.IsReadOnly = isReadonly;
            Content = imageBar.Element;
        }

        private IEditorContent FindEditorContent()
        {
            DependencyObject parent = this;
            // Prefers the visual parent and falls back to the logical one; returns null when
            // neither tree has a container above.
            while ((parent = VisualTreeHelper.GetParent(parent) ?? LogicalTreeHelper.GetParent(parent)) != null)
            {
                if (parent is IEditorContentContainer container)
                    return container.EditorContent;
            }
            return null;
        }
    }
}
