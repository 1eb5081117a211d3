using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Document.Model.SeldavioDocument;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;

namespace Seldavio.UserAid
{
	/// <summary>
	/// Räckvidd över skyddsanordningar (EN ISO 13857): a och b matas in, c räknas om vid varje ändring.
	/// </summary>
	public sealed class S13857ReachOverControl : UserControl
	{
		private readonly TextBlock tbCaption = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(2) };
		private readonly TextBlock tbA = new TextBlock { Margin = new Thickness(2) };
		private readonly TextBlock tbB = new TextBlock { Margin = new Thickness(2) };
		private readonly TextBlock tbC = new TextBlock { Margin = new Thickness(2) };
		private readonly NumericalEditControl edA = new NumericalEditControl { MinValue = 0, MaxValue = 10000, Width = 60 };
		private readonly NumericalEditControl edB = new NumericalEditControl { MinValue = 0, MaxValue = 10000, Width = 60 };
		private readonly TextBox edC = new TextBox { IsReadOnly = true, Width = 60 };

		public S13857ReachOverControl()
		{
			var sp = new StackPanel { Margin = new Thickness(4) };
			sp.Children.Add(tbCaption);
			sp.Children.Add(Row(tbA, edA));
			sp.Children.Add(Row(tbB, edB));
			sp.Children.Add(Row(tbC, edC));
			Content = sp;
			edA.TextChanged += OnTextChanged;
			edB.TextChanged += OnTextChanged;

			if (!DesignerProperties.GetIsInDesignMode(this))
			{
				UpdateLanguage();
			}
		}

		public void UpdateLanguage()
		{
			var translator = SeldavioServices.Get<IUITranslator>();

			tbCaption.Text = translator.Translate("Räckvidd över skyddsanordningar¤");
			tbA.Text = "a: " + translator.Translate("Höjd till riskområdet¤");
			tbB.Text = "b: " + translator.Translate("Höjd på skyddsanordningen¤");
			tbC.Text = "c: " + translator.Translate("Horisontellt avstånd till riskområdet¤");
		}

		private static StackPanel Row(TextBlock caption, TextBox value)
		{
			var row = new StackPanel { Orientation = Orientation.Horizontal };
			row.Children.Add(caption);
			row.Children.Add(value);
			row.Children.Add(new TextBlock { Text = "mm", Margin = new Thickness(2) });
			return row;
		}

		private void OnTextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				int? c = SafetyDistances.ReachOverHighRisk(edA.Value, edB.Value);
				edC.Text = c.HasValue ? c.Value.ToString() : "?";
			}
			catch (FormatException)
			{
				edC.Text = "";
			}
		}
	}
}
