namespace Seldavio.UI.Wpf
{
    /// <summary>
    /// Is told when the licence state has changed.
    /// </summary>
    public interface ILicenseStateChangedListner
    {
        /// <summary>
        /// Takes no arguments; the listener reads the new state itself.
        /// </summary>
        void LicenseStateChanged();
    }
}
