/*
 * Defers work for an element until it is likely on screen. The callback runs once the element is
 * loaded and its top-left corner lies within an assumed screen height. If the element is not in
 * view at load, it is rechecked on each layout pass, and ForceLoad lets a caller run the callback
 * early once the element is loaded. The callbackInvoked flag keeps the callback from running a
 * second time.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace Seldavio.UI.Wpf.Controls;

public sealed class VirtualVisualElement<T>
    where T : FrameworkElement
{
    private Action? fallIntoViewCallback;
    private const int ASSUMED_MAX_SCREEN_HEIGHT = 2500;
    private bool isLoaded;
    private bool isInView;
    private bool callbackInvoked;

    /// <summary>
    /// A cached true is returned directly; otherwise visibility is recomputed on every read.
    /// </summary>
    public bool IsInView => isInView || GetIsInView();

    public T Element { get; }

    public VirtualVisualElement(T element, Action? fallIntoViewCallback)
    {
        this.Element = element;
        this.isLoaded = element.IsLoaded;
        if (!this.isLoaded)
        {
            element.Loaded += this.Element_Loaded;
            this.fallIntoViewCallback = fallIntoViewCallback;
        }
        else
        {
            if (this.GetIsInView())
            {
                this.isInView = true;
                this.callbackInvoked = true;
                fallIntoViewCallback?.Invoke();
            }
            else
            {
                this.fallIntoViewCallback = fallIntoViewCallback;
                element.LayoutUpdated += Element_LayoutUpdated;
                this.isInView = false;
            }
        }
    }

    /// <summary>
    /// An element not connected to a presentation source counts as out of view. Otherwise a
    /// top-left screen Y of 2600 counts as out and 2400 as in, and negative values above the screen
    /// also count as in.
    /// </summary>
    [SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Internal API")]
    private bool GetIsInView()
        => PresentationSource.FromVisual(this.Element) != null
        && this.Element.PointToScreen(new Point(0, 0)).Y < ASSUMED_MAX_SCREEN_HEIGHT;

    public bool ForceLoad()
    {
        // Returns false before the element has loaded, or once the callback has already run.
        if (this.isLoaded && !this.callbackInvoked)
        {
            this.isInView = true;
            this.callbackInvoked = true;
            this.fallIntoViewCallback?.Invoke();
            this.fallIntoViewCallback = null;
            return true;
        }
        return false;
    }

    private void Element_Loaded(object sender, RoutedEventArgs e)
    {
        this.isLoaded = true;
        this.Element.Loaded -= this.Element_Loaded;
        if (this.GetIsInView())
        {
            this.isInView = true;
            this.callbackInvoked = true;
            this.fallIntoViewCallback?.Invoke();
            this.fallIntoViewCallback = null;
        }
        else
        {
            this.Element.LayoutUpdated += Element_LayoutUpdated;
        }
    }

    private void Element_LayoutUpdated(object? sender, EventArgs e)
    {
        if (this.isLoaded && this.GetIsInView())
        {
            this.Element.LayoutUpdated -= Element_LayoutUpdated;
            this.isInView = true;
            this.callbackInvoked = true;
            this.fallIntoViewCallback?.Invoke();
            this.fallIntoViewCallback = null;
        }
    }
}
