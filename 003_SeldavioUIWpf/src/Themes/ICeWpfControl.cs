using System;

namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents a WPF control that is aware of the CeWpfTheme.
    /// </summary>
    public interface ICeWpfControl : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the control is disposed.
        /// </summary>
        bool IsDisposed { get; }
    }
}
