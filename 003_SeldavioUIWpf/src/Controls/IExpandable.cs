using System.ComponentModel;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents an expandable object.
    /// </summary>
    public enum ExpandStateEnum { Expanded = 1, Collapsed = 2 }

    /// <summary>
    /// Represents an object that can be expanded or collapsed.
    /// </summary>
    public interface IExpandable : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets the expand state of the object.
        /// </summary>
        ExpandStateEnum ExpandState { get; set; }

        /// <summary>
        /// Gets a value indicating whether the expand state can be changed.
        /// </summary>
        bool CanChangeExpandedState { get; }
    }
}
