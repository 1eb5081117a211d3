/*
 * Extension methods that turn immutable data ids into bitmaps by finding the editor content that
 * owns a WPF element. The single-id and image-view overloads funnel into the list overload. That
 * overload climbs from the element through visual and logical parents to the first container
 * exposing non-null editor content, then asks its immutable data manager for the images.
 */
using Seldavio.Data.Contract;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf.ClientStatus;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.ReadModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavio
{
    public static class EditorContentExtensions
    {
        private static readonly ILogger logger = Logger.GetLogger(typeof(EditorContentExtensions));

        public static IReadOnlyList<BitmapSource> GetImages(this IEnumerable<ImmutableDataId> ids,
            FrameworkElement frameworkElement)
        {
            var images = new List<BitmapSource>();
            // An empty list is returned when the id sequence is null or empty or when no editor
            // content can be resolved.
            if (!ids.IsNullOrEmpty() && frameworkElement.TryResolveEditorContent(out var editorContent))
            {
                return ids.GetImages(editorContent.ImmutableDataManager);
            }
            return images;
        }
        public static BitmapSource GetImageOrNull(this IImageView imageView, FrameworkElement frameworkElement)
        {
            if (!imageView.IsNullOrEmpty())
            {
                var image = imageView.DataId.GetImageOrNull(frameworkElement);
                if (image != null)
                {
                    // Rotation by the view's angle happens only once a bitmap was found; otherwise
                    // the method returns null.
                    return image.Rotate(imageView.Rotation);
                }
            }
            return null;
        }
        public static BitmapSource GetImageOrNull(this ImmutableDataId id, FrameworkElement frameworkElement)
        {
            if (!id.IsNullOrEmpty())
            {
                // Wraps the id in a one-element sequence to reuse the list lookup; FirstOrDefault
                // gives null when nothing resolved.
                return id.ToSingleElementArray()
                    .GetImages(frameworkElement)
                    .FirstOrDefault();
            }
            return null;
        }
        public static bool TryResolveEditorContent(
            this FrameworkElement frameworkElement,
            out IEditorContent content)
        {
            return ResolveEditorWindowRecursive(
                source: frameworkElement,
                current: frameworkElement,
                stack: 0,
                content: out content);
        }
        /// <summary>
        /// stack counts the levels climbed and reaching 100 throws instead of returning false;
        /// source is only used for the null check and the log message.
        /// </summary>
        private static bool ResolveEditorWindowRecursive(
            FrameworkElement source, DependencyObject current, int stack, out IEditorContent content)
        {
            if (source is null)
            {
                content = null;
                return false;
            }
            if (stack >= 100)
            {
                throw new System.Exception("Avoid eternal loop");
            }
            if (current is null)
            {
                logger.Debug("Cannot resolve wpf parent to " + source.GetType().FullName);
                content = null;
                return false;
            }
            // A container whose EditorContent is null does not end the search, which continues
            // upward past it.
            if (current is IEditorContentContainer contentContainer)
            {
                content = contentContainer.EditorContent;
                if (content != null)
                {
                    return true;
                }
            }
            // The visual parent is preferred, with the logical Parent as fallback; when both are
            // null, the next call logs and returns false.
            return ResolveEditorWindowRecursive(
                source: source,
                VisualTreeHelper.GetParent(current) ?? (current as FrameworkElement)?.Parent,
                stack: stack + 1,
                content: out content);
        }

    }
}
