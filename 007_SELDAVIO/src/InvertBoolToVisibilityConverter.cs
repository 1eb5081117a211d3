/*
 * Inverts the plain converter: true becomes Collapsed, while false, null or any non-bool value
 * becomes Visible. Converting back returns true only for Collapsed, and also returns true for
 * input that is not a Visibility.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Seldavio
{
    public class InvertBoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool b)
            {
                return b ? Visibility.Collapsed : Visibility.Visible;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility visibility)
            {
                return visibility == Visibility.Collapsed;
            }
            return true;
        }
    }
}
