/*
 * Applies the context-menu style of the current visual theme to a MenuItem: font family, size,
 * weight and style, with the layout margin used as both padding and margin. Both overloads return
 * the same item so calls can be chained.
 */
using System.Windows.Controls;
using System.Windows.Media;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.UserFunctions;

public static class MenuStyleHelper
{
	public static MenuItem SetStyle(this MenuItem menuItem)
	{
		return menuItem.SetStyle(WpfStylist.VisualTheme.GetStyle(CeVisualElement.ContextMenu));
	}

	public static MenuItem SetStyle(this MenuItem menuItem, ICeElementStyle elementStyle)
	{
		menuItem.FontFamily = elementStyle.Font.Family;
		menuItem.FontSize = elementStyle.Font.Size;
		menuItem.FontWeight = elementStyle.Font.Weight;
		menuItem.FontStyle = elementStyle.Font.Style;
		menuItem.Padding = elementStyle.Layout.Margin;
		menuItem.Margin = elementStyle.Layout.Margin;
		return menuItem;
	}
}
