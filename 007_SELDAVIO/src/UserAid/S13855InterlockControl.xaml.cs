/*
 * Computes a distance for an opening size and three typed times, shows it in SValue9 and sets the
 * end of line_hor_9. Every text change calls recalc9. It clears the result when the opening is
 * blank or the input can't be parsed, and shows "?" when edOpening reports the opening as invalid.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;


namespace Seldavio.UserAid
{
	/// <summary>
	/// Interaction logic for S13855InterlockControl.xaml
	/// </summary>
	public partial class S13855InterlockControl : UserControl
	{
		private readonly double mmPerPixel;

		public S13855InterlockControl()
		{
			this.InitializeComponent();
			mmPerPixel = (double)FindResource("mmPerPixel");
			recalc9();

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
			tbInterlockOpening.Text = tmsgs.Translate("Öppningens storlek innan stoppsignal genereras¤") + ":";
			lbCDesc9.Text = tmsgs.Translate("Horisontellt avstånd till riskområde¤") + ":";
		}
		#endregion

		private void recalc9()
		{
			// Returns until IsInitialized is true, so events raised before then do nothing.
			if (!IsInitialized)
			{
				return;
			}

			try
			{
				if (edOpening.Text.Trim() == "")
				{
					SValue9.Text = "";
					return;
				}

				// IsValid is checked before int.Parse, so a rejected value shows "?" rather than
				// an empty result.
				if (!edOpening.IsValid)
				{
					SValue9.Text = "?";
					return;
				}
				int openingSize = int.Parse(edOpening.Text);

				#region Lookup pre-calculated interlock table
				// Steps the opening size up through fixed limits to an added constant c. For
				// example, 5 gives 10, 10 gives 80, and anything over 20 gives 850.
				int c;
				if (openingSize <= 4)
				{
					c = 2;
				}
				else if (openingSize <= 6)
				{
					c = 10;
				}
				else if (openingSize <= 8)
				{
					c = 20;
				}
				else if (openingSize <= 8)
				{
					c = 20;
				}
				else if (openingSize <= 10)
				{
					c = 80;
				}
				else if (openingSize <= 12)
				{
					c = 100;
				}
				else if (openingSize <= 20)
				{
					c = 120;
				}
				else
				{
					c = 850;
				}
				#endregion

				timeTotal.Text = string.Format("{0:0.##}",
					stringToDoubleOrZero(time1.Text) +
					stringToDoubleOrZero(time2.Text) +
					stringToDoubleOrZero(time3.Text)
					);

				// The total is read back from its two-decimal text. With opening 10 and a total of
				// 200, s_total is 1600 * 0.2 + 80 = 400.
				double ts_whole = double.Parse(timeTotal.Text) / 1000.0;
				double s_total = 1600 * ts_whole + c;

				// Part S: safe distance display
				SValue9.Text = string.Format("{0:0.##}", s_total);
				// Rounded up to a whole number before conversion, so the line never ends short of
				// the shown value.
				line_hor_9.X2 = (int)Math.Ceiling(s_total) / mmPerPixel;
			}
			catch (FormatException)
			{
				SValue9.Text = "";
			}
		}

		private static double stringToDoubleOrZero(string s)
		{
			// Blank input counts as 0; bad text throws FormatException, which recalc9 catches.
			return s.Trim() == "" ? 0.0f : float.Parse(s.Trim());
		}

		private void OnTextChanged(object sender, TextChangedEventArgs evt)
		{
			recalc9();
		}
	}
}
