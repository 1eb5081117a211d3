using Seldavio.Toolbox;

namespace Seldavio.UI.Wpf.GenericForms
{
    /// <summary>
    /// A form field type that has a yes or no aspect to it
    /// </summary>
    public interface IFormCheckbox
    {
        /// <summary>
        /// Full text display
        /// </summary>
        TString Text { get; }
        /// <summary>
        /// TRUE or whatever is appropriate
        /// </summary>
        string CheckedValue { get; }
        /// <summary>
        /// FALSE or whatever is appropriate
        /// </summary>
        string UncheckedValue { get; }

    }
}
