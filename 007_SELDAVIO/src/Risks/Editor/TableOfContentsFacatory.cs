/*
 * Builds the WPF table-of-contents panel for the risk editor from an ITableOfContents model.
 * Create resolves the translator and link manager and hands them to TOC. TOC is a two-column grid:
 * the left cell holds a fixed-width scrolling list, and the right cell holds two stacked buttons
 * that set the model's ExpandState. On every model property change TOC shows either the list with
 * the collapse button or only the expand button, and it builds the item tree the first time it
 * expands. TOCBlock renders one level of items as clickable rows, nests a TOCBlock under each item
 * that has children, and restyles the rows whenever an item changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;
using Seldavio.UI.Wpf.ApplicationLinking;
using Seldavio.UI.Wpf.Controls;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.Risks.Editor;

[AutoRegister]
public sealed class TableOfContentsFacatory : ITableOfContentsFacatory {
	public TableOfContentsFacatory(IC<IUITranslator> translator, IC<IWpfApplicationLinkManager> linkManager) {
		this.translator = translator;
		this.linkManager = linkManager;
	}

	/// <summary>
	/// Both dependencies are resolved on every call, so each control receives the instances
	/// available when it is created.
	/// </summary>
	ITableOfContentsControl ITableOfContentsFacatory.Create(ITableOfContents tableOfContents) =>
		new TOC(tableOfContents, translator.Instance, linkManager.Instance);

	private sealed class TOC : Border, ITableOfContentsControl {
		public TOC(ITableOfContents tableOfContents, IUITranslator translator,
			IWpfApplicationLinkManager linkManager) {
			var content = new Grid {
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Stretch
			};

			// Column 0 holds the list and column 1 the toggle buttons. Both columns size to their
			// content, so collapsing the list shrinks the panel to the button width.
			content.ColumnDefinitions.Add(new ColumnDefinition {
				Width = new GridLength(1, GridUnitType.Auto)
			});
			content.ColumnDefinitions.Add(new ColumnDefinition {
				Width = new GridLength(1, GridUnitType.Auto)
			});

			content.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(1, GridUnitType.Star)
			});

			Child = content;

			var style = WpfStylist.VisualTheme.GetStyle(CeVisualElement.TableOfContents);
			// The background is the theme's default-state color for the table-of-contents element,
			// read once at construction.
			Background = style.ColorMap.Get(WpfControlState.Default).Background.ToBrush();

			// MinWidth and MaxWidth are both WIDTH, which pins the list column at 430 units
			// whatever the item text.
			var leftGrid = content.AddElement(
				new Grid {
					MaxWidth = WIDTH,
					MinWidth = WIDTH,
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch
				},
				0, 0
			);

			leftGrid.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(1, GridUnitType.Auto)
			});

			leftGrid.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(1, GridUnitType.Star)
			});

			leftGrid.ColumnDefinitions.Add(new ColumnDefinition {
				Width = new GridLength(1, GridUnitType.Star)
			});

			// The scroll viewer sits in row 1, and the auto-sized row 0 stays empty. Horizontal
			// scrolling is off, so long item text wraps instead of widening the list.
			var scrollViewer = leftGrid.AddElement(
				new ScrollViewer {
					VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
					HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch
				},
				0, 1
			);

			var stackPanel = new StackPanel {
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Stretch,
				Orientation = Orientation.Vertical
			};
			scrollViewer.Content = stackPanel;

			// Both buttons share cell (column 1, row 0), and SetState makes only one of them
			// visible at a time. Hidden keeps the column's width when the buttons swap.
			var expandButton = content.AddElement(
				new CeVerticalButton(
					new VerticalButtonController(
						style,
						"Innehållsförteckning¤".ToTranslatable().Translate(translator),
						IconResources.GetIcon(IconEnum.HistoryBack),
						() => tableOfContents.ExpandState = ExpandStateEnum.Expanded
					) {
					}
				) {
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Stretch
				},
				1, 0
			);

			var collapseButton = content.AddElement(
				new CeVerticalButton(
					new VerticalButtonController(
						style,
						"Innehållsförteckning¤".ToTranslatable().Translate(translator),
						IconResources.GetIcon(IconEnum.HistoryForward),
						() => tableOfContents.ExpandState = ExpandStateEnum.Collapsed
					) {
					}
				) {
					VerticalAlignment = VerticalAlignment.Top,
					HorizontalAlignment = HorizontalAlignment.Stretch
				},
				1, 0
			);

			// Any property change on the model reruns SetState, not only a change of ExpandState.
			tableOfContents.PropertyChanged += (s, e) => { SetState(); };

			// Run once up front so that the initial visibility matches the model before any change
			// is raised.
			SetState();

			void SetState() {
				if (tableOfContents.ExpandState == ExpandStateEnum.Expanded) {
					// The item tree is built on the first expansion only and is kept for later
					// expansions; nothing here rebuilds it.
					if (stackPanel.Children.Count == 0) {
						// The root predicate always returns true, so top-level rows are enabled
						// only by their own flag.
						var block = new TOCBlock(tableOfContents.Items, 0, style, translator, () => true,
							linkManager);
						block.UpdateState();
						stackPanel.Children.Add(block);
					}

					expandButton.Visibility = Visibility.Hidden;
					leftGrid.Visibility = Visibility.Visible;
					collapseButton.Visibility = Visibility.Visible;
				} else {
					expandButton.Visibility = Visibility.Visible;
					leftGrid.Visibility = Visibility.Collapsed;
					collapseButton.Visibility = Visibility.Hidden;
				}
			}
		}

		FrameworkElement ITableOfContentsControl.Element => this;
	}

	/// <summary>
	/// Holds one nesting level. Each item becomes a border row, followed directly by a nested
	/// TOCBlock for its children, so the rows appear in depth-first order.
	/// </summary>
	private sealed class TOCBlock : StackPanel {
		public TOCBlock(
			IReadOnlyList<ITableOfContentsItem> items,
			int indent,
			ICeElementStyle style,
			IUITranslator translator,
			Func<bool> getIsParentEnabled,
			IWpfApplicationLinkManager linkManager
		) {
			this.getIsParentEnabled = getIsParentEnabled;

			foreach (var item in items) {
				// Each level indents by 15 units. At indent 2 the border gets a left margin of 30
				// and a MaxWidth of 430 - 30 - 44 = 356.
				var indentWidth = 15 * indent;

				var grid = new Grid {
					VerticalAlignment = VerticalAlignment.Stretch,
					HorizontalAlignment = HorizontalAlignment.Stretch
				};

				grid.RowDefinitions.Add(new RowDefinition());

				grid.ColumnDefinitions.Add(new ColumnDefinition {
					Width = new GridLength(1, GridUnitType.Star)
				});

				grid.ColumnDefinitions.Add(new ColumnDefinition {
					Width = new GridLength(1, GridUnitType.Auto)
				});

				var textBlock = grid.AddElement(
					new TextBlock {
						Text = item.Text.Translate(translator),
						HorizontalAlignment = HorizontalAlignment.Stretch,
						TextWrapping = TextWrapping.Wrap
					},
					0, 0
				);

				textBlock.SetFontAndForeground(style);
				textBlock.Margin = new Thickness(8, 5, 8, 5);

				var border = new Border {
					Margin = new Thickness(indentWidth, 0, 0, 0),
					Child = grid,
					CornerRadius = new CornerRadius(4),
					MaxWidth = WIDTH - indentWidth - 44
				};

				// Items with alert flags get a 22x22 viewer in the auto-width second column,
				// beside the wrapping text.
				if (item.AlertFlags is not null) {
					grid.AddElement(
						new AlertFlagViewer(item.AlertFlags) {
							VerticalAlignment = VerticalAlignment.Top,
							HorizontalAlignment = HorizontalAlignment.Center,
							Margin = new Thickness(5, 5, 3, 0)
						},
						1, 0
					)
						.SetExactSize(22, 22);
				}

				var stateHandler = new StateHandler(style, textBlock, border, item);

				// Paints the initial unpressed colors before the click behaviour is attached.
				stateHandler.UpdateState(false);
				// The behaviour object is not kept. A click asks the link manager to open the
				// item's target and then marks the item selected.
				var _ = new ButtonBehaviour(
					border,
					stateHandler,
					e => {
						linkManager.HandleLink(item.Target);
						item.Selected = true;
					}
				);

				stateHandler.Enabled = item.Enabled;

				// A change on any item refreshes this whole level and, through UpdateState, every
				// nested level below it.
				item.PropertyChanged += (object? s, PropertyChangedEventArgs e) => { UpdateState(); };

				stateHandlers.Add(new ItemAndState(item, stateHandler));

				Children.Add(border);

				// The child block's predicate closes over the item, so a disabled parent disables
				// its whole subtree at the next update.
				if (!CollectionUtil.IsNullOrEmpty(item.Children)) {
					Children.Add(new TOCBlock(
						item.Children,
						indent + 1,
						style,
						translator,
						() => item.Enabled,
						linkManager
					)
					);
				}
			}

			UpdateState();
		}

		/// <summary>
		/// Example: if the parent predicate is true and an item has Enabled false, that row is
		/// disabled. Its child block's predicate then returns false, so every descendant is
		/// disabled even when its own flag is true.
		/// </summary>
		public void UpdateState() {
			var enabled = getIsParentEnabled.Invoke();
			foreach (var (item, stateHandler) in stateHandlers) {
				stateHandler.Enabled = enabled && item.Enabled;
				stateHandler.Selected = item.Selected;
				// The row is repainted with its current pressed state, so a refresh during a press
				// keeps the pressed look.
				stateHandler.UpdateState(stateHandler.IsPressed);
			}

			foreach (var child in this.GetChildren().OfType<TOCBlock>()) {
				child.UpdateState();
			}
		}

		private sealed record ItemAndState(ITableOfContentsItem Item, WpfStateHandler StateHandler);

		/// <summary>
		/// Ties the generic state handler to one row. The base passes in the color pair for the
		/// current state, and SetState applies it to the text and the border.
		/// </summary>
		private sealed class StateHandler : WpfStateHandler {
			public StateHandler(
				ICeElementStyle style,
				TextBlock textBlock,
				Border border,
				ITableOfContentsItem item
			) : base(border, style, cp => SetState(cp, textBlock, border, item, style)) { }

			private static void SetState(
				ColorPair colorPair,
				TextBlock textBlock,
				Border border,
				ITableOfContentsItem item,
				ICeElementStyle style
			) {
				textBlock.Foreground = colorPair.Foreground.ToBrush();
				border.Background = colorPair.Background.ToBrush();
				// The italic style and the tighter margin follow the item's own Enabled flag,
				// while the colors come from the pair the base passes in.
				if (item.Enabled) {
					textBlock.Margin = new Thickness(8, 5, 8, 5);
					textBlock.FontStyle = style.Font.Style;
				} else {
					textBlock.Margin = new Thickness(8, 1, 8, 1);
					textBlock.FontStyle = FontStyles.Italic;
				}
			}
		}

		/// <summary>
		/// Evaluated on every UpdateState, so it always reflects the parent item's current flag.
		/// </summary>
		private readonly Func<bool> getIsParentEnabled;

		/// <summary>
		/// Holds one entry per item of this level, in item order; nested levels keep their own
		/// lists.
		/// </summary>
		private readonly List<ItemAndState> stateHandlers = new();
	}

	private readonly IC<IUITranslator> translator;
	private readonly IC<IWpfApplicationLinkManager> linkManager;

	/// <summary>
	/// The list width in device-independent units. Item borders subtract their indent and 44 units
	/// from it.
	/// </summary>
	private const float WIDTH = 430;
}
