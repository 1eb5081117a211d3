/*
 * Describes one navigation bar entry: its text, icon, selection, enabled and change-indicator
 * flags, and whether it sits at the top or bottom.
 */
using Seldavio.UI.Wpf.Imaging;
using System;

namespace Seldavio.UI.Wpf.Controls
{
    /// <summary>
    /// Represents an item in the navigation bar.
    /// </summary>
    public interface INavbarItem
    {
        string Text { get; }
        IIcon Icon { get; }
        bool Selected { get; }
        bool Enabled { get; }
        bool HasChangeIndicator { get; }
        NavbarAlignmentEnum Alignment { get; }
        /// <summary>
        /// The callback receives navigation bar data when the item is acted on.
        /// </summary>
        Action<CeNavigationBar.NavbarCallbackData> Callback { get; }
    }

    public enum NavbarAlignmentEnum { Top, Bottom }
}
