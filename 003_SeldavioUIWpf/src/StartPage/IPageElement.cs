using Seldavio.UI.Wpf.Themes;
using System;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a page element that can be displayed in the application.
    /// </summary>
    public interface IPageElement : ICeWpfControl, IDisposable
    {
        /// <summary>
        /// Called when the page element is hidden.
        /// </summary>
        void OnHide();

        /// <summary>
        /// Called when the page element is shown.
        /// </summary>
        void OnShow();
    }
}
