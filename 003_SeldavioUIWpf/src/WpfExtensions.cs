/*
 * Fluent helpers for building and querying WPF elements in code. Most setters return the element
 * they change, so calls can be chained. Grid placement adds rows and columns on demand. Tree walks
 * collect bindings, descendants and parents, and these walks drive the expand, tab-selection and
 * focus helpers. Further helpers show timed highlights, copy screenshots and run work off the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Små hjälpmetoder för att bygga WPF-element i kod.
    /// </summary>
    public static class WpfExtensions
    {
        public static T AddElement<T>(this Grid grid, T element, int column = 0, int row = 0, int columnSpan = 1, int rowSpan = 1) where T : UIElement
        {
            // Definitions are added only to a grid that already has some; a grid with none keeps
            // its single cell. Example: with two columns, column 3 adds two Auto columns, at
            // indexes 2 and 3.
            while (grid.ColumnDefinitions.Count <= column && grid.ColumnDefinitions.Count > 0)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            while (grid.RowDefinitions.Count <= row && grid.RowDefinitions.Count > 0)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            Grid.SetColumn(element, column);
            Grid.SetRow(element, row);
            // Spans are not checked against the definitions, and WPF clamps any span that goes
            // past the last one.
            Grid.SetColumnSpan(element, columnSpan);
            Grid.SetRowSpan(element, rowSpan);
            grid.Children.Add(element);
            return element;
        }

        public static T Add<T>(this Panel panel, T element) where T : UIElement
        {
            panel.Children.Add(element);
            return element;
        }

        public static IEnumerable<FrameworkElement> GetChildren(this FrameworkElement element)
        {
            // Only logical children that are FrameworkElements are returned; strings and content
            // elements are skipped.
            return LogicalTreeHelper.GetChildren(element).OfType<FrameworkElement>();
        }

        public static T SetToolTip<T>(this T element, string? toolTip) where T : FrameworkElement
        {
            // An empty string clears the tooltip just as null does, so no blank tooltip appears.
            element.ToolTip = string.IsNullOrEmpty(toolTip) ? null : toolTip;
            return element;
        }

        public static T SetVisibility<T>(this T element, bool visible) where T : UIElement
        {
            // false collapses the element, so unlike Hidden it takes no layout space.
            element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            return element;
        }

        public static T SetExactSize<T>(this T element, double width, double height) where T : FrameworkElement
        {
            // Setting Min and Max as well pins the size, so layout can neither stretch nor shrink
            // the element.
            element.Width = element.MinWidth = element.MaxWidth = width;
            element.Height = element.MinHeight = element.MaxHeight = height;
            return element;
        }

        public static T SetTextBlockStyledText<T>(this T textBlock, string? text) where T : TextBlock
        {
            // null becomes empty text.
            textBlock.Text = text ?? string.Empty;
            return textBlock;
        }

        /// <summary>
        /// The bound properties of the element: the source object and the property on it.
        /// </summary>
        public static IReadOnlyList<BindingProperty> GetBindingProperties(this FrameworkElement element)
        {
            var result = new List<BindingProperty>();
            // Only properties that have a local value are enumerated, so bindings set through
            // styles or templates are not found.
            var properties = element.GetLocalValueEnumerator();
            while (properties.MoveNext())
            {
                var expression = BindingOperations.GetBindingExpression(element, properties.Current.Property);
                if (expression != null)
                {
                    // The name falls back to the binding's path and then to empty; ResolvedSource
                    // can be null when the binding has not resolved.
                    result.Add(new BindingProperty(expression.ResolvedSource, expression.ResolvedSourcePropertyName ?? expression.ParentBinding.Path?.Path ?? string.Empty));
                }
            }

            return result;
        }

        public static IEnumerable<FrameworkElement> GetAllDescendants(this FrameworkElement element)
        {
            // Depth-first and pre-order: each child comes before its own descendants, and the
            // nesting of iterators grows with the depth of the tree.
            foreach (var child in element.GetChildren())
            {
                yield return child;
                foreach (var descendant in child.GetAllDescendants())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Expands every expandable element under the element.
        /// </summary>
        public static void ExpandAllDescendants(this FrameworkElement element) =>
            element.SetExpandStateOnAllDescendantsOfType<Controls.IExpandable>(Controls.ExpandStateEnum.Expanded);

        /// <summary>
        /// Sets the expand state of every expandable element of type <typeparamref name="T"/> under the element.
        /// </summary>
        public static void SetExpandStateOnAllDescendantsOfType<T>(this FrameworkElement element, Controls.ExpandStateEnum state)
        {
            // Only elements of type T that also implement IExpandable and allow a change are
            // affected. The matches are collected first, so the tree walk ends before any state is
            // changed.
            foreach (var expandable in element.GetAllDescendants().OfType<T>().OfType<Controls.IExpandable>().Where(x => x.CanChangeExpandedState).ToList())
            {
                expandable.ExpandState = state;
            }
        }

        /// <summary>
        /// The element's parents, the nearest first.
        /// </summary>
        public static IReadOnlyList<DependencyObject> GetParentPath(this FrameworkElement element)
        {
            var result = new List<DependencyObject>();
            DependencyObject? current = element;
            while (current != null && result.Count < 1000)
            {
                // The visual parent is preferred and the logical parent is the fallback, so the
                // walk can still go on where no visual parent exists. The Visual check keeps
                // VisualTreeHelper away from other kinds of objects. The list stops at 1000
                // entries.
                current = (current is Visual ? VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current);
                if (current != null)
                {
                    result.Add(current);
                }
            }

            return result;
        }

        /// <summary>
        /// A Window always counts as placed.
        /// </summary>
        public static bool IsPlacedInWindow(this FrameworkElement element) => element is Window || Window.GetWindow(element) != null;

        /// <summary>
        /// The window the element stands in.
        /// </summary>
        public static Window GetParentWindow(this FrameworkElement element) => Window.GetWindow(element)!;

        /// <summary>
        /// Copies a picture of the element, as it is shown, to the clipboard.
        /// </summary>
        public static void MakeScreenshot(this FrameworkElement element, IUITranslator translator)
        {
            var dpi = VisualTreeHelper.GetDpi(element);
            // The pixel size is the layout size times the DPI scale, rounded up. Example: 100.5 ×
            // 40 at 150 % scaling gives a 151 × 60 bitmap at 144 dpi.
            var bitmap = new System.Windows.Media.Imaging.RenderTargetBitmap((int)Math.Ceiling(element.ActualWidth * dpi.DpiScaleX), (int)Math.Ceiling(element.ActualHeight * dpi.DpiScaleY),
                dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);
            bitmap.Render(element);
            Clipboard.SetImage(bitmap);
        }

        /// <summary>
        /// Selects the tabs the element lies in, scrolls it into view and focuses it.
        /// </summary>
        public static void FocusAndMakeVisible(this FrameworkElement element)
        {
            // Every TabItem among the ancestors is selected, including outer ones, so nested tabs
            // all switch to show the element.
            foreach (var tab in element.GetParentPath().OfType<TabItem>())
            {
                tab.IsSelected = true;
            }

            // Runs after the tabs are selected, so the element is part of the shown content when
            // it is scrolled into view.
            element.BringIntoView();
            element.Focus();
        }

        /// <summary>
        /// Shows the highlight's caption and description beside the element for a few seconds.
        /// </summary>
        public static void HighlightElement(this FrameworkElement element, Bindings.IContentHighlightInformation highlightInformation)
        {
            element.BringIntoView();
            var toolTip = new ToolTip
            {
                Content = highlightInformation.Caption + Environment.NewLine + highlightInformation.Description,
                PlacementTarget = element,
                IsOpen = true
            };
            // The tooltip opens at once rather than on hover. The timer closes it after four
            // seconds and stops itself, so it fires only once.
            var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                toolTip.IsOpen = false;
            };
            timer.Start();
        }

        /// <summary>
        /// Runs the work on a background thread (Async.Do) and hands its result (or error) to the element's UI thread.
        /// </summary>
        public static void DoAsync<T>(this DispatcherObject element, Func<T> work, Action<T> onResult, Action<Exception>? onError = null)
        {
            // Both callbacks go through Dispatcher.Invoke, so the background thread waits until
            // the UI thread has run them.
            Seldavio.Toolbox.Threads.Async.Do(
                work,
                result => element.Dispatcher.Invoke(() => onResult(result)),
                onError == null ? null : ex => element.Dispatcher.Invoke(() => onError(ex)));
        }

        public static void CommitChangesToSoure(this TextBox textBox)
        {
            // Pushes the text to the bound source now, for example when the binding updates only
            // on lost focus; with no binding nothing happens.
            textBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        public static IEnumerable<MouseButton> GetButtonsByState(this MouseEventArgs e, MouseButtonState state)
        {
            // Yields every button that is in the given state, in the order left, middle, right,
            // X1, X2, and more than one can match.
            if (e.LeftButton == state) yield return MouseButton.Left;
            if (e.MiddleButton == state) yield return MouseButton.Middle;
            if (e.RightButton == state) yield return MouseButton.Right;
            if (e.XButton1 == state) yield return MouseButton.XButton1;
            if (e.XButton2 == state) yield return MouseButton.XButton2;
        }
    }

    /// <summary>
    /// PropertyName is empty when neither a resolved name nor a binding path is known.
    /// </summary>
    public sealed record BindingProperty(object? ResolvedSource, string PropertyName);
}
