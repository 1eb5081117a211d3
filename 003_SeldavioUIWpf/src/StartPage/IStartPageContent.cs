using Seldavio.Toolbox.Threads;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Themes;
using System.Windows.Controls;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Represents the content of a start page.
    /// </summary>
    public interface IStartPageContent : IPageElement
    {
        /// <summary>
        /// Gets the content control for the start page.
        /// </summary>
        /// <returns>The content control.</returns>
        IDeferred<Control> GetControl();


        /// <summary>
        /// Gets a value indicating whether the content is visible in the navigation bar.
        /// </summary>
        bool VisibleInNavBar { get; }

        /// <summary>
        /// Gets the sort order for the navigation bar.
        /// </summary>
        int NavbarSortOrder { get; }

        /// <summary>
        /// Gets the title of the navigation bar.
        /// </summary>
        string NavbarTitle { get; }

        /// <summary>
        /// Gets the alignment of the navigation bar.
        /// </summary>
        NavbarAlignmentEnum NavbarAlignment { get; }

        /// <summary>
        /// Gets a value indicating whether the navigation bar has a change indicator.
        /// </summary>
        bool HasChangeIndicator { get; }

        /// <summary>
        /// Gets the icon for the navigation bar.
        /// </summary>
        IIcon NavbarIcon { get; }

        /// <summary>
        /// Queries whether the start page content can be left.
        /// </summary>
        /// <returns>True if the content can be left, false otherwise.</returns>
        bool QueryLeave();

        /// <summary>
        /// Identifies this content among the start page contents, independent of its navbar title
        /// or sort order.
        /// </summary>
        StartPageContentId PageId { get; }
    }
}
