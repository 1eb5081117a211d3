using Seldavio.Services.Searching;
using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a controller for a search text box.
    /// </summary>
    public interface ISearchTextBoxController
    {
        /// <summary>
        /// Gets the tooltip text for the search box.
        /// </summary>
        /// <returns>The tooltip text.</returns>
        TString GetTooltip();

        /// <summary>
        /// Gets the search resource.
        /// </summary>
        ISearch SearchSource { get; }
    }
}
