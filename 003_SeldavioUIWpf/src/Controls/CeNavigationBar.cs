/*
 * Builds a vertical navigation strip inside a scrolling view, with optional fixed-size images at
 * the top, a group of buttons anchored under them, and a second group placed after a stretching
 * row. Set takes the wanted items and drops duplicate texts. It then either keeps the existing
 * CeNavigationBarButton instances or rebuilds both groups, and marks at most one button as
 * selected. The buttonsByText map links these steps: it is keyed by item text and keeps each item
 * beside its button, so the next Set call can compare against it.
 */
using Seldavio.Toolbox.Logging;
using Seldavio.UI.Wpf.Themes;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavio.UI.Wpf.Controls;

public sealed class CeNavigationBar : ContentControl
{
	/// <summary>
	/// Fixed width that every CeNavigationBarButton assigns to itself.
	/// </summary>
	public const double WIDTH = 118;

	private static readonly ILogger logger = Logger.GetLogger<CeNavigationBar>();
	/// <summary>
	/// Holds the items from the last rebuild, which Set uses to decide whether the buttons can be
	/// reused.
	/// </summary>
	private readonly Dictionary<string, ItemContainer> buttonsByText = new();
	private readonly StackPanel upperStackPanel;
	private readonly StackPanel lowerStackPanel;

	public CeNavigationBar(IReadOnlyList<BitmapSource> topImages)
	{
		Focusable = false;
		Grid grid = new()
		{
			Background = WpfStylist.VisualTheme.GetStyle(CeVisualElement.Navigation)
									.ColorMap.Get(WpfControlState.Default)
									.Background.ToBrush(),
			Focusable = false
		};
		int btnSize = 50;
		// Each top image takes a 50x50 slot, so two images give a 100-high row.
		int topHeight = topImages.Count * btnSize;
		// A 15-high spacer appears above the images only when there are images; with none, both of
		// the first two rows collapse to zero.
		grid.RowDefinitions.Add(new RowDefinition
		{
			MaxHeight = topImages.Count > 0 ? 15 : 0,
			MinHeight = topImages.Count > 0 ? 15 : 0
		});
		grid.RowDefinitions.Add(new RowDefinition
		{
			MaxHeight = topHeight,
			MinHeight = topHeight
		});
		grid.RowDefinitions.Add(new RowDefinition
		{
			MaxHeight = 15,
			MinHeight = 15
		});
		grid.ColumnDefinitions.Add(new ColumnDefinition
		{
			Width = new GridLength(1, GridUnitType.Star)
		});
		// Rows 3 to 5: the upper group sits in an Auto row and the lower group in another, with
		// the Star row between them taking leftover space.
		grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Auto) });
		grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });
		grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Auto) });
		StackPanel topImagesStack = grid.AddElement(new StackPanel
		{
			Orientation = Orientation.Vertical,
			MaxHeight = topHeight,
			MinHeight = topHeight,
			Focusable = false
		}, 0, 1, 1, 1);
		foreach (var topImage in topImages)
		{
			Image image = new()
			{
				Source = topImage,
				Stretch = Stretch.Uniform,
				Focusable = false
			};
			image.MaxHeight = btnSize;
			image.MinHeight = btnSize;
			image.MaxWidth = btnSize;
			image.MinWidth = btnSize;
			topImagesStack.Children.Add(image);
		}
		upperStackPanel = grid.AddElement(new StackPanel
		{
			Orientation = Orientation.Vertical,
			MinWidth = btnSize,
			VerticalAlignment = VerticalAlignment.Top,
			Focusable = false
		}, 0, 3, 1, 1);
		lowerStackPanel = grid.AddElement(new StackPanel
		{
			Orientation = Orientation.Vertical,
			MinWidth = btnSize,
			VerticalAlignment = VerticalAlignment.Top,
			Focusable = false
		}, 0, 5, 1, 1);

		// Wrapping the grid allows vertical scrolling once the buttons outgrow the available
		// height.
		ScrollViewer scrollViewer = new()
		{
			VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
			HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
			Focusable = false
		};
		scrollViewer.Content = grid;
		Content = scrollViewer;
		MinWidth = btnSize;
		MinHeight = btnSize * 2;
		Background = Brushes.Black;
	}

	public void Set(IReadOnlyList<INavbarItem> items)
	{
		// A null Text is grouped under the empty string. GroupBy keeps the order in which each
		// text first appears, so the kept item is the earliest one with that text.
		var groups = items.GroupBy(x => x.Text ?? string.Empty).ToArray();
		foreach (var group in groups.Where(x => x.Count() > 1))
		{
			logger.Warning($"Multiple navigation items share the text \"{group.Key}\". Only the first will be available");
		}
		items = groups.Select(x => x.First()).ToArray();
		// The buttons are rebuilt only when the set of texts or any HasChangeIndicator differs.
		// Other changes, such as Enabled, Icon or Alignment, leave the existing buttons in place
		// with their earlier values.
		if (items.Count != buttonsByText.Count
			|| items.Any(x => !buttonsByText.ContainsKey(x.Text))
			|| items.Any(x => buttonsByText.ContainsKey(x.Text) && buttonsByText[x.Text].Item.HasChangeIndicator != x.HasChangeIndicator)
			)
		{
			buttonsByText.Clear();
			upperStackPanel.Children.Clear();
			lowerStackPanel.Children.Clear();
			foreach (var item in items)
			{
				CeNavigationBarButton button = new(item);
				(item.Alignment == NavbarAlignmentEnum.Top ? upperStackPanel : lowerStackPanel).Children.Add(button);
				ItemContainer container = new(item, button);
				buttonsByText[item.Text] = container;
			}
		}
		// Only the first selected item gets the mark: for A(selected), B(selected), A is selected
		// and B is cleared.
		bool hadSelected = false;
		foreach (INavbarItem item in items)
		{
			buttonsByText[item.Text].Button.Selected = item.Selected && !hadSelected;
			hadSelected = hadSelected || item.Selected;
		}
	}

	private sealed record ItemContainer(INavbarItem Item, CeNavigationBarButton Button);

	/// <summary>
	/// Class describing the data passed to the Navigation-Item callback
	/// </summary>
	/// <param name="Element">Rerefence to the standard-UI-Element representing the clicked item</param>
	/// <param name="Args">Mouse click event data (null when triggered via the keyboard)</param>
	/// <param name="Item">source navigation item (may contain addition information required for chouces action in other parts of the application)</param>
	public sealed record NavbarCallbackData(FrameworkElement Element, MouseButtonEventArgs Args, INavbarItem Item);
}
