using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Themes;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents a stackable content for the start page.
    /// </summary>
    public interface IStartPageStackableContent : IPageElement
    {
        IDeferred<Control> GetControl();
        /// <summary>
        /// Return false to refuse being left.
        /// </summary>
        bool QueryLeave();
    }
}
