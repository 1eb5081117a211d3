using Seldavio.UI.Wpf.Imaging;

using System;

namespace Seldavio.UI.Wpf.Controls
{
	/// <summary>
	/// Record describing an item of the navigation bar
	/// </summary>
	/// <param name="Text">Text to display</param>
	/// <param name="Icon">Icon to display on the button</param>
	/// <param name="Selected">Wether the button is select (displaying a mark next to it)</param>
	/// <param name="Enabled">Wether the button can be selected</param>
	/// <param name="HasChangeIndicator">Indicates data was changes previusly for this item</param>
	/// <param name="Alignment">Placement within the Navigation bar</param>
	/// <param name="Callback">
	/// Method called when the button is pressed.
	/// The mouse event data in <see cref="CeNavigationBar.NavbarCallbackData"/> is null when the button is triggered via the keyboard
	/// </param>
	public sealed record NavbarItem(string Text, IIcon? Icon, bool Selected, bool Enabled, bool HasChangeIndicator, NavbarAlignmentEnum Alignment, Action<CeNavigationBar.NavbarCallbackData>? Callback)
		: INavbarItem;
}
