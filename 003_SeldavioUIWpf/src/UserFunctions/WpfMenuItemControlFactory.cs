/*
 * Builds a WPF menu tree from menu groups and item controls for a data context of type
 * TDataContext. The constructor scales and styles the root menu and registers it under
 * MenuGroupId.Empty. GetGroup creates one MenuItem per group id on first request and returns that
 * same group afterwards, sharing one lookup table across all nesting levels. Item controls forward
 * clicks to their callback with the data context read at click time.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Seldavio.Toolbox;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.StartPage;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf.UserFunctions;

public sealed class WpfMenuItemControlFactory<TDataContext> : IWpfMenuItemControlFactory
{
	private readonly MenuBase rootMenu;
	private readonly IMenuDataContextSource<TDataContext> menuDataContextSource;
	/// <summary>
	/// Holds one entry per group id for the whole tree, nested or not, with the root under Empty.
	/// </summary>
	private readonly Dictionary<MenuGroupId, IWpfMenuItemGroup> groupsById = new(IdComparer<MenuGroupId>.Instance);
	private readonly ICeElementStyle elementStyle;
	public WpfMenuItemControlFactory(MenuBase rootMenu, IMenuDataContextSource<TDataContext> menuDataContextSource)
	{
		this.rootMenu = rootMenu;
		rootMenu.LayoutTransform = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
		this.menuDataContextSource = menuDataContextSource;

		this.elementStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.ContextMenu);
		rootMenu.FontFamily = elementStyle.Font.Family;
		rootMenu.FontSize = elementStyle.Font.Size;
		rootMenu.FontWeight = elementStyle.Font.Weight;
		rootMenu.FontStyle = elementStyle.Font.Style;

		// Registering the root under Empty lets GetRootGroup find it, and makes a request for the
		// Empty id return the root.
		groupsById[MenuGroupId.Empty] = new MenuGroup(this, rootMenu, menuDataContextSource);
	}

	void IWpfMenuItemControlFactory.BeginInit() { }
	void IWpfMenuItemControlFactory.EndInit() { }

	private MenuItem GetMenuItem(string text)
	{
		return new MenuItem { Header = text }.SetStyle(elementStyle);
	}

	private IWpfMenuItemGroup GetOrAdd(ItemsControl parent, MenuGroupId groupId, string text, object? icon)
	{
		// A known id returns its existing group unchanged: the new text and parent are ignored, so
		// an id first created under one parent stays there. A null id is treated as Empty, which
		// is the root.
		if (!groupsById.TryGetValue(groupId ?? MenuGroupId.Empty, out var group))
		{
			var menuItem = GetMenuItem(text);
			group = new MenuGroup(this, menuItem, menuDataContextSource);
			groupsById[groupId ?? MenuGroupId.Empty] = group;

			// The new item is appended after the parent's existing items, in request order.
			parent.Items.Add(menuItem);
		}

		return group;
	}

	IWpfMenuItemGroup IWpfMenuItemGroupFactory.GetGroup(MenuGroupId groupId, string text, object? icon)
	{
		return GetOrAdd(rootMenu, groupId, text, icon);
	}

	IWpfMenuItemGroup IWpfMenuItemControlFactory.GetRootGroup()
	{
		return groupsById[MenuGroupId.Empty];
	}

	private sealed class MenuGroup : IWpfMenuItemGroup
	{
		private WpfMenuItemControlFactory<TDataContext> parent;
		private readonly ItemsControl menuItem;
		private readonly IMenuDataContextSource<TDataContext> menuDataContextSource;
		public MenuGroup(WpfMenuItemControlFactory<TDataContext> parent, ItemsControl menuItem, IMenuDataContextSource<TDataContext> menuDataContextSource)
		{
			this.parent = parent;
			this.menuItem = menuItem;
			this.menuDataContextSource = menuDataContextSource;
			visible = true;
		}

		private bool visible;

		bool IWpfMenuItemGroup.Visible
		{
			get => visible;
			set
			{
				this.visible = value;
				// Hidden keeps the group's space in the layout, while item controls below use
				// Collapsed.
				menuItem.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
			}
		}

		IWpfMenuItemControl IWpfMenuItemGroup.AddControl(string text, object icon, IWpfMenuCallback callback)
		{
			var item = parent.GetMenuItem(text);
			// The data context is fetched when the user clicks, not when the control is added.
			item.Click += (s, e) => callback.Click(menuDataContextSource.GetCurrentDataContext());
			menuItem.Items.Add(item);
			return new MenuControl(item);
		}

		IWpfMenuItemGroup IWpfMenuItemGroupFactory.GetGroup(MenuGroupId groupId, string text, object? icon)
		{
			return parent.GetOrAdd(menuItem, groupId, text, icon);
		}

		void IWpfMenuItemGroup.SetText(string text)
		{
			// Only header-bearing controls take text; for the root menu, which is not a
			// HeaderedItemsControl, this does nothing.
			if (menuItem is HeaderedItemsControl h)
			{
				h.Header = text;
			}
		}
	}
	private sealed class MenuControl : IWpfMenuItemControl
	{
		private readonly MenuItem menuItem;
		public MenuControl(MenuItem menuItem)
		{
			this.menuItem = menuItem;
		}

		private bool visible = true;
		private bool enabled = true;

		bool IWpfMenuItemControl.Visible
		{
			get => visible;
			set
			{
				this.visible = value;
				menuItem.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			}
		}

		bool IWpfMenuItemControl.Enabled
		{
			get => enabled;
			set
			{
				this.enabled = value;
				menuItem.IsEnabled = value;
			}
		}

		void IWpfMenuItemControl.SetText(string text)
		{
			menuItem.Header = text;
		}
	}
}
