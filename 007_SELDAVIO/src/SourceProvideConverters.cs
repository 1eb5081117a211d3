/*
 * Converts a bound string into a WPF Visibility, so the bound element shows only when the string
 * has content; null gives Collapsed.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Seldavio;

[Seldavio.Toolbox.WorkInProgress.RefactorNote("namespace matchar inte sökvägen till denna fil")]
public class StringNonEmptyToVisibility : IValueConverter
{
	[Seldavio.Toolbox.WorkInProgress.RefactorNote("om inte value är string kommer det att smälla här")]
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
	{
		if (value != null)
		{
			// Only the exact empty string collapses, so a whitespace-only value such as " " still
			// gives Visible.
			return (string)value == "" ? Visibility.Collapsed : Visibility.Visible;
		}
		else
		{
			return Visibility.Collapsed;
		}
	}

	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
	{
		throw new Exception("The method or operation is not implemented.");
	}
}
