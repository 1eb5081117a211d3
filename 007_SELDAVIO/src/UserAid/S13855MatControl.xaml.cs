/*
 * Computes a distance as 1600 times the summed time divided by 1000, plus 1200, shows it rounded
 * up in SValue71, and draws it as a sloped line. Every text change calls recalc71. For drawing,
 * the distance is capped at 12000, the view shrinks above 3500, and the danger-zone image is moved
 * up to the line's end.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;


namespace Seldavio.UserAid
{
	/// <summary>
	/// Interaction logic for S13855MatControl.xaml
	/// </summary>
	public partial class S13855MatControl : UserControl
	{
		private readonly double mmPerPixel;
		public S13855MatControl()
		{
			this.InitializeComponent();
			mmPerPixel = (double)FindResource("mmPerPixel");
			recalc71();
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
			lbADesc71.Text = tmsgs.Translate("Skyddsavstånd¤") + ":";
		}
		#endregion

		private void recalc71()
		{
			// s <= k * (tr + ts) + c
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

				double ts_whole = double.Parse(timeTotal.Text)/1000.0;
				double s_total = 1600 * ts_whole + 1200;
				// Rounded up, so a total of 100 shows 1360.
				SValue71.Text = ((int)Math.Ceiling(s_total)).ToString();

				double totalSafe = Math.Min(12000, s_total);
				if (totalSafe > 3500)
				{
					// Shrinks the view so that lengths over 3500 fit. For example, 5000 gives a
					// scale of 0.7, and the 12000 cap limits the scale to about 0.29 at most.
					UIScale.ScaleX = 3500/totalSafe;
					UIScale.ScaleY = 3500/totalSafe;
				}
				else
				{
					UIScale.ScaleX = 1;
					UIScale.ScaleY = 1;
				}

				// Slope of the line in radians. At a distance of 1200, dx is about 1191 and dy
				// about 144.
				const double ANGLE = 0.12;
				var dx = Math.Cos(ANGLE) * totalSafe;
				var dy = Math.Sin(ANGLE) * totalSafe;
				// Negative, because canvas Y grows downward and the line must rise.
				SLine71.Y2 = -dy/mmPerPixel;
				SLine71.X2 = dx/mmPerPixel;
				// The bottom margin follows dy, so the image sits level with the line's raised
				// end.
				imageDangerZone71.Margin = new Thickness(0, 0, 0, 50 + dy/mmPerPixel);
			}
			catch (FormatException)
			{
				SValue71.Text = "";
			}
		}

		private static double stringToDoubleOrZero(string s)
		{
			// Blank input counts as 0; bad text throws FormatException, which recalc71 catches.
			return s.Trim() == "" ? 0.0f : float.Parse(s.Trim());
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			recalc71();
		}
	}
}
