/*
 * Base for non-focusable start-page content controls that pass dispose, hide and show
 * notifications down to nested page elements. Each notification walks the content tree and stops
 * at the first IPageElement on each branch, leaving that element to pass the call further itself.
 */
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.StartPage;

using System;
using System.Windows;
using System.Windows.Controls;

public abstract class PageElementContentControlBase : ContentControl, IPageElement, ICeWpfControl
{
    static readonly ILogger logger = Logger.GetLogger<PageElementContentControlBase>();

    protected PageElementContentControlBase()
    {
        this.Focusable = false;
    }

    public bool IsDisposed { get; private set; }

    protected virtual void OnDispose()
    {
    }

    public void Dispose()
    {
        // The flag makes repeated Dispose calls do nothing; OnDispose runs before it is set.
        if (!IsDisposed)
        {
            this.OnDispose();

            this.IsDisposed = true;

            if (this.Content is FrameworkElement contentElement)
            {
                this.DoWithFirstDecendantsOneachBranchRecursive(x => x.Dispose(), contentElement, 0);
            }
        }
    }

    private void DoWithFirstDecendantsOneachBranchRecursive(Action<IPageElement> action, FrameworkElement element, int stack)
    {
        // Depth guard: beyond 100 levels the walk logs a warning and abandons that branch instead
        // of recursing further.
        if (stack > 100)
        {
            logger.Warning("too deep callstack");
            return;
        }

        if (element is IPageElement pageElement)
        {
            action(pageElement);
            // Not descending here means a nested page element's own children are reached only
            // through that element.
            return;
        }

        foreach (FrameworkElement child in element.GetChildren())
        {
            this.DoWithFirstDecendantsOneachBranchRecursive(action, child, stack + 1);
        }
    }

    public virtual void OnHide()
    {
        if (this.Content is FrameworkElement contentElement)
        {
            this.DoWithFirstDecendantsOneachBranchRecursive(x => x.OnHide(), contentElement, 0);
        }
    }

    public virtual void OnShow()
    {
        if (this.Content is FrameworkElement contentElement)
        {
            this.DoWithFirstDecendantsOneachBranchRecursive(x => x.OnShow(), contentElement, 0);
        }
    }
}
