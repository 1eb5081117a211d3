namespace Seldavio.UI.Wpf.Layout
{
    /// <summary>
    /// Represents a listener for scale changes.
    /// </summary>
    public interface IScaleChangeListner
    {
        /// <summary>
        /// Notifies that the scale has been updated.
        /// </summary>
        /// <param name="scale">The new scale value.</param>
        void ScaleUpdated(double scale);
    }
}
