/*
 * Provides parts for WPF context menus: a source that returns a fixed item list, the record handed
 * to callbacks on a click, a callback that runs a delegate on the picked item, and a singleton
 * callback that appends the picked text to the TextBox the menu is placed on.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavio.UI.Wpf.Controls;

namespace Seldavio;

public sealed class FixedWpfContextMenuSource<T>(IReadOnlyList<T> menuItems) : IWpfContextMenuSource<T>
	where T : IWpfContextMenuItem
{
	IReadOnlyList<T> IWpfContextMenuSource<T>.GetMenuItems() => menuItems;
}

public sealed record ContextMenuCallbackData<T>(
	FrameworkElement? Element,
	ContextMenu? ContextMenu,
	MenuItem? MenuItem,
	T MenuElement)
	where T : IWpfContextMenuItem;

public sealed class ContextMenuActionCallback<T>(Action<T> action, bool closeOnClick = true) : IContextMenuActionCallback<T>
	where T : IWpfContextMenuItem
{
	/// <summary>
	/// Defaults to true, so the menu closes after a click unless false is passed.
	/// </summary>
	public bool CloseOnClick => closeOnClick;

	public void Execute(ContextMenuCallbackData<T> callbackData) 
		=> action(callbackData.MenuElement);
}

public sealed class SetTextInTexboxCallback : IContextMenuActionCallback<ContextMenuTextElement>
{
	private SetTextInTexboxCallback() { }
	
	public static readonly SetTextInTexboxCallback Instance = new();

	public bool CloseOnClick => false;

	void IContextMenuActionCallback<ContextMenuTextElement>.Execute(ContextMenuCallbackData<ContextMenuTextElement> callbackData)
	{
		if (callbackData.ContextMenu?.PlacementTarget is TextBox targetTextbox)
		{
			var text = callbackData.MenuElement?.Text;
			if (text != null && !string.IsNullOrWhiteSpace(text))
			{
				var existingText = targetTextbox.Text;
				if (existingText.Trim().Length > 0)
				{
					// Example: an existing "A \r\n" and a picked "B" give "A\r\nB". Existing text
					// that is blank is replaced outright by the pick.
					targetTextbox.Text = existingText.TrimEnd() + "\r\n" + text;
				}
				else
				{
					targetTextbox.Text = text;
				}
			}
		}
	}
}
