namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a control that can be data-bound and updated.
    /// </summary>
    public interface ICeDataboundControl
    {

        /// <summary>
        /// Updates the control's data.
        /// </summary>
        void UpdateData();
    }
}
