/*
 * Draws one navigation entry, showing the item's icon above its text, with an optional change
 * marker and a left bar when the entry is selected. A proxy of three state handlers recolours the
 * background, the text and the icon together whenever the Selected or Enabled state changes.
 * Clicks go through ButtonBehaviour and the Space key goes through KeyUp. Both reach item.Callback
 * only while the button is enabled, and keyboard presses pass null mouse data.
 */
using Seldavio.UI.Wpf.Imaging;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Seldavio.UI.Wpf.Controls;

public sealed class CeNavigationBarButton : ContentControl
{
	private readonly IWpfStateHandler stateHandler;
	private readonly Border outerBorder;
	private readonly ICeElementStyle textStyle;
	private readonly ButtonBehaviour buttonBehaviour;
	/// <summary>
	/// Starts from the item's values but is afterwards changed only through the Selected and
	/// Enabled setters.
	/// </summary>
	private bool selected = false;
	private bool enabled = true;
	private readonly INavbarItem item;

	public CeNavigationBarButton(INavbarItem item)
	{
		selected = item.Selected;
		enabled = item.Enabled;
		this.item = item;
		Width = CeNavigationBar.WIDTH;
		Border innerBorder = new()
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			HorizontalAlignment = HorizontalAlignment.Stretch,
		};

		Grid innerGrid = new()
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			HorizontalAlignment = HorizontalAlignment.Stretch,
		};
		innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
		// The icon row is fixed at 48, matching the 48-pixel bitmaps. The text row grows from 26
		// to 52 so that wrapped text fits.
		innerGrid.RowDefinitions.Add(new RowDefinition { MinHeight = 48, MaxHeight = 48 });
		innerGrid.RowDefinitions.Add(new RowDefinition { MinHeight = 26, MaxHeight = 52 });

		Image innerImage = innerGrid.AddElement(
			new Image { Stretch = Stretch.Uniform },
			row: 0, column: 0);

		// The marker shares the icon cell and is aligned to its top-right corner, so it overlays
		// the icon instead of taking its own row.
		if (item.HasChangeIndicator)
		{
			innerGrid.AddElement(
				new Image { Source = IconResources.GetIcon(IconEnum.Error)?.GetBitmap(48, Brushes.Orange.Color), Width = 20, Height = 20, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 0, 10, 0) },
				row: 0, column: 0);
		}

		MinHeight = 80;
		MinWidth = 55;
		MaxHeight = 106;
		MinHeight = 55;
		Margin = new Thickness(3, 7, 3, 7);
		CeTextBlock textblock = innerGrid.AddElement(new CeTextBlock(CeVisualElement.NavigationButtonText, item.Text)
		{
			VerticalAlignment = VerticalAlignment.Stretch,
			HorizontalAlignment = HorizontalAlignment.Stretch,
			TextAlignment = TextAlignment.Center,
			TextWrapping = TextWrapping.Wrap,
		}, row: 1, column: 0);

		ICeElementStyle innerStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.NavigationButton);

		innerBorder.SetMaxMinSize(innerStyle);
		innerBorder.CornerRadius = new CornerRadius(innerStyle.Layout.CornerRadius);
		innerBorder.BorderBrush = innerStyle.Layout.BorderBrush;
		innerBorder.BorderThickness = new Thickness(innerStyle.Layout.BorderThickness);
		innerBorder.Child = innerGrid;
		this.outerBorder = new Border { Child = innerBorder };

		textStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.NavigationButtonText);
		// All three handlers watch innerBorder. The icon bitmap is regenerated in the text
		// foreground colour, so the icon and the label change colour together.
		stateHandler = new WpfProxyStateHandler([
			new WpfStateHandler(innerBorder, innerStyle, bp => innerBorder.Background = bp.Background.ToBrush()),
			new WpfStateHandler(innerBorder, textStyle, bp => textblock.Foreground = bp.Foreground.ToBrush()),
			new WpfStateHandler(innerBorder, textStyle, bp => innerImage.Source = item.Icon?.GetBitmap(48, bp.Foreground))
			])
		{
			Selected = selected,
			Enabled = enabled
		};
		this.outerBorder.Cursor = Cursors.Hand;
		// Applies the initial colours; without this the border, text and icon would stay blank
		// until the first state change.
		stateHandler.UpdateState(false);
		buttonBehaviour = new ButtonBehaviour(this.outerBorder,
			stateHandler,
			e =>
			{
				if (enabled) item.Callback?.Invoke(new CeNavigationBar.NavbarCallbackData(this.outerBorder, e, item));
			},
			null, null);
		KeyUp += (s, e) =>
		{
			if (enabled && e.Key == Key.Space)
			{
				// Refreshes the visual state before the callback, the same as the click path does,
				// and passes null Args to show that the keyboard triggered it.
				stateHandler.UpdateState(false);
				item.Callback?.Invoke(new CeNavigationBar.NavbarCallbackData(this.outerBorder, null, item));
			}
		};
		UpdateSelected();
		Content = this.outerBorder;
	}

	/// <summary>
	/// A selected button gets a 2-pixel left bar in the text style's Selected foreground colour,
	/// and any other button gets no border.
	/// </summary>
	private void UpdateSelected()
	{
		if (selected)
		{
			outerBorder.BorderThickness = new Thickness(2, 0, 0, 0);
			outerBorder.BorderBrush = textStyle.ColorMap.Get(WpfControlState.Selected).Foreground.ToBrush();
		}
		else
		{
			outerBorder.BorderThickness = new Thickness(0, 0, 0, 0);
			outerBorder.BorderBrush = Brushes.Transparent;
		}
	}

	public bool Selected
	{
		get => selected;
		// Setting the current value does nothing. A real change keeps the state handler's colours
		// and the left bar in step.
		set
		{
			if (value != selected)
			{
				selected = value;
				stateHandler.Selected = value;
				UpdateSelected();
			}
		}
	}

	public bool Enabled
	{
		get => enabled;
		// Only the state handler is told about the change; the callbacks read the enabled field
		// directly, so they stop as soon as the field turns false.
		set
		{
			if (value != enabled)
			{
				enabled = value;
				stateHandler.Enabled = value;
			}
		}
	}
}
