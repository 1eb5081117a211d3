using Seldavio.Document.Model.SeldavioDocument;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents a controller for the AlertFlagToggleButton.
    /// </summary>
    public interface IAlertFlagToggleButtonController
    {
        /// <summary>
        /// Gets the owner of the alert flag.
        /// </summary>
        IAlertFlagOwner Owner { get; }

        /// <summary>
        /// Gets the alert flag.
        /// </summary>
        AlertFlagEnum Flag { get; }

        /// <summary>
        /// Gets the brush used for the ring around the alert flag.
        /// </summary>
        Brush RingBrush { get; }
    }
}
