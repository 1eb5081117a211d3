/*
 * Converts a bool binding value to Visibility, so true shows as Visible and false, null or any
 * non-bool value shows as Collapsed. Converting back returns true only for Visible and false for
 * anything else.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Seldavio
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool b)
            {
                return b ? Visibility.Visible : Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Visibility visibility)
            {
                return visibility == Visibility.Visible;
            }
            return false;
        }
    }
}
