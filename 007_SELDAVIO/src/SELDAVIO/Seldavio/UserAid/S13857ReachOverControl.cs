using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Seldavio.Globalization.Tools;
using Seldavio.Toolbox.IOC;
using Seldavio.UI.Wpf;

namespace Seldavio.UserAid
{
	/// <summary>
	/// Räckvidd över skyddsanordningar (EN ISO 13857): beteckningarna a, b och c.
	/// </summary>
	public sealed class S13857ReachOverControl : UserControl
	{
		private readonly TextBlock tbCaption = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(2) };
		private readonly TextBlock tbA = new TextBlock { Margin = new Thickness(2) };
		private readonly TextBlock tbB = new TextBlock { Margin = new Thickness(2) };
		private readonly TextBlock tbC = new TextBlock { Margin = new Thickness(2) };

		public S13857ReachOverControl()
		{
			var sp = new StackPanel { Margin = new Thickness(4) };
			sp.Children.Add(tbCaption);
			sp.Children.Add(tbA);
			sp.Children.Add(tbB);
			sp.Children.Add(tbC);
			Content = sp;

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
	}
}
