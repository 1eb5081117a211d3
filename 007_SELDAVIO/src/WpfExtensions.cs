using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Seldavio.Services;
using Seldavio.Services.Printing;

namespace Seldavio
{
    /// <summary>
    /// Fönstrens storlek och läge sparas per fönster (användarvariabel) och läses när fönstret öppnas nästa gång.
    /// </summary>
    public static class WpfExtensions
    {
        public sealed record WindowBounds(double Left, double Top, double Width, double Height, WindowState State);

        /// <summary>
        /// Restores the last saved bounds under key, or applies the given defaults when none are
        /// stored, and saves the bounds again on closing.
        /// </summary>
        public static void InitWindowSizeAndLocation(this Window window, IUserHostVariableService userHostVariableService, string key,
            WindowStartupLocation startupLocation = WindowStartupLocation.CenterOwner, WindowState windowState = WindowState.Normal, SizeToContent? sizeToContent = null)
        {
            // For example, key "Main" is stored as "windowBounds_Main".
            var variableKey = "windowBounds_" + key;
            var bounds = userHostVariableService.GetObjectOrDefault<WindowBounds?>(variableKey, () => null);
            if (bounds is null)
            {
                window.WindowStartupLocation = startupLocation;
                window.WindowState = windowState;
                // SizeToContent applies only when no bounds are stored, so it never overrides a
                // saved size.
                if (sizeToContent.HasValue)
                    window.SizeToContent = sizeToContent.Value;
            }
            else
            {
                // Manual is required, or WPF ignores Left and Top and places the window itself.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = bounds.Left;
                window.Top = bounds.Top;
                window.Width = bounds.Width;
                window.Height = bounds.Height;
                // Only Maximized is restored, so a window closed while minimized reopens Normal.
                window.WindowState = bounds.State == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
            }

            window.Closing += (s, e) =>
            {
                // RestoreBounds holds the normal-state rectangle even while the window is
                // maximized or minimized. An empty rectangle is not stored, and the previous value
                // stays.
                var r = window.RestoreBounds;
                if (!r.IsEmpty)
                    userHostVariableService.SetObject(variableKey, new WindowBounds(r.Left, r.Top, r.Width, r.Height, window.WindowState));
            };
        }

        /// <summary>Alla element av typen <typeparamref name="T"/> under <paramref name="parent"/> i det visuella trädet.</summary>
        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            // Depth-first and lazy. A match is yielded before its own descendants, and parent
            // itself is never included.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match)
                    yield return match;
                foreach (var descendant in FindVisualChildren<T>(child))
                    yield return descendant;
            }
        }

        /// <summary>Skriver elementets bundna värden till källan (t.ex. textrutan som har fokus när fönstret stängs).</summary>
        public static void UpdateSource(this FrameworkElement element)
        {
            // Only locally set values are visited, so bindings that come from styles or templates
            // are not pushed.
            var values = element.GetLocalValueEnumerator();
            while (values.MoveNext())
                BindingOperations.GetBindingExpressionBase(element, values.Current.Property)?.UpdateSource();
        }

        /// <summary>Gör <paramref name="action"/> på elementets tråd efter <paramref name="delayMilliseconds"/> ms (när layouten hunnit bli klar).</summary>
        public static void DoWithAsyncDelay(this DispatcherObject element, int delayMilliseconds, System.Action action)
        {
            // One-shot timer on the element's own dispatcher, so action runs on that thread.
            var timer = new DispatcherTimer(DispatcherPriority.Normal, element.Dispatcher) { Interval = System.TimeSpan.FromMilliseconds(delayMilliseconds) };
            timer.Tick += (s, e) =>
            {
                // Stopped before action runs, so the tick never repeats, even if action throws.
                timer.Stop();
                action();
            };
            timer.Start();
        }

        /// <summary>
        /// Justify and any other value fall back to Left.
        /// </summary>
        public static PrintTextHorizontalAlignment ToPrintAlignment(TextAlignment alignment) => alignment switch
        {
            TextAlignment.Center => PrintTextHorizontalAlignment.Center,
            TextAlignment.Right => PrintTextHorizontalAlignment.Right,
            _ => PrintTextHorizontalAlignment.Left,
        };
    }
}
