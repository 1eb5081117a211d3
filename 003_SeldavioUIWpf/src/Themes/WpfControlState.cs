namespace Seldavio.UI.Wpf.Themes
{
    /// <summary>
    /// Represents the state of a Wpf control.
    /// </summary>
    public enum WpfControlState
    {
        Default,
        Hot,
        Disabled,
        Selected,
        Clicked,
        /// <summary>
        /// A combined state, separate from Hot and Selected, for color map lookup.
        /// </summary>
        HotAndSelected
    }
}
