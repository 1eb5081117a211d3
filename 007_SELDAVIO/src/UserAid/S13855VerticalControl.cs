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
	/// Skyddsavstånd vid vertikalt närmande mot ljusridå (EN ISO 13855): S = K * T + C, C = 8 * (d - 14).
	/// </summary>
	public sealed class S13855VerticalControl : UserControl
	{
		private readonly GroupBox gbStopTime = new GroupBox();
		private readonly TextBlock tbTime1 = new TextBlock(), tbTime2 = new TextBlock(), tbTime3 = new TextBlock(), tbTimeTotal = new TextBlock();
		private readonly NumericalEditControl time1 = new NumericalEditControl { Text = "0" }, time2 = new NumericalEditControl { Text = "0" }, time3 = new NumericalEditControl { Text = "0" };
		private readonly TextBlock timeTotal = new TextBlock();
		private readonly TextBlock tbResolution = new TextBlock();
		private readonly NumericalEditControl dValue = new NumericalEditControl { Text = "14" };
		private readonly TextBlock lbSDesc = new TextBlock();
		private readonly TextBlock sValue = new TextBlock { FontWeight = FontWeights.Bold };

		public S13855VerticalControl()
		{
			var grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			var rows = new (FrameworkElement Label, FrameworkElement Value)[] { (tbTime1, time1), (tbTime2, time2), (tbTime3, time3), (tbTimeTotal, timeTotal), (tbResolution, dValue), (lbSDesc, sValue) };
			for (int i = 0; i < rows.Length; i++)
			{
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				rows[i].Label.Margin = new Thickness(2);
				Grid.SetRow(rows[i].Label, i);
				Grid.SetRow(rows[i].Value, i);
				Grid.SetColumn(rows[i].Value, 1);
				grid.Children.Add(rows[i].Label);
				grid.Children.Add(rows[i].Value);
			}
			gbStopTime.Content = grid;
			Content = gbStopTime;

			foreach (var tb in new[] { time1, time2, time3, dValue })
				tb.TextChanged += (s, e) => Recalc();

			Recalc();

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				UpdateLanguage();
			}
		}

		public void UpdateLanguage()
		{
			var translator = SeldavioServices.Get<IUITranslator>();

			gbStopTime.Header = translator.Translate("Stopptidsberäkning¤");
			tbTime1.Text = translator.Translate("1. Sensor¤");
			tbTime2.Text = translator.Translate("2. Logik¤");
			tbTime3.Text = translator.Translate("3. Stopptid¤");
			tbTimeTotal.Text = translator.Translate("Total stopptid¤") + ":";
			tbResolution.Text = translator.Translate("Detekteringsförmåga¤") + ":";
			lbSDesc.Text = translator.Translate("Skyddsavstånd¤") + ":";
		}

		private static double stringToDoubleOrZero(string s)
		{
			if (!double.TryParse(s, out double v)) return 0;
			return v;
		}

		private void Recalc()
		{
			var total = stringToDoubleOrZero(time1.Text) + stringToDoubleOrZero(time2.Text) + stringToDoubleOrZero(time3.Text);
			timeTotal.Text = $"{total:0.##} ms";

			var t = total / 1000.0; // sek
			var d = stringToDoubleOrZero(dValue.Text);
			double s;
			if (d > 40)
			{
				s = 1600 * t + 850;
			}
			else
			{
				var c = Math.Max(0, 8 * (d - 14));
				s = Math.Max(100, 2000 * t + c);
				if (s > 500)
					s = Math.Max(500, 1600 * t + c);
			}
			sValue.Text = $"{Math.Ceiling(s)} mm";
		}
	}
}
