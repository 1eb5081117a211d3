/*
 * Builds a rounded WPF search box: a text field with a search icon, a placeholder hint and a clear
 * button, which queries the controller's search source and lists results in a popup beneath it.
 * Each text change or focus gain restarts a 0.3 second timer. When it fires, the trimmed text
 * becomes a SearchCommand, which is searched only if no popup is open or the command differs from
 * the last one. Results that arrive for a command that is no longer the latest are dropped. The
 * popup groups hits by context and highlights matched ranges, and clicking a hit hands its target
 * to the link manager and then closes the popup.
 */
using Seldavio.Document.Model;
using Seldavio.Globalization;
using Seldavio.Services.Searching;
using Seldavio.Toolbox;
using Seldavio.Toolbox.Collections;
using Seldavio.Toolbox.IOC;
using Seldavio.Toolbox.Objects;
using Seldavio.UI.Wpf.ApplicationLinking;
using Seldavio.UI.Wpf.Layout;
using Seldavio.UI.Wpf.Resources;
using Seldavio.UI.Wpf.Themes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;

namespace Seldavio.UI.Wpf.Controls; 

[AutoRegister]
public sealed class SearchTextBoxFactory : ISearchTextBoxFactory {
    private IC<IUITranslator> translator;
    private IC<IWpfApplicationLinkManager> linkManager;

    public SearchTextBoxFactory(IC<IUITranslator> translator, IC<IWpfApplicationLinkManager> linkManager) {
        this.translator = translator;
        this.linkManager = linkManager;
    }

    /// <summary>
    /// Every call builds a new, independent search box bound to the given controller; the factory
    /// keeps no reference to the boxes it returns.
    /// </summary>
    ISearchTextBox ISearchTextBoxFactory.Create(ISearchTextBoxController controller) {
        return new SearchTextBox(translator.Instance, linkManager.Instance, controller);
    }

