/*
 * Multiplies a bound number by the converter parameter: a value of 1.5 with parameter "12" gives
 * 18.0. A null value gives 0, a null parameter gives a factor of 1, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Seldavio
{
    public class FontSizeConverter : IValueConverter
    {
        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            double controlScaling = value == null ? 0.0 : System.Convert.ToDouble(value);
            double convertParameter = parameter == null ? 1.0 : System.Convert.ToDouble(parameter);

            return controlScaling * convertParameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
