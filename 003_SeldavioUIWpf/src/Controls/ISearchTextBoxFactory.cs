namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a factory for creating ISearchTextBox instances.
    /// </summary>
    public interface ISearchTextBoxFactory
    {
        /// <summary>
        /// Creates a new instance of CeSearchTextBox with the specified controller.
        /// </summary>
        /// <param name="controller">The controller for the search text box.</param>
        /// <returns>A new instance of CeSearchTextBox.</returns>
        ISearchTextBox Create(ISearchTextBoxController controller);
    }
}
