/*
 * Shows a side-view diagram that computes a distance from three typed times, a height and a value
 * from horDValue, and draws the result scaled by mmPerPixel. Each text change or mouse drag on the
 * height bar runs horUpdate, which sums the times, checks the height against its range, computes
 * the distance and resizes the lines. The row of dots in raysCanvas is rebuilt only after
 * horDValue changes, which it marks through sensorNeedsUpdate. Invalid or out-of-range input ends
 * in the FormatException handler, which shows "?".
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;


namespace Seldavio.UserAid
{
	/// <summary>
	/// Interaction logic for S13855HorizontalControl.xaml
	/// </summary>
	public partial class S13855HorizontalControl : UserControl
	{
		/// <summary>
		/// Starts true so the first horUpdate builds the dots; horDValue_TextChanged sets it again
		/// and init_sensor_bg clears it.
		/// </summary>
		private bool sensorNeedsUpdate = true;
		private readonly double mmPerPixel;

		public S13855HorizontalControl()
		{
			this.InitializeComponent();
			mmPerPixel = (double)FindResource("mmPerPixel");
			horUpdate();

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				UpdateLanguage();
			}
		}

		#region Localization

		public void UpdateLanguage()
		{
			var tmsgs = SeldavioServices.Get<IUITranslator>();
			gbStopTime.Header = tmsgs.Translate("Stopptidsberäkning¤");
			tbTime1.Text = tmsgs.Translate("1. Sensor¤");
			tbTime2.Text = tmsgs.Translate("2. Logik¤");
			tbTime3.Text = tmsgs.Translate("3. Stopptid¤");
			tbTimeTotal.Text = tmsgs.Translate("Total stopptid¤") + ":";
			grpSensor.Header = tmsgs.Translate("Sensor¤");
			tbResolution.Text = tmsgs.Translate("Detekteringsförmåga¤") + ":";
			tbResolutionDesc.Text = tmsgs.Translate("mm (strålarnas täthet)¤");
			lbCDesc.Text = tmsgs.Translate("Horisontellt avstånd till riskområde¤") + ":";
			lbHeight.Text = tmsgs.Translate("Höjd över referensplan¤") + ":";
		}

		#endregion

		Point clickPoint;
		double origSize;

		/// <summary>
		/// Captures the mouse and remembers the press point and the line's starting length, which
		/// rectHorizontal_MouseMove measures the drag against.
		/// </summary>
		private void rectHorizontal_MouseDown(object sender, MouseButtonEventArgs e)
		{
			rectHorizontal.CaptureMouse();
			clickPoint = e.GetPosition(this);
			origSize = HLine.Length;
		}

		private static double stringToDoubleOrZero(string s)
		{
			// Blank or whitespace-only text counts as 0; other text goes to float.Parse, which
			// throws FormatException on bad input for the callers to catch.
			return s.Trim() == "" ? 0.0f : float.Parse(s.Trim());
		}

		private int restrict(int value, int min, int max)
		{
			return Math.Min(max, Math.Max(value, min));
		}

		private void horUpdate()
		{
			// Returns until the control reports IsInitialized, so text-change events raised before
			// then do nothing.
			if (!IsInitialized)
			{
				return;
			}
			try
			{
				timeTotal.Text = string.Format("{0:0.##}",
					stringToDoubleOrZero(time1.Text) +
					stringToDoubleOrZero(time2.Text) +
					stringToDoubleOrZero(time3.Text)
					);
				// Actual height
				HLine.Length = heightValue.Value / mmPerPixel;

				// Minimum height
				int dValue = horDValue.Value;
				// The minimum height grows by 15 for each unit of dValue above 50; for example, 70
				// gives 15 * 20 = 300, and 40 gives 0.
				int heightMin = Math.Max(0, 15 * (dValue - 50));
				heightValue.MinValue = heightMin;
				if (double.Parse(heightValue.Text) < heightMin ||
					double.Parse(heightValue.Text) > heightValue.MaxValue)
				{
					// Thrown on purpose to reach the catch below, which shows "?". HLine keeps the
					// unclamped length set above.
					throw new FormatException();
				}

				// Show only minimum height in diagram
				double hgtMM = Math.Min(Math.Max(heightMin, heightValue.Value), 1000);
				// Parses the displayed total back, so the math uses the sum rounded to two
				// decimals. Example: with height 500 and a total of 100, tsWhole is 0.1, baseSafe
				// is max(1000, 850) = 1000 and totalSafe is 1160. The 1000 cap on hgtMM keeps
				// baseSafe at 850 or more.
				double tsWhole = double.Parse(timeTotal.Text) / 1000.0;
				double baseSafe = Math.Max(1200 - 0.4 * hgtMM, 850);
				double totalSafe = 1600 * tsWhole + baseSafe;

				HLine.Length = hgtMM / mmPerPixel;

				// Calculate total length
				spHorizontal.Width = totalSafe / mmPerPixel;
				SLine.Length = totalSafe / mmPerPixel;
				sValue.Value = (int)Math.Ceiling(totalSafe);
				// Kept at least 0, so a small mmPerPixel can't give a negative length.
				SensorLine.Length = Math.Max(0, 850 / mmPerPixel - 2); // Protective distance
				// Covers the dots beyond the first 850 of the distance. With totalSafe 1160, the
				// width is 310 / mmPerPixel - 0.5. At 850 or less, the width is 0.
				raysCover.Width = Math.Max(0, (totalSafe - 850) / mmPerPixel - 0.5); // Do not draw ray beams

				init_sensor_bg(raysCanvas, dValue);
			}
			catch (FormatException)
			{
				sValue.Text = "?";
			}
		}

		private void rectHorizontal_MouseMove(object sender, MouseEventArgs e)
		{
			if (rectHorizontal.IsMouseCaptured)
			{
				var p2 = e.GetPosition(this);
				// Upward drags have a smaller Y, so delta is positive and the bar grows. A start
				// length of 100 dragged up 20 gives 120 * mmPerPixel, rounded.
				double delta = clickPoint.Y - p2.Y;
				double size = Math.Max(0, origSize + delta);
				heightValue.Value = (int)Math.Round(size * mmPerPixel);
				horUpdate();
			}
		}

		private void rectHorizontal_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (rectHorizontal.IsMouseCaptured)
				rectHorizontal.ReleaseMouseCapture();
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			if (IsInitialized)
			{
				horUpdate();
			}
		}

		private void init_sensor_bg(Canvas sensor, double dValue)
		{
			if (sensorNeedsUpdate)
			{
				sensorNeedsUpdate = false;
				sensor.Children.Clear();
				var brush = (SolidColorBrush)FindResource("SensorFG");
				// With dValue below 12, 12 is used instead.
				dValue = Math.Max(dValue, 12.0);
				for (double i = 0.0; i < 5000.0; )
				{
					var rays = new Ellipse { Width = 3, Height = 3, Fill = brush };
					sensor.Children.Add(rays);
					Canvas.SetTop(rays, 2.5);
					Canvas.SetLeft(rays, i / mmPerPixel);

					// This bit gets the spacing between the rays right using a linear formula
					double spacingFactor = 2.45 - 0.8 * (dValue - 14) / (horDValue.MaxValue - 14);
					// A step of at least 7 keeps the loop moving toward 5000, so it always ends.
					i += Math.Max(7.0, dValue * spacingFactor);
				}
			}
		}

		private void horDValue_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (IsInitialized)
			{
				try
				{
					int dValue = horDValue.Value;
					int heightMin = Math.Max(0, 15 * (dValue - 50));
					// Moves the height minimum here as well. A FormatException is swallowed, so
					// the flag and the redraw below still run.
					heightValue.MinValue = heightMin;
					heightValue.Value = heightValue.Value;
				}
				catch (FormatException)
				{
				}
				sensorNeedsUpdate = true;
				horUpdate();
			}
		}
	}
}
