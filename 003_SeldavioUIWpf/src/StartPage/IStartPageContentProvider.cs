using System.Collections.Generic;

namespace Seldavio.UI.Wpf.StartPage
{
    /// <summary>
    /// Provides the content for the start page.
    /// </summary>
    public interface IStartPageContentProvider
    {
        /// <summary>
        /// Each provider contributes its own list of start page contents.
        /// </summary>
        IReadOnlyList<IStartPageContent> GetContent();
    }
}