    /// <summary>
    /// The box is itself the rounded Border; its single-row grid has three columns: the auto-sized
    /// search icon, the star-sized text area and the auto-sized clear button.
    /// </summary>
    private sealed class SearchTextBox : Border, ISearchTextBox {
        private readonly IUITranslator translator;
        private readonly IWpfApplicationLinkManager linkManager;
        private readonly ISearchTextBoxController controller;
        private readonly TextBox textBox;
        private readonly DispatcherTimer timer;
        /// <summary>
        /// Null whenever no results are shown; a popup that has closed is replaced by a new one
        /// rather than reopened.
        /// </summary>
        private ResultPopup popup;
        /// <summary>
        /// Holds the command most recently searched; it is used both to skip repeating a search
        /// while its results are open and to discard results from superseded searches.
        /// </summary>
        private SearchCommand lastSearchCommand = SearchCommand.Empty;
        private readonly ButtonBehaviour buttonBehaviour;
        /// <summary>
        /// Debounce delay, so that typing several characters in quick succession triggers only one
        /// search, 0.3 s after the last keystroke.
        /// </summary>
        private static readonly TimeSpan SEARCH_AFTER_CHANGE_TIME = TimeSpan.FromSeconds(0.3);
        public SearchTextBox(IUITranslator translator, IWpfApplicationLinkManager linkManager, ISearchTextBoxController controller) {
            this.translator = translator;
            this.linkManager = linkManager;
            this.controller = controller;

            Grid grid = new Grid {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch
            };

            var theme = WpfStylist.VisualTheme.GetStyle(CeVisualElement.SearchTextBox);
            Background = theme.ColorMap.Get(WpfControlState.Default).Background.ToBrush();
            CornerRadius = new CornerRadius(12);

            Child = grid;
            Margin = new Thickness(6);
            MinHeight = 32;

            grid.RowDefinitions.Add(new RowDefinition {
                Height = new GridLength(1, GridUnitType.Star)
            });
            //Icon
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = new GridLength(1, GridUnitType.Auto)
            });
            //textbox
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = new GridLength(1, GridUnitType.Star)
            });
            //X
            grid.ColumnDefinitions.Add(new ColumnDefinition {
                Width = new GridLength(1, GridUnitType.Auto)
            });

            // Created disabled; only the TextChanged and GotFocus handlers start it, and
            // Timer_Tick stops it again, so it fires once per burst of input.
            timer = new DispatcherTimer() {
                Interval = SEARCH_AFTER_CHANGE_TIME,
                IsEnabled = false
            };
            timer.Tick += Timer_Tick;

            // The text box shares its grid cell with the hint text block below; its transparent
            // background lets the themed Border show through, and the transparent brush still
            // receives mouse clicks.
            textBox = grid.AddElement(new TextBox {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Style = null,
                TextWrapping = TextWrapping.NoWrap,
                AcceptsReturn = false,
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                BorderThickness = new Thickness(0),
            }, 1, 0, 1, 1);
            textBox.FontFamily = theme.Font.Family;
            textBox.FontSize = theme.Font.Size;
            // Bold is forced here regardless of the theme, while the hint uses the theme's own
            // weight.
            textBox.FontWeight = System.Windows.FontWeights.Bold;
            textBox.FontStyle = theme.Font.Style;
            textBox.Foreground = theme.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush();
            textBox.Margin = new Thickness(2, 7, 2, 2);
            textBox.BorderThickness = new Thickness(0);
            textBox.Background = StylistExtensions.ToBrush(Colors.Transparent);


            // Placeholder drawn in the same cell at half opacity; updateIcon shows it only while
            // the box is unfocused and empty.
            TextBlock hint = grid.AddElement(new TextBlock {
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Style = null,
                TextWrapping = TextWrapping.NoWrap,
                Background = Brushes.Transparent,
                Opacity = 0.5,
            }, 1, 0, 1, 1);
            hint.FontFamily = theme.Font.Family;
            hint.Foreground = theme.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush();
            hint.Margin = textBox.Margin;
            hint.FontSize = theme.Font.Size;
            hint.FontWeight = theme.Font.Weight;
            hint.FontStyle = System.Windows.FontStyles.Italic;
            // The hint is translated once at construction and is not updated if the translator's
            // language changes later.
            hint.Text = "Sök¤".ToTranslatable().Translate(translator);


            int iconSize = 24;
            var icon = grid.AddElement(new Image {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Source = IconResources.GetIcon(IconEnum.Search).GetBitmap(iconSize, theme.ColorMap.Get(WpfControlState.Default).Foreground),
                Margin = new Thickness(10, 0, 0, 0)
            }, 0, 0, 1, 1);
            // Only a single left click on the search icon moves focus into the text box; double
            // clicks and other buttons are ignored.
            icon.MouseUp += (s, e) => {
                if (e.ChangedButton == MouseButton.Left && e.ClickCount == 1) {
                    textBox.Focus();
                }
            };
            icon.Opacity = 0.5;
            icon.SetExactSize(iconSize, iconSize);

            var clear = grid.AddElement(new Image {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Source = IconResources.GetIcon(IconEnum.Close).GetBitmap(iconSize, theme.ColorMap.Get(WpfControlState.Default).Foreground),
                Margin = new Thickness(0, 0, 5, 0)
            }, 2, 0, 1, 1);
            clear.Opacity = 0.5;
            clear.SetExactSize(iconSize, iconSize);

            // Rebuilds the close icon bitmap in the foreground colour of the current state, so the
            // clear button follows hover and press colours.
            WpfStateHandler clearStateHandler = new WpfStateHandler(clear, theme, cp =>
                clear.Source = IconResources.GetIcon(IconEnum.Close).GetBitmap(iconSize, cp.Foreground)
            );
            clearStateHandler.UpdateState(false);
            // Emptying the text raises TextChanged, which restarts the timer; the next tick then
            // sees an empty command and closes the popup.
            buttonBehaviour = new ButtonBehaviour(clear, clearStateHandler, e => {
                textBox.Text = string.Empty;
            });

            // Recolours the whole box, the search icon, the text and the hint from the active
            // state's colour pair; updateIcon sets Selected from focus.
            var stateHandler = new WpfStateHandler(this, theme, cp => {
                Background = cp.Background.ToBrush();
                icon.Source = IconResources.GetIcon(IconEnum.Search).GetBitmap(iconSize, cp.Foreground);
                textBox.Foreground = cp.Foreground.ToBrush();
                hint.Foreground = cp.Foreground.ToBrush();
            });

            stateHandler.UpdateState(false);

            // Recomputes the visual state from focus and text. For example, when the box is
            // focused and empty, the hint and the clear button are both hidden; when it is
            // unfocused and holds text, the clear button shows and the hint stays hidden.
            Action updateIcon = () => {
                stateHandler.Selected = textBox.IsFocused;
                clear.SetVisibility(!string.IsNullOrEmpty(textBox.Text));
                hint.SetVisibility(!textBox.IsFocused && string.IsNullOrEmpty(textBox.Text));
                // The text box is kept above the hint so that clicks on the shared cell reach the
                // editable control.
                Panel.SetZIndex(textBox, 1);
                Panel.SetZIndex(hint, 0);
            };
            updateIcon();

            // Stop followed by Start resets the countdown, so each keystroke pushes the search
            // another 0.3 s into the future.
            textBox.TextChanged += (s, e) => {
                updateIcon();
                timer.Stop();
                timer.Start();
            };
            // A focus gain also schedules a search, so returning to a box that still holds text
            // reopens results after the popup was dismissed by an outside click.
            textBox.GotFocus += (s, e) => {
                updateIcon();
                timer.Stop();
                timer.Start();
            };
            textBox.LostFocus += (s, e) => {
                updateIcon();
            };
        }

        private void Timer_Tick(object sender, EventArgs e) {
            // The timer is stopped first so that each burst of input produces exactly one tick.
            timer.Stop();
            string text = textBox.Text.Trim();
            SearchCommand cm = SearchCommand.Create(text);
            // A search runs when there is no popup, when the popup has closed itself because
            // StaysOpen is false, or when the trimmed command differs from the last one. For
            // example, adding a trailing space to "abc" while results are open gives an equal
            // command, so no new search runs.
            if (popup == null || !popup.IsOpen || !SearchCommandComparer.Instance.Equals(cm, lastSearchCommand)) {
                lastSearchCommand = cm;
                if (cm.IsNullOrEmpty()) {
                    // ClosePopup resets lastSearchCommand to Empty, so it is set back to cm
                    // afterwards.
                    ClosePopup();
                    lastSearchCommand = cm;
                    return;
                }
                // In the result callback, cm is compared with lastSearchCommand, so that a slow
                // earlier search finishing after a newer one, or after the popup was closed,
                // cannot overwrite the current results.
                this.DoAsync(() => controller.SearchSource.Search(cm), res => {
                    if (SearchCommandComparer.Instance.Equals(cm, lastSearchCommand)) {
                        PopulatePopup(res, text);
                    }
                });
            }
        }

        private void PopulatePopup(IReadOnlyList<ISearchResult> result, string searchText) {
            // An open popup is reused and only its contents are replaced; otherwise a new one is
            // created, which opens and positions itself in its constructor.
            if (popup == null || !popup.IsOpen) {
                popup = new ResultPopup(translator, this);
            }
            popup.UpdateContent(result, searchText);
        }

        /// <summary>
        /// Besides hiding and forgetting the popup, this resets lastSearchCommand to Empty, so
        /// pending results for the old command fail the check in Timer_Tick's callback and are
        /// dropped.
        /// </summary>
        private void ClosePopup() {
            if (popup != null) {
                popup.IsOpen = false;
                popup.Visibility = Visibility.Collapsed;
                popup = null;
            }
            lastSearchCommand = SearchCommand.Empty;
        }

        /// <summary>
        /// The popup is placed under its parent box once, at construction; later moves of the box
        /// do not reposition an open popup.
        /// </summary>
        private sealed class ResultPopup : Popup {
            private readonly StackPanel stackPanel;
            private readonly ICeElementStyle backgroundStyle;
            private readonly ICeElementStyle contextStyle;
            private readonly ICeElementStyle itemStyle;
            private readonly ITranslator translator;
            private readonly SearchTextBox parent;
            /// <summary>
            /// The inner border has this margin on every side to leave room for its drop shadow.
            /// The vertical offset subtracts the same amount, so the visible border sits 5 px below
            /// the box: offset = top + height + 5 - 10, then add the 10 px margin.
            /// </summary>
            const double shadowSize = 10;

            /// <summary>
            /// Marks whether a text segment is a highlighted match, so the state handler can invert
            /// its colours.
            /// </summary>
            private sealed record HitTextBlock(TextBlock TextBlock, bool IsHit) {
            }

            public ResultPopup(ITranslator translator, SearchTextBox parent) {
                this.backgroundStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.SearchResult);
                this.contextStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.SearchResultContext);
                this.itemStyle = WpfStylist.VisualTheme.GetStyle(CeVisualElement.SearchResultItems);
                ScaleTransform scale = SeldavioServices.Get<IScaleTransformService>().GetScaleTransform();
                // The popup is slightly narrower than the box at minimum and may grow 400 px
                // wider. For example, a 300 px wide box gives MinWidth 280 and MaxWidth 680.
                MinWidth = parent.ActualWidth - 20;
                MaxWidth = 400 + parent.ActualWidth - 20;
                // The minimum height scales with the UI scale (ScaleY 1.5 gives 135), whereas the
                // 600 MaxHeight set below is not scaled.
                MinHeight = 90 * scale.ScaleY;
                StaysOpen = false;
                AllowsTransparency = true;
                // PointToScreen requires the box to be part of a displayed visual tree, which
                // holds when results arrive for a visible box.
                var parentPoint = parent.PointToScreen(new Point(0, 0));
                HorizontalOffset = parentPoint.X;
                VerticalOffset = parentPoint.Y + parent.ActualHeight + 5 - shadowSize;
                MaxHeight = 600;

                ScrollViewer scroll = new ScrollViewer() {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                };
                Border border = new Border {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    BorderBrush = backgroundStyle.ColorMap.Get(WpfControlState.Default).Foreground.ToBrush(),
                    BorderThickness = new Thickness(0.5),
                    CornerRadius = new CornerRadius(3),
                    Margin = new Thickness(shadowSize),
                    Background = backgroundStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush()
                };
                // This transparent outer holder carries the scale transform, so the shadow margin,
                // the border and the content all scale together.
                Border border2 = new Border {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = StylistExtensions.ToBrush(Colors.Transparent),
                    Child = border
                };

                border.Child = scroll;

                border.Effect = new DropShadowEffect {
                    BlurRadius = 5,
                    Color = Colors.Black,
                    Direction = 315,
                    ShadowDepth = 30d / 9d,
                    Opacity = 0.4,

                };
                stackPanel = new StackPanel {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Orientation = Orientation.Vertical,
                    Background = backgroundStyle.ColorMap.Get(WpfControlState.Default).Background.ToBrush()
                };
                scroll.Content = stackPanel;
                border2.LayoutTransform = scale;
                Child = border2;
                // The popup opens immediately; it stays empty until the caller runs UpdateContent.
                IsOpen = true;
                this.translator = translator;
                this.parent = parent;
            }

            public void UpdateContent(IReadOnlyList<ISearchResult> result, string searchText) {
                // Contents are rebuilt from scratch on every update, so nothing from a previous
                // result set remains.
                stackPanel.Children.Clear();
                // A null or empty result list shows a single translated message with the search
                // text substituted as its argument.
                if (result.IsNullOrEmpty()) {
                    TextBlock resultText = stackPanel.Add(new TextBlock {
                        Text = "\"[ARG0]\" gav inget sökresultat¤".ToTranslatable(searchText).Translate(translator),
                        VerticalAlignment = VerticalAlignment.Top,
                        HorizontalAlignment = HorizontalAlignment.Left,
                    });
                    resultText.SetFontAndForeground(backgroundStyle);
                    resultText.Margin = new Thickness(12);

                } else {
                    // GroupBy keeps contexts in order of first appearance. A null context is
                    // grouped with the empty one and gets no header, and a whitespace-only context
                    // forms its own group, also without a header.
                    foreach (var group in result.GroupBy(x => x.Context ?? string.Empty)) {
                        if (!string.IsNullOrWhiteSpace(group.Key)) {
                            var contextText = stackPanel.Add(new TextBlock {
                                Text = group.Key,
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                            });
                            contextText.SetFontAndForeground(contextStyle);
                            contextText.Margin = new Thickness(8, 9, 8, 2);

                        }
                        foreach (ISearchResult res in group) {
                            var btn = stackPanel.Add(new Border {
                                VerticalAlignment = VerticalAlignment.Top,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Margin = new Thickness(20, 1, 1, 1),
                                CornerRadius = new CornerRadius(3),
                            });
                            var sp = new StackPanel {
                                VerticalAlignment = VerticalAlignment.Stretch,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                Orientation = Orientation.Horizontal,
                                Margin = new Thickness(4)
                            };
                            btn.Child = sp;
                            //create textblocks for each part of the hit text
                            //so we can highlight the search terms
                            List<HitTextBlock> textblock = new List<HitTextBlock>();
                            int idx = 0;
                            // This splits HitText into plain and highlighted segments and relies
                            // on the ranges being ascending, non-overlapping and within the text.
                            // For example, "alpha beta" with a range from 6 to 10 gives the plain
                            // segment "alpha " and then the hit "beta"; idx ends at 10, which
                            // equals the length, so no tail is added.
                            foreach (var hitrange in res.HitTextHighlights) {
                                // A range that starts exactly at idx adds no empty plain segment
                                // before it.
                                if (idx < hitrange.From) {
                                    textblock.Add(new HitTextBlock(new TextBlock() {
                                        Text = res.HitText.Substring(idx, hitrange.From - idx)
                                    }, false));
                                    idx = hitrange.From;
                                }
                                textblock.Add(new HitTextBlock(new TextBlock() {
                                    Text = res.HitText.Substring(hitrange.From, hitrange.To - hitrange.From)
                                }, true));
                                idx = hitrange.To;
                            }
                            // Text after the last highlight, or the whole text when there are no
                            // highlights, becomes a final plain segment.
                            if (idx < res.HitText.Length) {
                                textblock.Add(new HitTextBlock(new TextBlock() {
                                    Text = res.HitText.Substring(idx)
                                }, false));
                            }
                            foreach (var tk in textblock) {
                                tk.TextBlock.FontFamily = itemStyle.Font.Family;
                                tk.TextBlock.FontSize = itemStyle.Font.Size;
                                tk.TextBlock.FontStyle = itemStyle.Font.Style;
                                tk.TextBlock.FontWeight = itemStyle.Font.Weight;
                                sp.Add(tk.TextBlock);
                            }

                            // This margin replaces the one set in the initializer above.
                            btn.Margin = new Thickness(20, 2, 8, 2);
                            // Highlighted segments swap the state's foreground and background, so
                            // matches appear inverted and stay readable in every state.
                            WpfStateHandler stateHandler = new WpfStateHandler(btn, itemStyle, cp => {
                                var bg = cp.Background.ToBrush();
                                var fg = cp.Foreground.ToBrush();
                                btn.Background = bg;
                                foreach (var tk in textblock) {
                                    if (tk.IsHit) {
                                        tk.TextBlock.Background = fg;
                                        tk.TextBlock.Foreground = bg;
                                    } else {
                                        tk.TextBlock.Background = bg;
                                        tk.TextBlock.Foreground = fg;
                                    }
                                }
                            });
                            stateHandler.UpdateState(false);
                            // A click hands the result's target to the link manager, and the popup
                            // is closed only in the callback that runs after the link has been
                            // handled.
                            new ButtonBehaviour(btn, stateHandler, e => {
                                parent.linkManager.HandleLink(res.Target).AddCallback(z => {
                                    parent.ClosePopup();
                                });
                            });
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Callers host the Border itself, which already contains the whole layout.
        /// </summary>
        FrameworkElement ISearchTextBox.Element => this;
        void ISearchTextBox.Clear() {
            SetText(string.Empty);
        }
        /// <summary>
        /// Null becomes an empty string and the text is trimmed. The assignment raises TextChanged,
        /// so setting text also schedules a search, and clearing it closes the popup on the next
        /// tick.
        /// </summary>
        public void SetText(string text) {
            this.textBox.Text = text?.Trim() ?? string.Empty;
        }
        /// <summary>
        /// The text is trimmed the same way as the text used to build search commands.
        /// </summary>
        string ISearchTextBox.GetText() {
            return textBox.Text.Trim();
        }
        /// <summary>
        /// Returns whether WPF actually moved focus to the inner text box.
        /// </summary>
        bool ISearchTextBox.SetFocus() {
            return this.textBox.Focus();
        }

    }
}
