/*
 * Backs a recent-document block on the start page. It supplies preview details and handles the
 * remove, migrate and overflow-menu actions.
 */
using Seldavio.Document.Model.SeldavioDocument;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Document block on start page.
    /// </summary>
    public interface IRecentDocumentBlockCallback
    {
        IDocumentPreviewDetails GetDocumentPreviewDetails();
        void RemoveFromList();
        void Migrate();
        bool ShowOverflowMenu { get; }
        /// <summary>
        /// The element that was clicked is passed along with the routed event args.
        /// </summary>
        void OverflowClick(FrameworkElement element, RoutedEventArgs args);
    }
}
