/*
 * Ties a WPF element to its editor content. While the element has a data context and a binding
 * path is obtained, a Callback is registered for external changes. It is unregistered when the
 * element unloads, and built again whenever the data context changes to a non-null value.
 */
using System.Windows;
using Seldavio.Document.Model;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio.UI.Wpf.Eventing;

public static class VisualElementPropertyEventBinding
{
    /// <summary>
    /// Record that carries the data context, the path and the element that one registration refers
    /// to.
    /// </summary>
    private sealed record Callback(object DataContext, string PropertyName, FrameworkElement frameworkElement) : SeldavioDocument.IExternalChangeCallback
    {
        public void OnExternalChange(SeldavioDocument.ExternalChange change)
        {
        }
    }

    public static void Register(SeldavioDocument.IEditorContent editorContent, FrameworkElement control)
    {
        if (control.DataContext is not null)
        {
            FixLater.Question("dont know how to resolve binding path!");
            var bindingPath = FixLater.Get<string>("dont know how to resolve binding path!");
            if (!string.IsNullOrWhiteSpace(bindingPath))
            {
                var callback = new Callback(control.DataContext, bindingPath, control);
                editorContent.RegisterExternalChangeCallback(callback);
                RoutedEventHandler onUnloaded = (s, e) =>
                {
                    editorContent.UnregisterExternalChangeCallback(callback);
                };
                // Declared first and assigned afterwards, so the lambda can refer to itself when
                // it removes its own subscription.
                DependencyPropertyChangedEventHandler onDataContextChanged = null!;
                onDataContextChanged = (s, e) =>
                {
                    editorContent.UnregisterExternalChangeCallback(callback);
                    // When the data context becomes null, both handlers stay attached, so a later
                    // non-null data context still registers again.
                    if (control.DataContext is null)
                        return;
                    control.DataContextChanged -= onDataContextChanged;
                    control.Unloaded -= onUnloaded;
                    // Both handlers are detached before this call, so the nested Register attaches
                    // a fresh pair instead of adding to the old one.
                    Register(editorContent, control);
                };
                control.DataContextChanged += onDataContextChanged;

                control.Unloaded += onUnloaded;
            }
        }
    }
}
