/*
 * Shows a topmost progress dialog that any thread can feed through SetText, while a dispatcher
 * timer on the window's thread copies the latest state into the controls. SetText only queues text
 * and records the percentage under a lock. The timer drains the queue into a rolling list of at
 * most 16 lines and shows or hides the progress bar. Closing the window stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf.Themes;

namespace Seldavio.UI.Wpf {
	public sealed class ProgressWindow : Window, IFeedback {
		private readonly DispatcherTimer timer;
		private readonly List<string> messageQueue = new List<string>();
		private readonly object lockObject = new object();
		private int? percentDone;

		public ProgressWindow(string title) {
			this.WindowState = WindowState.Normal;
			this.Topmost = true;
			this.WindowStyle = WindowStyle.SingleBorderWindow;
			this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			this.ShowInTaskbar = false;
			this.Width = 780;
			this.Height = 440;

			Grid grd;
			this.Content = (grd = new Grid());
			grd.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
			grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
			// Rows: title sized to content, message text filling the remaining height, progress
			// bar sized to content.
			grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(100, GridUnitType.Star) });
			grd.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

			grd.AddElement(new TextBlock() {
				Margin = new Thickness(30, 28, 30, 5),
				Foreground = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_064).ToBrush(),
				FontFamily = new FontFamily("Segoe UI"),
				FontSize = 17,
				Text = title,
			}, 0, 0, 1, 1);
			TextBlock tb;
			grd.AddElement(tb = new TextBlock() {
				Margin = new Thickness(30, 10, 30, 20),
				Foreground = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.GRAY_SCALE_064).ToBrush(),
				FontFamily = new FontFamily("Segoe UI"),
				FontSize = 12,
				TextWrapping = TextWrapping.Wrap,
			}, 0, 1, 1, 1);
			ProgressBar progressBar;
			grd.AddElement(progressBar = new ProgressBar() {
				Height = 22,
				Maximum = 100,
				Minimum = 0,
				Foreground = WpfStylist.VisualTheme.ColorPalette.GetColor(ColorPaletteEnum.BLUE).ToBrush()
			}, 0, 2, 1, 1);

			this.timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(0.2) };
			string[] currentMessages = new string[0];
			timer.Tick += (s, e) => {
				lock (lockObject) {
					if (this.messageQueue.Count > 0) {
						var ar = new List<string>();
						// Merges the shown lines with the queued ones, dropping consecutive
						// repeats: shown [a, b] plus queued [b, c] gives [a, b, c].
						foreach (var s2 in currentMessages.Concat(this.messageQueue)) {
							if (ar.Count == 0 || ar.Last() != s2) {
								ar.Add(s2);
							}
						}
						this.messageQueue.Clear();
						currentMessages = ar.ToArray();
						// Keeps only the newest 16 lines, so 20 merged lines drop the first 4.
						if (currentMessages.Length > 16) {
							currentMessages = currentMessages.Skip(currentMessages.Length - 16).ToArray();
						}
						tb.Text = string.Join(Environment.NewLine, currentMessages);
					}
					// A null percentage hides the bar; otherwise the bar shows the last value
					// passed to SetText.
					if (this.percentDone != null) {
						progressBar.SetVisibility(true);
						progressBar.Value = (int)this.percentDone;
					}
					else {
						progressBar.SetVisibility(false);
					}
				}
			};
			this.timer.Start();
		}

		public void SetText(string text, int? percentDone) {
			lock (this.lockObject) {
				// Only the last queued text is compared; a repeat of a line the timer already
				// drained is caught by the merge in the tick handler instead.
				if (messageQueue.Count == 0 || messageQueue.Last() != text) {
					this.messageQueue.Add(text);
				}
				// The percentage is overwritten on each call, so the timer only sees the most
				// recent value.
				this.percentDone = percentDone;
			}
		}

		protected override void OnClosed(EventArgs e) {
			timer.Stop();
			base.OnClosed(e);
		}
	}
}
